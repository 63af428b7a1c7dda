/*
 * Keeps an in-memory working set of one registrar's not-uploaded receipt entities, loaded from
 * storage by Initialize, and lets callers add, edit and soft-delete entries. After each edit it
 * recomputes the Z report of that shift. UpdateReceiptNumber then renumbers and re-signs the whole
 * set with offline fiscal numbers and a chain of document hashes, can send the result as chunked
 * offline packets, and saves it. A Login overload must succeed first, because CreateReceipt,
 * re-signing and packet commands all use the signer held in _library. All methods share
 * _receiptEntitiesExtended, which UpdateReceiptNumber replaces as a whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.SignedXml;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Models.Support;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Core.HttpClient.Commands;
using AltaLia.Prro.Documents.Models.OfflinePackets;
using AltaLia.EuSignCpWrapper;
using AltaLia.EuSignCpWrapper.Entities.Enums;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals;
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.Services
{
    public class SupportService
    {
        private readonly ILogger<SupportService> _logger;

        private readonly PrroConfiguration _prroConfiguration;

        private readonly ISupportStorage _supportStorage;

        /// <summary>
        /// Stays null until a Login call succeeds. Only SetEuSignCpSignaturer assigns it, so a
        /// failed login leaves any earlier signer in place.
        /// </summary>
        private IDigitalSignaturer _library;

        private readonly IPrroHttpClient _httpClient;

        /// <summary>
        /// Initialize sets this. Its FiscalNumber chooses which stored receipts LoadData reads and
        /// which ones DeleteNotUploadedReceipts removes.
        /// </summary>
        public PrroInfoEntity PrroInformation { get; set; }

        /// <summary>
        /// The working set. DeleteReceipt marks entries with IsDeleted instead of removing them,
        /// and UpdateReceiptNumber swaps in a new list.
        /// </summary>
        private List<ReceiptEntityExtended> _receiptEntitiesExtended = new List<ReceiptEntityExtended>();

        /// <summary>
        /// Code page 1251 turns the serialized XML into the bytes that are signed. The control
        /// number uses EncodingHelper.GlobalEncoding instead.
        /// </summary>
        private static readonly Encoding Enc = Encoding.GetEncoding(1251);       

        public SupportService(
            ILogger<SupportService> logger, 
            PrroConfiguration prroConfiguration,
            IPrroHttpClient prroHttpClient,
            ISupportStorage supportStorage            
            )
        {
            _logger = logger;
            _prroConfiguration = prroConfiguration;
            _supportStorage = supportStorage;
            _httpClient = prroHttpClient;
        }

        /// <summary>
        /// Each Login overload builds a fresh offline library, resolves the CA and reads the key.
        /// It returns false if anything throws (the error is logged) or if the key has no filled
        /// owner info.
        /// </summary>
        public bool Login(string typeName, string deviceName, string password, int? casIndex)
        {
            var library = GetEuSignCpSignaturer();
            // cas is null when no index is given or no CA has that index. The null is passed on to
            // ReadPrivateKey unchanged.
            var cas = casIndex.HasValue ? AltaLia.EuSignCpWrapper.CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value) : null;
                
            try
            {
                library.ReadPrivateKey(typeName, deviceName, password, cas);
                return SetEuSignCpSignaturer(library);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the key from a device chosen by type index and device index.
        /// </summary>
        public bool Login(int typeIndex, int deviceIndex, string deviceName, string password, int? casIndex)
        {
            var library = GetEuSignCpSignaturer();
            var cas = casIndex.HasValue ? AltaLia.EuSignCpWrapper.CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value) : null;

            try
            {
                library.ReadPrivateKey(typeIndex, deviceIndex, deviceName, password, cas);
                return SetEuSignCpSignaturer(library);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the key from raw key bytes held in memory.
        /// </summary>
        public bool Login(byte[] privateKey, string password, int? casIndex)
        {
            var library = GetEuSignCpSignaturer();
            var cas = casIndex.HasValue ? AltaLia.EuSignCpWrapper.CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value) : null;

            try
            {
                library.ReadPrivateKey(privateKey, password, cas);
                return SetEuSignCpSignaturer(library);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the key from a file path.
        /// </summary>
        public bool Login(string privateKeyPath, string password, int? casIndex)
        {
            var library = GetEuSignCpSignaturer();
            var cas = casIndex.HasValue ? AltaLia.EuSignCpWrapper.CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value) : null;

            try
            {
                library.ReadPrivateKey(privateKeyPath, password, cas);
                return SetEuSignCpSignaturer(library);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the registrar's not-uploaded receipts; await it before using the service.
        /// </summary>
        public async Task Initialize(
            SupportInitParameters parameters)
        {
            // Must be set before LoadData, because its FiscalNumber chooses which receipts are
            // loaded.
            PrroInformation = parameters.PrroInformation;

            await LoadData(PrroInformation.FiscalNumber);
        }

        /// <summary>
        /// Creates a new library instance on every call and switches it to offline mode before any
        /// key is read into it.
        /// </summary>
        private IEuSignCpLibrary GetEuSignCpSignaturer()
        {
            var signaturer = EuSignCpLibraryFactory.Create(_prroConfiguration.AndroidSpecificLoadLibrary);
            
            signaturer.SetOffline(true);

            return signaturer;
        }

        /// <summary>
        /// Login counts as successful only when the key's owner info is filled. Only then does the
        /// new library replace _library.
        /// </summary>
        private bool SetEuSignCpSignaturer(IEuSignCpLibrary library)
        {
            var resLogin = library.PrivateKeyInfo.Owner.Filled;

            if (resLogin)
            {
                _library = library;
            }

            return resLogin;
        }

        /// <summary>
        /// Chooses the previous-document hash for the next document in the chain. It returns null
        /// when the current or the previous entry is an offline-type receipt. Otherwise it uses the
        /// caller's PreviousDocumentHash once, then the Hash of the last re-signed entity in
        /// result, and throws if neither exists. Z reports are not ReceiptBase, so the null case
        /// can come only from the neighbouring entry.
        /// </summary>
        private async Task<string> CalculatePreviousDocumentHash(IRegistrarEntry receipt, IRegistrarEntry lastReceipt, ResignReceiptsModel resignReceiptModel,
         List<ReceiptEntity> result)
        {            
            if ((receipt is Documents.Models.Receipt.ReceiptBase receiptBase && (((ReceiptHead)receiptBase.Head).DocumentType == Documents.Enums.DocumentType.OfflineReceiptOnline || ((ReceiptHead)receiptBase.Head).DocumentType == Documents.Enums.DocumentType.OfflineReceiptOffline))
                ||
                (lastReceipt is Documents.Models.Receipt.ReceiptBase receiptContentBase && (((ReceiptHead)receiptContentBase.Head).DocumentType == Documents.Enums.DocumentType.OfflineReceiptOnline || ((ReceiptHead)receiptContentBase.Head).DocumentType == Documents.Enums.DocumentType.OfflineReceiptOffline)))
            {
                return null;
            }

            if (resignReceiptModel.PreviousDocumentHash != null)
            {
                var suppliedHash = resignReceiptModel.PreviousDocumentHash;
                // The value is cleared on the caller's model, so only the first document that
                // reaches this point gets it. Later documents chain from result instead.
                resignReceiptModel.PreviousDocumentHash = null;
                return suppliedHash;
            }

            if (result != null && result.Any())
            {
                return result.Last().Hash;
            }

            // Reached only when no hash was supplied and nothing has been re-signed yet.
            throw new Exception("Set previous document hash");
        }

        /// <summary>
        /// Only sales, refunds, cash deposits and service outputs change shift totals, so only
        /// these trigger recalculation of their shift's Z report. Any other type returns true
        /// without doing anything.
        /// </summary>
        private async Task<bool> UpdateZReportIfNeeded(ReceiptEntity receipt)
        {            
            if (receipt.Type == XmlEntityType.ServiceOutput || receipt.Type == XmlEntityType.CashDeposit
                || receipt.Type == XmlEntityType.Refund || receipt.Type == XmlEntityType.Sales)
            {
                return await UpdateZReportIfNeeded(receipt.ShiftId);
            }

            return true;
        }

        /// <summary>
        /// Folds a shift's receipts into totals and skips the Z report itself. Sales and refunds
        /// accumulate into detail objects passed by ref, which stay null if the shift has no
        /// receipt of that kind. CashIssuance and CurrencyConversion are always left null.
        /// </summary>
        private LastShiftTotalsResponse GetLastShiftTotalsFromStorage(List<ReceiptEntity> receiptsByShift)
        {
            ShiftTotalsDetails sales = null;
            ShiftTotalsDetails refund = null;
            decimal moneyPlacement = 0.0M;
            decimal moneyWithdrawal = 0.0M;

            foreach (var eachReceipt in receiptsByShift)
            {
                if (eachReceipt.Type != XmlEntityType.ShiftZReport)
                {
                    if (eachReceipt.Type == XmlEntityType.Sales)
                    {
                        ZReportUtils.FillReceipt(ref sales, eachReceipt);
                    }

                    if (eachReceipt.Type == XmlEntityType.Refund)
                    {
                        ZReportUtils.FillReceipt(ref refund, eachReceipt);
                    }

                    if (eachReceipt.Type == XmlEntityType.CashDeposit)
                    {
                        // Cash in is summed into moneyPlacement, which becomes ServiceInput, and
                        // cash out into moneyWithdrawal, which becomes ServiceOutput.
                        ZReportUtils.FillCashReceipt(ref moneyPlacement, eachReceipt);
                    }

                    if (eachReceipt.Type == XmlEntityType.ServiceOutput)
                    {
                        ZReportUtils.FillCashReceipt(ref moneyWithdrawal, eachReceipt);
                    }
                }
            }

            return new LastShiftTotalsResponse()
                     {
                         Totals = new ShiftTotals()
                         {
                             Sales = sales,
                             Return = refund,
                             CashIssuance = null,
                             CurrencyConversion = null,
                             ServiceInput = moneyPlacement,
                             ServiceOutput = moneyWithdrawal
                         }
                     };
        }

        /// <summary>
        /// Finds the shift's Z report among non-deleted entries and rebuilds its XML from fresh
        /// totals. With no Z report there is nothing to do. Only Xml changes, in memory. SignedXml
        /// and Hash stay as they were until UpdateReceiptNumber re-signs. The method always returns
        /// true.
        /// </summary>
        public async Task<bool> UpdateZReportIfNeeded(Guid shiftId)
        {
            _logger.LogDebug("Перерахунок z-звіту");
            _logger.LogDebug("Отримання чеків за зміну");

            var receiptsByShift = _receiptEntitiesExtended.Where(r => !r.IsDeleted && r.Receipt.ShiftId == shiftId).Select(r => r.Receipt).ToList() ?? new List<ReceiptEntity>();
            
            _logger.LogDebug("Отрмання звіту");

            // If a shift holds more than one Z report, only the first is rebuilt.
            var zReport = receiptsByShift.FirstOrDefault(s => s.Type == XmlEntityType.ShiftZReport);

            if (zReport == null)
            {
                return true;
            }

            _logger.LogDebug("Звіт знайдено: " + zReport.FiscalNumber);

            var lastShiftTotalsResponse = GetLastShiftTotalsFromStorage(receiptsByShift);

            _logger.LogDebug("Обрахунок shiftTotals \n" + JsonConvert.SerializeObject(lastShiftTotalsResponse, Formatting.Indented));

            var eachReceiptData = (ZReportContent)zReport.ToRegistrarEntry();
                        
            // Only the Head is kept from the stored report. Every other part is rebuilt from the
            // computed totals.
            var  receiptData = new ZReportContent()
            {
                Head = eachReceiptData.Head
            };

            _logger.LogDebug("Заповнення звіту");

            ZReportUtils.FillZReportWithShiftTotals(receiptData, lastShiftTotalsResponse.Totals);

            zReport.Xml = XmlConvertor.Serialize(receiptData.ToInternalModel());
            
            return true;
        }

        /// <summary>
        /// Builds the offline fiscal number "session.local.control" and writes the order number and
        /// previous hash into the head. For example, session 42, local number 7 and control 1234
        /// give "42.7.1234". Receipts include their total in the control input, Z reports do not.
        /// </summary>
        private void SetOfflineParametersForReceipt(IRegistrarEntry receipt, long offlineSeed, long orderNumber, int localNumber, long offlineSessionId, string previousDocumentHash)
        {
            _logger.LogDebug("SetOfflineParametersForReceipt - Оновлення даних для xml документа");

            // Stays 0 only when the entry is neither ReceiptBase nor ZReportContent.
            // CalculateControlNumber itself never returns 0.
            uint control = 0;

            if (receipt is ReceiptBase receiptBaseReceipt)
            {
                var receiptInternalReceipt = receiptBaseReceipt.ToInternalModel();
                
                control = CalculateControlNumber(offlineSeed, receiptInternalReceipt.Head.FiscalrroNumber, receiptInternalReceipt.Head.LocalrroNumber,
                    receiptInternalReceipt.Head.Date.ToString(), receiptInternalReceipt.Head.Time.ToString(), receiptInternalReceipt.Total?.TotalSum.ToString(),
                    orderNumber, previousDocumentHash);

            }
            else if (receipt is ZReportContent receiptZReportContent)
            {
                var internalReceiptZReportContent = receiptZReportContent.ToInternalModel();

                control = CalculateControlNumber(offlineSeed, internalReceiptZReportContent.Head.FiscalrroNumber, internalReceiptZReportContent.Head.LocalrroNumber,
                    internalReceiptZReportContent.Head.Date.ToString(), internalReceiptZReportContent.Head.Time.ToString(), null, orderNumber, previousDocumentHash);
            }

            // OrderNumber (ORDERNUM) is set here from the online counter; UpdateReceiptNumber
            // stores the same number in the entity's OrderNumber.
            receipt.Head.OrderNumber = orderNumber;
            receipt.Head.FiscalNumber = $"{offlineSessionId}.{localNumber}.{control}";

            _logger.LogDebug($"Новий OrderNumber: {orderNumber}");
            _logger.LogDebug("Новий FiscalNumber: " + receipt.Head.FiscalNumber);
            
            receipt.Head.PreviousDocumentOfflineHash = previousDocumentHash;

            _logger.LogDebug("Хеш попереднього документа використаний для генерації: " + previousDocumentHash);
        }

        /// <summary>
        /// Joins with commas, in this order: seed, date, time, the value passed as localNumber
        /// (callers pass orderNumber), registrar fiscal number and registrar local number. Total
        /// and previous hash are appended only when non-null. It then takes a CRC32 of the encoded
        /// string.
        /// </summary>
        private uint CalculateControlNumber(long offlineSeed, long prroFiscalNumber, long prroLocalNumber, string date, string time, string totalSum, long localNumber, string previousDocumentHash)
        {
            var stringList = new List<object>() {
                offlineSeed,
                date,
                time,
                localNumber,
                prroFiscalNumber,
                prroLocalNumber
            };

            if (totalSum != null)
            {
                stringList.Add(totalSum);
            }

            if (previousDocumentHash != null)
            {
                stringList.Add(previousDocumentHash);
            }

            var control = new StringBuilder();
            control.Append(string.Join(",", stringList));

            byte[] bytes = EncodingHelper.GlobalEncoding.GetBytes(control.ToString());

            using (var crc32 = new Crc32())
            {
                crc32.Initialize();
                crc32.ComputeHash(bytes);
                // Taking the CRC value mod 10000 keeps the last four decimal digits. For example,
                // 4294967295 gives 7295.
                var result = BitConverter.ToUInt32(crc32.Hash, 0) % 10000;

                // A zero result becomes 1, so the control number is always between 1 and 9999. For
                // example, a CRC of 123450000 gives 0 and therefore 1.
                return result == 0 ? 1 : result;
            }
        }

        /// <summary>
        /// Picks the internal model by Head.IsZReport. An entry whose runtime type does not match
        /// its flag fails the cast with InvalidCastException.
        /// </summary>
        private string SerializeReceipt(IRegistrarEntry receipt)
        {
            return !receipt.Head.IsZReport ? XmlConvertor.Serialize(((Documents.Models.Receipt.ReceiptBase)receipt).ToInternalModel()) : XmlConvertor.Serialize(((Documents.Models.ZReport.ZReportContent)receipt).ToInternalModel());
        }

        /// <summary>
        /// Adds a new unsigned entity built from the caller's XML. The hash comes from the command
        /// bytes and is kept until UpdateReceiptNumber replaces it with a hash of signed bytes.
        /// Storage and the Z report are not touched here.
        /// </summary>
        public async Task CreateReceipt(
            CreateSupportReceiptModel model)
        {                        
            var receipt = XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(model.Xml).ToViewModel();

            var command = new ReceiptCommand(_library)
            {
                Receipt = receipt
            };

            // The command is built with the current _library, and the entity below reads its key
            // serial, so a logged-in signer is required.
            var hash = HashUtils.GenerateHash(command.GetCommand());

            // There is no uniqueness check. A head without a fiscal number stores an empty string,
            // and lookups by fiscal number return the first match.
            _receiptEntitiesExtended.Add(new ReceiptEntityExtended
            {
                Receipt = new ReceiptEntity
                      {
                          FiscalNumber = receipt.Head.FiscalNumber ?? string.Empty,
                          OrderNumber = receipt.Head.OrderNumber,
                          PrroFiscalNumber = receipt.Head.FiscalrroNumber,
                          OfflineSessionId = null,
                          Hash = hash,
                          SignedXml = new byte[0],
                          Xml = XmlConvertor.Serialize(command.Receipt.ToInternalModel()),
                          Type = receipt.GetReceiptType(),
                          Uploaded = false,
                          CreatedAt = receipt.GetOrderCreatedAt(),
                          PrivateKeySerialNumber = _library.PrivateKeyInfo.Owner.Serial,
                          ShiftId = model.ShiftId,
                          TotalSum = receipt?.Total?.TotalSum ?? 0
                      }
            });
        }

        /// <summary>
        /// Loads only into an empty list, so calling Initialize again does not add duplicates.
        /// </summary>
        private async Task LoadData(long fiscalNumberPrro)
        {
            if (_receiptEntitiesExtended.Any())
            {
                return;
            }
            
            var notUploadedReceipts = await _supportStorage.GetNotUploadedReceiptsByPrroFiscalNumber(fiscalNumberPrro);

            foreach (var receipt in notUploadedReceipts)
            {
                // Stored signatures are discarded, and the cleared entity is written back through
                // UpdateReceiptByFiscalNumber. UpdateReceiptNumber must re-sign before anything is
                // sent.
                receipt.SignedXml = null;

                _receiptEntitiesExtended.Add(new ReceiptEntityExtended
                {
                    Receipt = receipt
                });

                await _supportStorage.UpdateReceiptByFiscalNumber(receipt);
            }
        }

        /// <summary>
        /// Finds the entry with the fiscal number from the incoming XML, throwing if none matches.
        /// It refreshes CreatedAt, Xml and TotalSum, records OldFiscalNumber from the model, then
        /// recalculates that shift's Z report. Hash and SignedXml are not rebuilt here.
        /// </summary>
        public async Task<bool> UpdateReceipt(CreateSupportReceiptModel model)
        {            
            var internalReceipt = XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(model.Xml);

            _logger.LogDebug($"Оновлення чека {internalReceipt.Head.FiscalNumber}");

            _logger.LogDebug("Отримання чека з бази для оновлення");

            // FirstOrDefault does not filter on IsDeleted, so a soft-deleted entry can match too.
            var eachReceiptEntityExtended = _receiptEntitiesExtended.FirstOrDefault(r => r.Receipt.FiscalNumber == (string)internalReceipt.Head.FiscalNumber);

            if (eachReceiptEntityExtended == null)
            {
                throw new Exception($"Чек з фіскальним номером {internalReceipt.Head.FiscalNumber} не знайдено");
            }
            
            var receiptEntity = eachReceiptEntityExtended.Receipt;
            
            // CreatedAt comes from the document's own date and time at whole-second precision.
            // This is the value UpdateReceiptNumber sorts on.
            receiptEntity.CreatedAt = ToDateTime((DateTime)internalReceipt.Head.Date, (DateTime)internalReceipt.Head.Time);
            var receipt = internalReceipt.ToViewModel();
            receiptEntity.Xml = SerializeReceipt(receipt);
            receiptEntity.TotalSum = receipt.Total?.TotalSum ?? 0;

            _logger.LogDebug("оновлення в базі даних");
            
            // The wrapper is replaced in the same slot, so list order is preserved.
            var index = _receiptEntitiesExtended.IndexOf(eachReceiptEntityExtended);

            _receiptEntitiesExtended[index] = new ReceiptEntityExtended
            {
                Receipt = receiptEntity,
                OldFiscalNumber = model.OldFiscalNumber
            };
            
            return await UpdateZReportIfNeeded(receiptEntity);
        }

        /// <summary>
        /// Takes year, month and day from date and hour, minute and second from time. Anything
        /// below a second is dropped.
        /// </summary>
        private DateTime ToDateTime(DateTime date, DateTime time)
        {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }

        /// <summary>
        /// Renumbers every non-deleted, not-uploaded receipt in creation order to the second (the
        /// precision of a document's own time, which UpdateReceipt takes), with OrderNumber
        /// breaking ties. It rebuilds the hash chain, rewrites refund references, re-signs each
        /// document and replaces the in-memory list with the re-signed set. Deleted and uploaded
        /// entries are dropped from memory by that replacement.
        /// </summary>
        public async Task<bool> UpdateReceiptNumber(ResignReceiptsModel resignReceiptModel)
        {
            // For example, entries created at 10:00:00.900 with OrderNumber 5 and at 10:00:00.100
            // with OrderNumber 3 share the same truncated key, so the one with OrderNumber 3 comes
            // first.
            var receipts = _receiptEntitiesExtended
                .Where(r => !r.IsDeleted)
                .Select(r => r.Receipt)
                .Where(r => !r.Uploaded)
                .OrderBy(r => r.CreatedAt.AddTicks(-(r.CreatedAt.Ticks % TimeSpan.TicksPerSecond)))
                .ThenBy(r => r.OrderNumber)
                .ToList();

            var receiptEntityExtended = new List<ReceiptEntityExtended>();

            _logger.LogDebug($"кількість чеків {receipts?.Count ?? 0}");
            _logger.LogDebug("Початок обрахунку номерів");
            // Both counters start from the caller's model and go up by one for each document, in
            // sort order.
            var orderNumber = resignReceiptModel.NextLocalNumber;
            _logger.LogDebug($"OrderNumber: {orderNumber}");
            var localNumber = resignReceiptModel.OfflineNextLocalNumber;
            _logger.LogDebug($"LocalNumber: {localNumber}");
            var offlineSeed = resignReceiptModel.OfflineSeed;
            _logger.LogDebug($"OfflineSeed: {offlineSeed}");

            _logger.LogDebug("Пошук чеків повернення");

            // Gathers the distinct old fiscal numbers that refunds point to, before any
            // renumbering. Each one later records the new number its target receives.
            var refundReceiptNumber = receipts.Where(s => s.Type == XmlEntityType.Refund).Select(s =>
                    ((ReceiptHead)s.ToRegistrarEntry().Head).RefundNumber).Distinct()
                .Select(s => new RefundNumber()
                { 
                    PreviousRefundNumber = s
                }).ToList();
            
            _logger.LogDebug($"Кількість чеків {refundReceiptNumber?.Count ?? 0}");
            
            // Holds the previous document in the loop, for the offline-type check in
            // CalculatePreviousDocumentHash.
            IRegistrarEntry registrarEntryLast = null;

            var result = new List<ReceiptEntity>();
            
            _logger.LogDebug("Початок циклу зміни фіскальних номерів");

            foreach (var receiptEntity in receipts.ToList())
            {
                var receipt = receiptEntity.ToRegistrarEntry();

                // Captured before SetOfflineParametersForReceipt overwrites the fiscal number, so
                // refund references can be matched by the old number.
                var previousFiscalNumber = receipt.Head.FiscalNumber;

                var previousDocumentHash = await CalculatePreviousDocumentHash(receipt, registrarEntryLast,
                    resignReceiptModel, result);

                var oldFiscalNumber = receipt.Head.FiscalNumber;
                _logger.LogDebug("Старий фіскальний номер чека " + oldFiscalNumber);
                _logger.LogDebug("Хеш документа " + previousDocumentHash);
                _logger.LogDebug("Зміна параметрів чека");

                if (receipt.Head.IsZReport)
                {
                    SetOfflineParametersForReceipt(receipt, offlineSeed, orderNumber, localNumber, resignReceiptModel.OfflineSessionId, previousDocumentHash);
                }
                else
                {
                    SetOfflineParametersForReceipt(receipt, offlineSeed, orderNumber, localNumber, resignReceiptModel.OfflineSessionId, previousDocumentHash);
                }

                _logger.LogDebug("Пошук та заміна номерів чеків повернення");

                // If any refund points at this document, record its new number.
                var refund = refundReceiptNumber.FirstOrDefault(s => s.PreviousRefundNumber == previousFiscalNumber);

                if (refund != null)
                {
                    _logger.LogDebug("Знайдено чек " + previousFiscalNumber + " буде замінено на " + receipt.Head.FiscalNumber);
                    refund.NewFiscalNumber = receipt.Head.FiscalNumber;
                }
                
                // A refund's reference is rewritten only when its target was renumbered earlier in
                // this loop. Otherwise NewFiscalNumber is still null and the old reference stays.
                if (receipt is ReceiptBase receiptBaseReceipt && ((ReceiptHead)receipt.Head).RefundNumber != null)
                {
                    ((ReceiptHead)receiptBaseReceipt.Head).RefundNumber = refundReceiptNumber.FirstOrDefault(s => s.PreviousRefundNumber == ((ReceiptHead)receiptBaseReceipt.Head).RefundNumber)
                        ?.NewFiscalNumber ?? ((ReceiptHead)receiptBaseReceipt.Head).RefundNumber;
                }

                registrarEntryLast = receipt;

                using (SHA256.Create())
                {
                    var xml = SerializeReceipt(receipt);

                    _logger.LogDebug("Оновлення параметрів чека");

                    receiptEntity.FiscalNumber = receipt.Head.FiscalNumber;
                    receiptEntity.Xml = xml;
                    // The signature covers the 1251-encoded XML, and the hash covers the signed
                    // bytes. That hash becomes the next document's previous hash through
                    // result.Last().
                    receiptEntity.SignedXml = _library.Sign(Enc.GetBytes(xml), SignContainerType.Pkcs7InternalAttached);
                    receiptEntity.Hash = HashUtils.GenerateHash(receiptEntity.SignedXml);
                    _logger.LogDebug("Хеш документа " + receiptEntity.Hash);
                    // The entity's OrderNumber is the document's ORDERNUM, as everywhere else.
                    // Both counters advance by one per document.
                    receiptEntity.OrderNumber = orderNumber;
                    // Must follow setting Hash, because the next iteration reads the hash from the
                    // last item in result.
                    result.Add(receiptEntity);
                    localNumber++;
                    orderNumber++;
                    receiptEntityExtended.Add(new ReceiptEntityExtended
                    {
                        Receipt = receiptEntity,
                        OldFiscalNumber = oldFiscalNumber
                    });
                }
            }

            // The list is replaced before sending, so SetReceiptUploaded marks entries in the new
            // list.
            _receiptEntitiesExtended = receiptEntityExtended;

            if (resignReceiptModel.IsNeedSendReceipts)
            {
                // A send failure propagates from here, so SaveResignEntity is skipped even though
                // memory already holds the re-signed set.
                await SendOfflineReceiptsChunks(_receiptEntitiesExtended);
            }

            // Runs after sending, so Uploaded flags set by accepted chunks are included in what is
            // saved.
            await _supportStorage.SaveResignEntity(_receiptEntitiesExtended);

            return true;
        }

        /// <summary>
        /// Packs entries in list order. Whenever the current command refuses an entry, that command
        /// is closed and a new one starts with the refused entry. The last command is added only if
        /// it holds anything, so empty input gives an empty list.
        /// </summary>
        private List<SendOfflinePacketsCommand> PrepareOfflineReceiptsChunks(List<ReceiptEntityExtended> storageEntities)
        {
            var result = new List<SendOfflinePacketsCommand>();

            var command = new SendOfflinePacketsCommand(_library);

            foreach (var eachEntity in storageEntities)
            {
                if (!command.TryAddChunk(eachEntity.Receipt.SignedXml, eachEntity.Receipt.FiscalNumber))
                {
                    result.Add(command);

                    command = new SendOfflinePacketsCommand(_library);
                    command.TryAddChunk(eachEntity.Receipt.SignedXml, eachEntity.Receipt.FiscalNumber);
                }
            }

            if (command.ChunkIds.Any())
            {
                result.Add(command);
            }            

            return result;
        }

        /// <summary>
        /// The client sends the command, and the reply is read back from the command object itself.
        /// </summary>
        protected async Task<T> ProcessCommand<T>(ICommand<T> command)
        {
            await _httpClient.Process(command);
            return command.GetAnswer();
        }

        /// <summary>
        /// Sends chunks one at a time. A transport error is logged and rethrown, which stops the
        /// remaining chunks, while earlier chunks stay marked uploaded.
        /// </summary>
        public async Task SendOfflineReceiptsChunks(List<ReceiptEntityExtended> storageEntities)
        {
            var commands = PrepareOfflineReceiptsChunks(storageEntities);

            foreach (var chunk in commands)
            {
                string serviceResult;

                try
                {
                    serviceResult = await ProcessCommand(chunk);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex.Message, ex);
                    
                    throw;
                }                

                // A reply of exactly "OK" marks the chunk's fiscal numbers as uploaded.
                if (serviceResult == "OK")
                {                    
                    SetReceiptUploaded(chunk.ChunkIds);

                    continue;
                }

                try
                {
                    // Any other reply must parse as OfflinePacketsResponse JSON. If it parses, the
                    // chunk is also marked uploaded. If it does not, the error names the chunk's
                    // ids.
                    JsonConvert.DeserializeObject<OfflinePacketsResponse>(serviceResult);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex.Message, ex);

                    throw new Exception("SendOfflineReceipts response checking error for XmlEntities with id [" + string.Join(", ", chunk.ChunkIds) + "]. See inner exception.", ex);
                }

                SetReceiptUploaded(chunk.ChunkIds);
            }
        }

        /// <summary>
        /// Soft delete of the first entry with that fiscal number, throwing if none matches. The
        /// entry then drops out of GetReceipts, shift totals and renumbering. It leaves memory when
        /// UpdateReceiptNumber replaces the list. Storage is not touched.
        /// </summary>
        public async Task DeleteReceipt(string fiscalNumber)
        {
            var receipt = _receiptEntitiesExtended.FirstOrDefault(x => x.Receipt.FiscalNumber == fiscalNumber);

            if (receipt == null)
            {
                throw new Exception($"Чек з фіскальним номером {fiscalNumber} не знайдено");
            }

            receipt.IsDeleted = true;
        }

        /// <summary>
        /// ChunkIds hold the fiscal numbers given to TryAddChunk. Every entry with a matching
        /// number is marked, duplicates included.
        /// </summary>
        private void SetReceiptUploaded(List<string> chunkIds)
        {
            foreach (var receipt in _receiptEntitiesExtended.Where(r => chunkIds.Contains(r.Receipt.FiscalNumber)))
            {
                receipt.Receipt.Uploaded = true;                
            }
        }

        /// <summary>
        /// Returns a new list of non-deleted entities. The entity objects are the same ones the
        /// service keeps using.
        /// </summary>
        public List<ReceiptEntity> GetReceipts()
        {
            if (_receiptEntitiesExtended == null || !_receiptEntitiesExtended.Any())
            {
                return new List<ReceiptEntity>();
            }

            return _receiptEntitiesExtended.Where(r => !r.IsDeleted).Select(r => r.Receipt).ToList();
        }

        /// <summary>
        /// Acts on storage only, for the fiscal number set by Initialize. The in-memory list is
        /// left unchanged.
        /// </summary>
        public async Task DeleteNotUploadedReceipts()
        {
            await _supportStorage.DeleteNotUploadedReceiptsByFiscalNumber(PrroInformation.FiscalNumber);
        }
    }
}
