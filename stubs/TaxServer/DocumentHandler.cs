// Stands in for the tax authority's fiscal server: /fs/doc (one signed CHECK or ZREP, answered with
// a TICKET signed by the server's key), and the document rules shared with offline packets.

using System;
using System.IO;
using System.IO.Hashing;
using System.Linq;
using System.Security.Cryptography;
using AltaLia.EuSignCpWrapper;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore;
using AltaLia.Prro.Documents.Models.Ticket;
using AltaLia.Prro.Documents.Utils;
using Microsoft.Extensions.Configuration;
using InternalReceipt = AltaLia.Prro.Documents.Internal.Models.Receipt.ReceiptBase;
using InternalZReport = AltaLia.Prro.Documents.Internal.Models.ZReport.ZReportContent;

namespace TaxServer
{
    /// <summary>
    /// Checks and registers documents; signs tickets with the server's key.
    /// </summary>
    public class DocumentHandler
    {
        private readonly FiscalState _state;
        private readonly IEuSignCpLibrary _verifier = EuSignCpLibraryFactory.Create();
        private readonly Lazy<IEuSignCpLibrary> _serverKey;

        /// <summary>
        /// Creates the handler. The server key is TaxServer:KeysFolder (default: stubs/keys found
        /// upwards from the program's or the current folder) / server.pfx.
        /// </summary>
        public DocumentHandler(FiscalState state, IConfiguration configuration)
        {
            _state = state;
            _serverKey = new Lazy<IEuSignCpLibrary>(() =>
            {
                var library = EuSignCpLibraryFactory.Create();
                library.ReadPrivateKey(Path.Combine(KeysFolder(configuration), "server.pfx"), "server", null);
                return library;
            });
        }

        /// <summary>
        /// The keys folder: TaxServer:KeysFolder, else stubs/keys found upwards from the program's or
        /// the current folder.
        /// </summary>
        public static string KeysFolder(IConfiguration configuration)
        {
            return configuration["TaxServer:KeysFolder"]
                   ?? FindUp(AppContext.BaseDirectory, "stubs/keys") ?? FindUp(Directory.GetCurrentDirectory(), "stubs/keys")
                   ?? throw new DirectoryNotFoundException("stubs/keys not found; set TaxServer:KeysFolder");
        }

        /// <summary>The path rel under start or its nearest parent that has it, else null.</summary>
        private static string FindUp(string start, string rel)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, rel)))
                {
                    return Path.Combine(dir.FullName, rel);
                }
            }

            return null;
        }

        /// <summary>
        /// The content of a request and its signer: a body starting with '{' or '&lt;' is unsigned,
        /// anything else must be a CMS container that verifies (else error 12).
        /// </summary>
        public (byte[] Data, CertificateInfo Signer) Unwrap(byte[] body)
        {
            // A body that starts with '{' or '<' is taken as unsigned for every command and
            // document here, and its signer is null. The real fiscal server accepts an unsigned
            // request only for ServerState.
            if (body.Length > 0 && (body[0] == '{' || body[0] == '<'))
            {
                return (body, null);
            }

            try
            {
                var verified = _verifier.Verify(body);
                return (verified.Data, verified.Signer);
            }
            catch (CryptographicException e)
            {
                throw new TaxError(ErrorCode.CryptographyError, "Помилка перевірки підпису: " + e.Message.Replace('\n', ' '));
            }
        }

        /// <summary>Unwraps and parses a signed CHECK or ZREP.</summary>
        public FiscalDocument Parse(byte[] signed)
        {
            var (data, signer) = Unwrap(signed);
            var xml = data.FromW1251();
            var document = new FiscalDocument { Signed = signed, Signer = signer };
            if (xml.Contains("<ZREP"))
            {
                var report = XmlConvertor.Deserialize<InternalZReport>(xml);
                document.Entry = report.ToViewModel();
                document.ControlParts = new[] { report.Head.Date.ToString(), report.Head.Time.ToString(), null };
            }
            else
            {
                var receipt = XmlConvertor.Deserialize<InternalReceipt>(xml);
                document.Entry = receipt.ToViewModel();
                document.ControlParts = new[] { receipt.Head.Date.ToString(), receipt.Head.Time.ToString(), receipt.Total?.TotalSum.ToString() };
            }

            document.Info = new Document
            {
                NumFiscal = document.Head.FiscalNumber,
                NumLocal = document.Head.OrderNumber.ToString(),
                DocDateTime = document.Time.ToString("yyyy-MM-ddTHH:mm:ss"),
                DocClass = document.Check == null ? DocumentClass.ZRep : DocumentClass.Check,
                CheckDocType = document.Check?.DocumentType ?? DocumentType.UNDEFINED,
                CheckDocSubType = document.Check?.DocumentSubType ?? default
            };
            return document;
        }

        /// <summary>
        /// /fs/doc: registers an online document under a new fiscal number and answers the signed
        /// TICKET (the same ticket again for a repeat of the last document).
        /// </summary>
        public byte[] Handle(byte[] body)
        {
            var document = Parse(body);
            var serverKey = _serverKey.Value;
            lock (_state.Sync)
            {
                var register = _state.Register(document.Head.FiscalrroNumber);
                _state.CheckAccess(register, document.Signer);
                var same = register.Documents.LastOrDefault(d => d.Head.OrderNumber == document.Head.OrderNumber);
                if (same?.Ticket != null && same.Head.UniqueId == document.Head.UniqueId)
                {
                    return same.Ticket;
                }

                if (document.Head.Offline)
                {
                    throw new TaxError(ErrorCode.DocumentValidationError, "Офлайн документ надсилається пакетом");
                }

                if (register.Session != null)
                {
                    throw new TaxError(ErrorCode.DocumentValidationError, $"Триває офлайн сесія {register.Session.Id}, спочатку завершіть її");
                }

                CheckOrderNumber(register, document.Head.OrderNumber == register.NextLocalNum, document);
                Apply(register, document, _state.NextFiscalNumber.ToString());
                _state.NextFiscalNumber++;

                var ticket = new TicketResponse
                {
                    Id = document.Head.UniqueId,
                    OrderDate = document.Head.Date,
                    OrderTime = document.Head.Time,
                    OrderNumber = (uint)document.Head.OrderNumber,
                    OrderTaxNumber = document.Info.NumFiscal,
                    Version = 1
                };
                document.Ticket = serverKey.Sign(XmlConvertor.Serialize(ticket.ToInternalModel()).ToW1251());
                return document.Ticket;
            }
        }

        /// <summary>
        /// Checks an offline document against the register's session (fiscal number
        /// "session.local.control" with the next offline local number, ORDERNUM, control number,
        /// PREVDOCHASH) and registers it. A stop document may skip numbers (the client's manual
        /// stop uses its own counters). Returns true when it closed the session (a new one is then
        /// reserved).
        /// </summary>
        public bool ApplyOffline(Register register, FiscalDocument document)
        {
            var start = document.Is(DocumentType.StartOfflineSession);
            var stop = document.Is(DocumentType.StopOfflineSession);
            var session = register.Session ?? new OfflineSession { Id = register.ReservedSessionId, Seed = register.ReservedSeed, NextLocalNum = 1, First = document.Time };
            var parts = document.Head.FiscalNumber?.Split('.');
            if (!document.Head.Offline || parts?.Length != 3)
            {
                throw new TaxError(ErrorCode.PackageValidationError, $"Документ {document.Head.OrderNumber} не є офлайн документом");
            }

            if (start == (register.Session != null) || parts[0] != session.Id.ToString() || !long.TryParse(parts[1], out var localNumber)
                || localNumber != session.NextLocalNum && !(stop && localNumber > session.NextLocalNum))
            {
                throw new TaxError(ErrorCode.PackageValidationError,
                    $"Невірний фіскальний номер {document.Head.FiscalNumber}, очікується {session.Id}.{session.NextLocalNum}.* ({(start ? "старт" : "документ")} офлайн сесії)");
            }

            var orderNumber = document.Head.OrderNumber;
            CheckOrderNumber(register, orderNumber == register.NextLocalNum || start && orderNumber == register.NextLocalNum + 1
                                       || stop && orderNumber > register.NextLocalNum, document);
            if (parts[2] != ControlNumber(session.Seed, document).ToString())
            {
                throw new TaxError(ErrorCode.PackageValidationError, $"Невірний контрольний номер у фіскальному номері {document.Head.FiscalNumber}");
            }

            var previousHash = document.Head.PreviousDocumentOfflineHash;
            if (previousHash != null && previousHash != session.LastHash)
            {
                throw new TaxError(ErrorCode.PackageValidationError, $"Невірний хеш попереднього документа у {document.Head.FiscalNumber}");
            }

            Apply(register, document, document.Head.FiscalNumber);
            if (start && document.Check.RevokeLastOnlineDocument == true)
            {
                var revoked = register.Documents.LastOrDefault(d => d.Head.OrderNumber == orderNumber - 1);
                if (revoked != null)
                {
                    revoked.Info.Revoked = true;
                }
            }

            session.NextLocalNum = localNumber + 1;
            session.LastHash = Convert.ToHexStringLower(SHA256.HashData(document.Signed));
            session.Last = document.Time;
            register.Session = session;
            if (!stop)
            {
                return false;
            }

            register.OfflineMinutes += (long)(session.Last - session.First).TotalMinutes;
            register.Session = null;
            _state.Reserve(register);
            return true;
        }

        /// <summary>
        /// The client's control number: CRC32 of "seed,date,time,ordernum,cashregisternum,
        /// cashdesknum[,sum][,prevhash]" in windows-1251, little-endian, mod 10000, 0 becomes 1.
        /// </summary>
        public static uint ControlNumber(long seed, FiscalDocument document)
        {
            var parts = new object[] { seed, document.ControlParts[0], document.ControlParts[1], document.Head.OrderNumber,
                    document.Head.FiscalrroNumber, document.Head.LocalrroNumber, document.ControlParts[2], document.Head.PreviousDocumentOfflineHash }
                .Where(p => p != null);
            var control = BitConverter.ToUInt32(Crc32.Hash(EncodingHelper.GlobalEncoding.GetBytes(string.Join(",", parts))), 0) % 10000;
            return control == 0 ? 1 : control;
        }

        private static void CheckOrderNumber(Register register, bool valid, FiscalDocument document)
        {
            if (!valid)
            {
                throw new TaxError(ErrorCode.CheckLocalNumberInvalid,
                    $"Невірний номер документа {document.Head.OrderNumber}, очікується {register.NextLocalNum}");
            }
        }

        /// <summary>
        /// The shift rules (open before sales, no second open shift, a Z report once per shift and
        /// before the close), then registers the document under the fiscal number.
        /// </summary>
        private void Apply(Register register, FiscalDocument document, string fiscalNumber)
        {
            var shift = register.OpenShift;
            var opens = document.Is(DocumentType.StartCheckbox);
            if (opens && shift != null)
            {
                throw new TaxError(ErrorCode.ShiftAlreadyOpened, $"Зміна {shift.ShiftId} вже відкрита");
            }

            if (!opens && shift == null && !document.Is(DocumentType.StartOfflineSession) && !document.Is(DocumentType.StopOfflineSession))
            {
                throw new TaxError(ErrorCode.ShiftNotOpened, "Зміна не відкрита");
            }

            if (document.Check == null && shift.ZReportFiscalNumber != null)
            {
                throw new TaxError(ErrorCode.ZRepAlreadyRegistered, $"Z-звіт зміни {shift.ShiftId} вже зареєстровано");
            }

            if (document.Is(DocumentType.StopCheckbox) && shift.ZReportFiscalNumber == null)
            {
                throw new TaxError(ErrorCode.LastDocumentMustBeZRep, "Перед закриттям зміни має бути зареєстровано Z-звіт");
            }

            document.Info.NumFiscal = fiscalNumber;
            var name = document.Head.CashierName ?? document.Signer?.SubjFullName;
            if (opens)
            {
                register.Shifts.Add(shift = new ShiftInfo
                {
                    ShiftId = register.Shifts.Count + 1,
                    OpenShiftFiscalNumber = fiscalNumber,
                    IsInTestingMode = document.Head.TestMode == true,
                    OpenedAt = document.Time,
                    OpenName = name,
                    OpenSubjectKeyId = document.Signer?.Serial
                });
            }
            else if (document.Check == null)
            {
                shift.ZReportFiscalNumber = fiscalNumber;
            }
            else if (document.Is(DocumentType.StopCheckbox))
            {
                shift.ClosedAt = document.Time;
                shift.CloseShiftFiscalNumber = fiscalNumber;
                shift.CloseName = name;
                shift.CloseSubjectKeyId = document.Signer?.Serial;
            }
            else if (document.Check.DocumentSubType == CheckDocumentSubType.CheckStorno)
            {
                var storned = register.Documents.FirstOrDefault(d => d.Info.NumFiscal == document.Check.StornoNumber);
                if (storned != null)
                {
                    storned.Info.Storned = true;
                }
            }

            document.ShiftId = shift?.ShiftId ?? 0;
            register.Documents.Add(document);
            register.NextLocalNum = document.Head.OrderNumber + 1;
        }
    }
}
