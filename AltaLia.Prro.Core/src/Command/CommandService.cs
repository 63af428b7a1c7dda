/*
 * Builds, signs and sends fiscal documents for one PRRO: sales, refunds, cash in and out,
 * cancellations, shift open and close, Z and X reports, and the markers that start and stop
 * offline sessions. Each builder fills a head from BusinessUnit, PrroInfo, CashierName and
 * PrroState.NextLocalNumber. An online document goes to the server through ProcessCommand. An
 * offline one gets a local fiscal number and is returned signed, and SendOfflineReceipts later
 * uploads the stored documents of the session in chunks. PrroState, IsOfflineMode and the pending
 * unique identifier are shared by all these paths, so RefreshPrroState must fill PrroState before
 * any document is built. History can be rebuilt from the server by shift and month.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AltaLia.EuSignCpWrapper.Entities;
using AltaLia.Prro.Core.Exceptions;
using AltaLia.Prro.Core.HttpClient.Commands;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Exceptions;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Models.OfflinePackets;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Documents.Models.ServerResponse.CashierList;
using AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals;
using AltaLia.Prro.Documents.Models.ServerResponse.PrroState;
using AltaLia.Prro.Documents.Models.ServerResponse.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.ServerState;
using AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore;
using AltaLia.Prro.Documents.Models.Ticket;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.PrivateKey;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.Shift;
using Newtonsoft.Json;
using ShiftState = AltaLia.Prro.Dto.Enums.ShiftState;

namespace AltaLia.Prro.Core.Command
{
    /// <inheritdoc cref="ICommandService" />
    class CommandService : BaseCommandService, ICommandService
    {
        /// <summary>
        /// Supplies the three offline limits that ValidateOfflineLimits compares against:
        /// single-session time, monthly time and the receipt count of one session.
        /// </summary>
        readonly PrroConfiguration _prroConfiguration;
        /// <summary>
        /// Used both for exceptions, which are logged before being swallowed or rethrown, and for
        /// Debug traces of offline numbering.
        /// </summary>
        readonly ILoggerService _loggerService;

        /// <summary>
        /// One identifier is shared by the cash, receipt, cancel and Z report builders, and null
        /// means the next of them draws a new Guid. Because there is only one field, a Guid left
        /// behind by a failed call is taken over by whichever of these builders runs next. Shift
        /// and offline-session documents draw their own Guid and never touch it.
        /// </summary>
        Guid? _lastFiscalDocumentIdentifier;

        /// <summary>
        /// Format template: {0} names the packet and {1} is the DocumentType the packet's
        /// ReceiptBase head must carry.
        /// </summary>
        const string IncorrectOfflinePacketListErrorMessageTemplate =
            "{0} packet is not valid. " +
            "{0} packet type must be ReceiptBase and value of ReceiptBase.Head.DocumentType must be {1}";

        /// <summary>
        /// Created on first use by RestoreReceiptStatusInvoke and then mutated in place, so every
        /// RestoreReceiptStatus subscriber receives the same instance with updated fields.
        /// </summary>
        ProgressStatusModel _progressStatusModel;

        /// <inheritdoc />
        public Task<TicketResponseExtended> CashIn(decimal sum, bool isOfflineMode, string comment) =>
            ProcessCashCommand(Documents.Enums.CheckDocumentSubType.CashIn, isOfflineMode, sum, comment);

        /// <inheritdoc />
        public Task<TicketResponseExtended> CashOut(decimal sum, bool isOfflineMode, string comment) =>
            ProcessCashCommand(Documents.Enums.CheckDocumentSubType.CashOut, isOfflineMode, sum, comment);

        /// <inheritdoc />
        public Task<TicketResponseExtended> CashWithdrawal(ReceiptBase receipt, bool isOfflineMode, string comment) =>
            ProcessReceiptCommand(
                Documents.Enums.CheckDocumentSubType.CashWithdrawal, isOfflineMode, receipt, comment);

        /// <summary>Вносит/выносит наличные</summary>
        /// <param name="type">Тип операции</param>
        /// <param name="isOfflineMode">Создавать чек в офлайн режиме</param>
        /// <param name="sum">Сумма</param>
        /// <param name="comment">Комментарий к чеку</param>
        /// <returns>Находу создания чека</returns>
        /// <exception cref="ShiftStateException">Пробует выполнить действия над закрытой сменой</exception>
        async Task<TicketResponseExtended> ProcessCashCommand(
            CheckDocumentSubType type, bool isOfflineMode, decimal sum, string comment)
        {
            // Only a shift known to be Off is rejected here. Every other state goes on to build
            // the document.
            if (PrroState?.CurrentShiftState == ShiftState.Off)
            {
                throw new ShiftStateException(PrroState.CurrentShiftState, PrroInfo.FiscalNumber,
                    $"Shift on prro {PrroInfo.FiscalNumber} {PrroState.CurrentShiftState}");
            }

            TicketResponseExtended ticket;
            // The identifier is reused until a ticket is built, so a retry after a thrown send
            // keeps the same UniqueId. It is cleared only on success.
            _lastFiscalDocumentIdentifier ??= Guid.NewGuid();

            // The command is built in both modes. Offline it is never sent, but its GetCommand
            // result still becomes SignedInitiator and the source of DocumentHash.
            var command = new ReceiptCommand(Signaturer);
            // Cash documents carry no item lines: the sum lands only in Total.TotalSum, and the
            // order number is the current NextLocalNumber.
            var receipt = new ReceiptBase
            {
                Head = new ReceiptHead(BusinessUnit, PrroInfo, CashierName)
                {
                    DocumentType = DocumentType.Receipt,
                    UniqueId = _lastFiscalDocumentIdentifier.Value,
                    DocumentSubType = type,
                    OrderNumber = PrroState.NextLocalNumber,
                    TestMode = IsTestingMode,
                    Offline = isOfflineMode,
                    Comment = comment
                },
                Total = new ReceiptTotal {TotalSum = sum}
            };

            // SetOfflineParametersForReceipt, from the base class, runs before the receipt is
            // attached and signed, so whatever it writes into the head is part of what GetCommand
            // returns.
            if (receipt.Head.Offline)
            {
                await SetOfflineParametersForReceipt(receipt);
            }

            command.Receipt = receipt;

            // Offline, the ticket is made from the local receipt itself. Online, it wraps the
            // server's TicketResponse, and a thrown send leaves the identifier set, as the comment
            // above describes.
            if (receipt.Head.Offline)
            {
                ticket = new TicketResponseExtended(receipt);
            }
            else
            {
                ticket = new TicketResponseExtended(await ProcessCommand<TicketResponse>(command));
            }

            // An online document takes its fiscal number from the server's OrderTaxNumber. An
            // offline one keeps whatever number the offline parameters gave it.
            if (!receipt.Head.Offline)
            {
                receipt.Head.FiscalNumber = ticket.OrderTaxNumber;
            }

            ticket.ReceiptInitiator = receipt;
            ticket.SignedInitiator = command.GetCommand();
            // The hash is computed over the signed bytes, not over the plain receipt.
            ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);
            // Cleared only after the ticket is complete, so the next document gets a new Guid.
            _lastFiscalDocumentIdentifier = null;

            return ticket;
        }

        /// <summary>CommandService constructor</summary>
        /// <param name="httpClient">HTTP client</param>
        /// <param name="storage">Database service</param>
        /// <param name="prroConfiguration">Prro configuration</param>
        /// <param name="loggerService">Logger service</param>
        public CommandService(IPrroHttpClient httpClient, IPrroStorage storage,
            PrroConfiguration prroConfiguration, ILoggerService loggerService) : base(httpClient, storage, loggerService)
        {
            // PrroState, Signaturer and the other shared members come from the base class, which
            // is given the same HTTP client, storage and logger.
            _prroConfiguration = prroConfiguration;
            _loggerService = loggerService;
        }

        /// <inheritdoc />
        public void SetCompanyId(string id) => _prroStorage.SetCompanyId(id);

        /// <inheritdoc />
        public Task<ServerStateResponse> GetServerState() =>
            ProcessCommand<ServerStateResponse>(new GetServerStateCommand(null));

        /// <inheritdoc />
        public async Task<List<BusinessUnitEntity>> GetAvailableBusinessUnits(string companyId = null)
        {
            // A blank or whitespace company id keeps whatever id storage already holds.
            if (!string.IsNullOrWhiteSpace(companyId))
            {
                _prroStorage.SetCompanyId(companyId);
            }

            // Storage is searched by the serial of the private key's owner. The server is asked
            // only when that returns nothing, so a non-empty cached list is returned as is and
            // never refreshed here.
            var businessUnits = (await GetBusinessUnitsFromStorage()).ToList();

            if (!businessUnits.Any())
            {
                return await GetAndUpdateBusinessUnits();
            }

            return businessUnits;
        }

        /// <summary>
        /// Fetches the units from the server, converts each one, saves it against the key owner's
        /// serial and returns the list. Any exception is logged and turns into an empty list, so
        /// callers cannot tell a failure from a company with no units.
        /// </summary>
        private async Task<List<BusinessUnitEntity>> GetAndUpdateBusinessUnits()
        {
            try
            {
                var availableBusinessUnitsResponse = await GetBusinessUnitsFromServer();
                if (availableBusinessUnitsResponse?.BusinessUnits is null ||
                    !availableBusinessUnitsResponse.BusinessUnits.Any())
                {
                    return new List<BusinessUnitEntity>();
                }

                var businessUnits = new List<BusinessUnitEntity>();
                foreach (var businessUnit in availableBusinessUnitsResponse.BusinessUnits)
                {
                    var businessUnitEntity = businessUnit.ToBusinessUnitEntity();
                    businessUnits.Add(businessUnitEntity);
                    // Units are saved one at a time. If a later save throws, the earlier ones stay
                    // stored while the catch below still returns an empty list.
                    await _prroStorage.SaveOrUpdateBusinessUnit(businessUnitEntity,
                        Signaturer.PrivateKeyInfo.Owner.Serial);
                }

                return businessUnits;
            }
            catch (Exception e)
            {
                _loggerService.Log(e);
                return new List<BusinessUnitEntity>();
            }
        }

        /// <inheritdoc />
        public async Task<PrroStateResponse> GetPrroStateFromServer(long? fiscalNumberPrro = null,
            long? offlineSessionId = null, long? offlineSeed = null)
        {
            try
            {
                // With no fiscal number given, the current PrroInfo's number is used. The offline
                // session id and seed are passed on as received, null included.
                var command = new GetPrroStateCommand(Signaturer)
                {
                    FiscalNumberPrro = (ulong) (fiscalNumberPrro ?? PrroInfo.FiscalNumber),
                    OfflineSessionId = offlineSessionId,
                    OfflineSeed = offlineSeed
                };

                return await ProcessCommand<PrroStateResponse>(command);
            }
            catch (Exception e)
            {
                // Every failure yields null, which RefreshPrroState treats as the signal to
                // rebuild state from storage.
                _loggerService.Log(e);
                return null;
            }
        }

        /// <inheritdoc />
        public Task<CashierListResponse> GetCashierList() =>
            ProcessCommand<CashierListResponse>(new GetCashierCommand(Signaturer));

        /// <inheritdoc />
        public async Task RefreshPrroState()
        {
            // Server state is used only when online and when the current offline session has no
            // stored documents. Otherwise the local state is rebuilt, so numbering advanced by
            // unsent offline documents is not replaced by the server's counters.
            var hasNotSentOfflineReceipts = await HasNotSentOfflineReceipts();
            if (!IsOfflineMode && !hasNotSentOfflineReceipts)
            {
                var currentPrroStateResponse = await GetPrroStateFromServer(
                    PrroInfo.FiscalNumber,
                    PrroState?.OfflineSessionId,
                    PrroState?.OfflineSeed);

                if (currentPrroStateResponse is not null)
                {
                    await UpdatePrroState(currentPrroStateResponse);
                    return;
                }
            }

            // Reached when offline, when offline documents are waiting, or when the server call
            // returned null.
            await FillPrroStateOffline();

            // Fails only when neither the server nor storage could supply any state.
            if (PrroState == null)
            {
                throw new Exception("Неможливо отримати стан прро. PrroState is null");
            }
        }

        /// <inheritdoc />
        public async Task UpdatePrroState(PrroStateResponse serverState)
        {
            // Copies each server field, creating the entity on first use. PrroFiscalNumber comes
            // from the current PrroInfo rather than the response, and the result is persisted at
            // once.
            PrroState ??= new PrroStateEntity();
            PrroState.NextLocalNumber = serverState.NextLocalNum;
            PrroState.OfflineNextLocalNumber = serverState.OfflineNextLocalNum;
            PrroState.OfflineSeed = serverState.OfflineSeed;
            PrroState.OfflineSessionDuration = serverState.OfflineSessionDuration;
            PrroState.OfflineSessionId = serverState.OfflineSessionId;
            PrroState.OfflineSessionsMonthlyDuration = serverState.OfflineSessionsMonthlyDuration;
            PrroState.OfflineSupported = serverState.OfflineSupported;
            PrroState.CurrentShiftState = serverState.ShiftState;
            PrroState.PrroFiscalNumber = PrroInfo.FiscalNumber;
            await _prroStorage.SaveOrUpdatePrroState(PrroState);
        }

        /// <summary>
        /// Counts stored documents of the current offline session. PrroState is first loaded from
        /// storage when missing, and -1 is passed as the session id when none is known.
        /// </summary>
        async Task<bool> HasNotSentOfflineReceipts()
        {
            if (PrroState is null)
            {
                await FillPrroStateOffline();
            }

            var receiptsCount =
                await _prroStorage.GetDocumentsCountForOfflineSession(PrroState?.OfflineSessionId ?? -1);

            return receiptsCount > 0;
        }

        /// <inheritdoc />
        public async Task<BusinessUnitEntity> GetBusinessUnitByFiscalNumber(long fiscalNumber, string serialNumber)
        {
            // The serial number narrows only the storage lookup. On a miss every unit is refreshed
            // from the server, and the first unit listing a PRRO with this fiscal number is
            // returned, or null.
            var fromStorage = await _prroStorage.GetBusinessUnitByFiscalNumber(fiscalNumber, serialNumber);
            if (fromStorage != null)
            {
                return fromStorage;
            }

            var actualBusinessUnits = await GetAndUpdateBusinessUnits();
            return actualBusinessUnits.FirstOrDefault(f => f.PrroInfos.Any(b => b.FiscalNumber == fiscalNumber));
        }

        private async Task<IEnumerable<BusinessUnitEntity>> GetBusinessUnitsFromStorage()
        {
            // A null result from storage becomes an empty list, so callers can use Any() directly.
            return await _prroStorage.GetBusinessUnitByPrivateKeySerialNumber(Signaturer.PrivateKeyInfo.Owner.Serial)
                   ?? new List<BusinessUnitEntity>();
        }

        /// <inheritdoc />
        public async Task<AvailableBusinessUnitsResponse> GetBusinessUnitsFromServer()
        {
            // A null response becomes an empty response object, whose null BusinessUnits
            // GetAndUpdateBusinessUnits treats as no units.
            var response =
                await ProcessCommand<AvailableBusinessUnitsResponse>(
                    new GetAvailableBusinessUnitsByCertificateCommand(Signaturer));
            return response ?? new AvailableBusinessUnitsResponse();
        }

        /// <inheritdoc />
        public async Task<bool> ValidateOfflineLimits()
        {
            // When online, when no session id is known or when offline is already unsupported, the
            // current flag is returned with no counting.
            if (!PrroState.OfflineSessionId.HasValue || !PrroState.OfflineSupported || !IsOfflineMode)
            {
                return PrroState.OfflineSupported;
            }

            var offlineSessionDurationMinutes = 0;
            var offlineSessionReceiptsCount = 0;

            var storageEntities =
                (await _prroStorage.GetReceiptsByOfflineSessionId(PrroState.OfflineSessionId.Value))?.ToList();
            if (storageEntities != null && storageEntities.Any())
            {
                // The session length runs from the earliest CreatedAt in the session to now,
                // rounded up to whole minutes. For example, a first document at 10:00:00 and now
                // at 10:01:30 give 90 / 60 = 1.5, which becomes 2 minutes.
                var now = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
                var firstCreatedAt = storageEntities.Min(m => new DateTimeOffset(m.CreatedAt).ToUnixTimeSeconds());

                offlineSessionDurationMinutes = (int) Math.Ceiling((decimal) (now - firstCreatedAt) / 60);
                offlineSessionReceiptsCount = storageEntities.Count;
            }

            // The server's monthly total plus this session. For example, 2 minutes plus a stored
            // 40 gives 42, and a missing stored value counts as 0.
            var offlineSessionsMonthlyDuration = offlineSessionDurationMinutes
                                                 + (PrroState.OfflineSessionsMonthlyDuration ?? 0);

            // Any single breach turns offline support off. The receipt limit is compared minus 3:
            // with a maximum of 100, a session of 98 receipts already exceeds 97. Nothing in this
            // method sets the flag back to true; UpdatePrroState copies it from the server.
            if (TimeSpan.FromMinutes(offlineSessionDurationMinutes)
                > _prroConfiguration.SingleOfflineMaxTime
                || TimeSpan.FromMinutes(offlineSessionsMonthlyDuration) > _prroConfiguration.
                    MonthlyOfflineMaxTime
                || offlineSessionReceiptsCount > _prroConfiguration.SingleOfflineReceiptsMaxCount - 3)
            {
                PrroState.OfflineSupported = false;
            }

            // The session duration is kept in memory only. PrroState is not saved to storage
            // here. The monthly duration stays the server's (the sessions before this one), so
            // the next check does not add this session to it once more.
            PrroState.OfflineSessionDuration = offlineSessionDurationMinutes;

            return PrroState.OfflineSupported;
        }

        /// <summary>
        /// Rebuilds state without the server: loads PrroState from storage when missing, takes the
        /// shift state from the last stored shift, and realigns the counters with the last stored
        /// document of the offline session.
        /// </summary>
        private async Task FillPrroStateOffline()
        {
            if (PrroState is null)
            {
                PrroState = await _prroStorage.GetPrroStateByFiscalNumber(PrroInfo.FiscalNumber);
            }

            if (PrroState is null)
            {
                return;
            }

            // With no stored shift at all, the loaded state is kept untouched, including its shift
            // state.
            var lastShift = await _prroStorage.GetLastShiftForPrro(PrroInfo.FiscalNumber);
            if (lastShift is null)
            {
                return;
            }

            // A shift without ClosedAt counts as open.
            var shiftNotClosed = !lastShift.ClosedAt.HasValue;
            PrroState.CurrentShiftState = shiftNotClosed ? ShiftState.On : ShiftState.Off;

            if (PrroState.OfflineSessionId.HasValue && PrroState.OfflineSupported)
            {
                var lastReceipt =
                    await _prroStorage.GetLastReceiptByOfflineSessionId(PrroState.OfflineSessionId ?? -1);

                if (lastReceipt != null)
                {
                    var registrarEntry = lastReceipt.ToRegistrarEntry();
                    var currentTime = DateTime.Now;
                    // A last document stamped later than the local clock stops the rebuild with an
                    // exception instead of numbering from it.
                    if (lastReceipt.CreatedAt > currentTime)
                    {
                        throw new Exception(
                            $"Last document created at equel {lastReceipt.CreatedAt}, local datetime is {currentTime}");
                    }

                    // Counters are reset only when the last stored document is not NextLocalNumber
                    // - 1. An offline fiscal number reads session.local.control, so a last
                    // document 40 with fiscal number 12.5.345 gives NextLocalNumber 41 and
                    // OfflineNextLocalNumber 6. If the last document was online, the offline
                    // counter restarts at 1.
                    if (registrarEntry.Head.OrderNumber != PrroState.NextLocalNumber - 1)
                    {
                        PrroState.NextLocalNumber = registrarEntry.Head.OrderNumber + 1;
                        PrroState.OfflineNextLocalNumber =
                            (registrarEntry.Head.Offline ? Convert.ToInt32(registrarEntry.Head.FiscalNumber.Split('.')[1]) + 1 : 1);
                    }
                }
            }
            _loggerService.Log($"FillPrroStateOffline PrroState: {JsonConvert.SerializeObject(PrroState, Formatting.Indented)}", LogLevel.Debug);
        }

        /// <inheritdoc />
        public async Task<TicketResponseExtended> CreateStartOfflineSessionReceipt()
        {
            // Uses -1 as the session id when none is known.
            var lastReceipt =
                await _prroStorage.GetLastReceiptByOfflineSessionId(PrroState.OfflineSessionId ?? -1);

            var registrarEntry = lastReceipt?.ToRegistrarEntry();
            if (lastReceipt != null)
            {
                // A session counts as already started when its last document is the start marker
                // itself or any offline document, and then null is returned with no new marker.
                if (lastReceipt.Type == XmlEntityType.StartOfflineSession || registrarEntry.Head.Offline)
                {
                    return null;
                }
            }

            _loggerService.Log("CreateStartOfflineSessionReceipt", LogLevel.Debug);
            
            return await CreateOfflineSessionReceipt(DocumentType.StartOfflineSession);
        }

        /// <inheritdoc />
        public async Task<TicketResponseExtended> CreateStopOfflineSessionReceipt()
        {
            // In manual offline mode no stop marker is produced here; ManualSendStopOfflineSession
            // covers that case.
            if (IsManualOffline)
            {
                return null;
            }

            var lastReceipt =
                await _prroStorage.GetLastReceiptByOfflineSessionId(PrroState.OfflineSessionId ?? -1);
            var registrarEntry = lastReceipt?.ToRegistrarEntry();

            // Null when there is no offline counter, no stored document, a stop marker already
            // last, or a last document that was online, so the marker is made only after offline
            // documents.
            if (!PrroState.OfflineNextLocalNumber.HasValue || lastReceipt == null ||
                lastReceipt.Type == XmlEntityType.StopOfflineSession || !registrarEntry.Head.Offline)
            {
                return null;
            }

            // The stop marker takes the last offline document's time, but never a time before the
            // certificate began. A document at 09:00:00 with a certificate starting at 09:05:00
            // gives 09:05:01.
            DateTime createdAt = registrarEntry.GetOrderCreatedAt();
            DateTime orderCreatedAt = Certificate.CertBeginTime > createdAt
                ? Certificate.CertBeginTime.AddSeconds(1)
                : createdAt;

            _loggerService.Log("CreateStopOfflineSessionReceipt", LogLevel.Debug);
            
            return await CreateOfflineSessionReceipt(DocumentType.StopOfflineSession, orderCreatedAt);
        }

        /// <summary>
        /// Shared builder for the start and stop markers. The head is always offline with a null
        /// TestMode, and the document is signed but not sent.
        /// </summary>
        private async Task<TicketResponseExtended> CreateOfflineSessionReceipt(DocumentType type,
            DateTime createdAt = default)
        {
            var receipt = new ReceiptBase
            {
                Head = new ReceiptHead(BusinessUnit, PrroInfo, CashierName)
                {
                    UniqueId = Guid.NewGuid(),
                    DocumentType = type,
                    OrderNumber = PrroState.NextLocalNumber,
                    TestMode = null,
                    Offline = true
                }
            };

            // With the default value, the head keeps the date and time it received when it was
            // built.
            if (createdAt != default)
            {
                receipt.Head.Time = receipt.Head.Date = createdAt;
            }

            // Starting a session switches the service to offline mode. The counter moves before
            // SetOfflineParametersForReceipt runs, so that method sees the advanced
            // NextLocalNumber while the head still holds the old one.
            if (type == DocumentType.StartOfflineSession)
            {
                IsOfflineMode = true;
                PrroState.NextLocalNumber++;
            }

            await SetOfflineParametersForReceipt(receipt);

            // The XML of the internal model is encoded as Windows-1251 before signing, the same as
            // when ValidateStartOfflineReceipt re-signs a document.
            var command = Signaturer.Sign(EncodingHelper.ToW1251(XmlConvertor.Serialize(receipt.ToInternalModel())));

            return new TicketResponseExtended(receipt)
            {
                SignedInitiator = command,
                DocumentHash = HashUtils.GenerateHash(command)
            };
        }

        /// <inheritdoc />
        public async Task SendOfflineReceipts()
        {
            // Requires a known OfflineSessionId; Value on a null id throws
            // InvalidOperationException.
            var storageEntities =
                (await _prroStorage.GetReceiptsByOfflineSessionId(PrroState.OfflineSessionId.Value))
                ?.ToList() ?? new List<ReceiptEntity>();

            if (!storageEntities.Any())
            {
                return;
            }

            // A session holding only its start marker has nothing to upload yet.
            if (storageEntities.Count == 1 && storageEntities.First().Type == XmlEntityType.StartOfflineSession)
            {
                return;
            }

            // Validation may shrink the list and re-sign its first entry, so chunks are built only
            // afterwards.
            await ValidateOfflineReceipts(storageEntities);

            await SendOfflineReceiptsChunks(storageEntities);
        }

        /// <inheritdoc />
        public async Task ManualSendStopOfflineSession(long orderNumber, long localNumber)
        {
            // The caller supplies both the order number and the offline local number, which go to
            // SetOfflineParametersForReceipt instead of the stored counters.
            var receipt = new ReceiptBase
            {
                Head = new ReceiptHead(BusinessUnit, PrroInfo, CashierName)
                {
                    DocumentType = DocumentType.StopOfflineSession,
                    UniqueId = Guid.NewGuid(),
                    OrderNumber = orderNumber,
                    TestMode = null,
                    Offline = true
                }
            };

            await SetOfflineParametersForReceipt(receipt, orderNumber, localNumber);

            var command = new SendOfflinePacketsCommand(Signaturer);
            var content = XmlConvertor.Serialize(receipt.ToInternalModel());
            // Here the XML is encoded with GlobalEncoding before signing. The chunk id is never
            // used to mark anything uploaded in this method.
            command.TryAddChunk(Signaturer.Sign(EncodingHelper.GlobalEncoding.GetBytes(content)), "fake");

            // The raw reply must parse as an OfflinePacketsResponse; anything else is logged and
            // rethrown wrapped, with the reply text in the message.
            var offlinePacketsResponse = await ProcessCommand<string>(command);

            OfflinePacketsResponse response;
            try
            {
                response = JsonConvert.DeserializeObject<OfflinePacketsResponse>(offlinePacketsResponse);
            }
            catch (Exception e)
            {
                _loggerService.Log(e);
                throw new Exception(
                    $"ManualCreateStopOfflineSession got not expected response \"{offlinePacketsResponse}\". " +
                    $"See inner exception.", e);
            }

            // The closed session is done: the next offline document starts the new one, as after
            // a packet holding the stop document.
            PrroState.OfflineSessionId = response.OfflineSessionId;
            PrroState.OfflineSeed = response.OfflineSeed;
            PrroState.OfflineNextLocalNumber = 1;
            // Saved at once, so the new session id and seed survive a restart.
            await _prroStorage.SaveOrUpdatePrroState(PrroState);
        }

        /// <summary>
        /// Packs documents in order into as few packets as TryAddChunk allows. When it refuses an
        /// item, the current packet is closed and a new one starts with that item. For example, if
        /// the third of three items is refused, the result is one packet with the first two and one
        /// with the third.
        /// </summary>
        private List<SendOfflinePacketsCommand> PrepareOfflineReceiptsChunks(List<ReceiptEntity> storageEntities)
        {
            var commands = new List<SendOfflinePacketsCommand>();
            var command = new SendOfflinePacketsCommand(Signaturer);

            foreach (var item in storageEntities)
            {
                var storageEntityObj = new
                {
                    item.FiscalNumber, item.OrderNumber, item.CreatedAt, item.Type
                };
                
                var logMessage = $"PrepareOfflineReceiptsChunks Added to chunk. Item: {Environment.NewLine} {JsonConvert.SerializeObject(storageEntityObj)}";

                if (command.TryAddChunk(item.SignedXml, item.FiscalNumber))
                {
                    _loggerService.Log(logMessage, LogLevel.Debug);
                    continue;
                }

                commands.Add(command);
                command = new SendOfflinePacketsCommand(Signaturer);
                command.TryAddChunk(item.SignedXml, item.FiscalNumber);
                
                _loggerService.Log(logMessage, LogLevel.Debug);
            }

            // A trailing packet is added only when it holds something, so an empty input gives an
            // empty list.
            if (command.ChunkIds.Any())
            {
                commands.Add(command);
            }

            return commands;
        }

        /// <summary>
        /// Already-uploaded documents are removed first, so the start-marker check looks at the
        /// first document still to be sent.
        /// </summary>
        private async Task ValidateOfflineReceipts(List<ReceiptEntity> storageEntities)
        {
            await RestoreCurrentOfflineReceipts(storageEntities);
            await ValidateStartOfflineReceipt(storageEntities);
        }

        /// <summary>
        /// <para>Если в первом оффлайн документе <see cref="RevokeLastOnlineDocument"/> установлен в значение false
        /// (установлен по умолчанию)  и первый документ успешно верифицируется посчитанным хешем от бади предыдущего
        /// документа перед стартом оффлайн сессии(это первый документ отправленный на сервер до старта оффлайн сессии
        /// или второй если первый был ранее нами где-либо отправлен на сервер), то свойство устанавливается в
        /// True и документ подписывается заново. В противном случае документ отправляется без изменений и проверки,
        /// но <see cref="RevokeLastOnlineDocument"/> останется false.</para>
        ///
        /// <para>Случай когда <see cref="RevokeLastOnlineDocument"/> остается false, мы уже одним из документов
        /// отправили на сервер некоторое количество оффлайн документов используя этот ПРРО и ПРРО был перезапущен
        /// например в следствии падения ПК (память очищена и оффлайн сессия сброшена, в таком случае мы снова
        /// запускаем оффлайн режим, те отправляется новый начальный оффлайн документ и параметр <see cref="RevokeLastOnlineDocument"/>
        /// опять останется False, дальше делаем вывод если на сервере есть оффлайн документы с таким одинаковым
        /// <see cref="RegistrarEntryHead.OrderNumber"/>-ом, то анализируя предыдущий документ сервера по порядку этот
        /// документ должен быть последним онлайн документом или нет</para>
        /// <param name="storageEntities">оффлайн документы для аплоада</param>
        /// </summary>
        private async Task ValidateStartOfflineReceipt(List<ReceiptEntity> storageEntities)
        {
            // Applies only when the first remaining document is a start marker and the first
            // document after it is fiscal.
            var startOfflineStorageEntity = storageEntities.FirstOrDefault();

            if (startOfflineStorageEntity == null || startOfflineStorageEntity.Type != XmlEntityType.StartOfflineSession)
            {
                return;
            }

            var firstOfflineReceipt = storageEntities.First(s => s.Type != XmlEntityType.StartOfflineSession)
                .ToRegistrarEntry();

            if (!IsFiscalReceipt(firstOfflineReceipt.Head))
            {
                return;
            }

            var startOfflineReceipt = startOfflineStorageEntity.ToRegistrarEntry();

            // The server is asked for the document just before the start marker's number and then
            // for one at the marker's own number. The marker is re-signed only when the first
            // exists and the second does not.
            var lastOnlineReceipt = 
                await GetDocumentByLocalNumber(startOfflineReceipt.Head.OrderNumber - 1);

            if (lastOnlineReceipt == null)
            {
                return;
            }

            var secondLastOnlineReceipt =
                await GetDocumentByLocalNumber(startOfflineReceipt.Head.OrderNumber);

            if (secondLastOnlineReceipt != null)
            {
                _loggerService.Log($"ValidateStartOfflineReceipt secondLastReceipt not null. " +
                                   $"secondLastReceipt:{JsonConvert.SerializeObject(secondLastOnlineReceipt, Formatting.Indented)}", LogLevel.Debug);
                return;
            }

            _loggerService.Log($"[ValidateStartOfflineReceipt] resign StartOfflineSession document LastOnlineReceipt: {JsonConvert.SerializeObject(lastOnlineReceipt, Formatting.Indented)}", LogLevel.Debug);
            
            // Fetches the full body of that last online document, as a Z report or a receipt
            // according to its DocClass.
            var lastOnlineReceiptRegisterEntry = await GetDocumentByFiscalNumber(lastOnlineReceipt.FiscalNumber,
                lastOnlineReceipt.DocClass == DocumentClass.Zreport);

            // Only a body equal to the first offline document justifies revoking, so any
            // difference leaves the marker as stored.
            if (!lastOnlineReceiptRegisterEntry.EqualsBody(firstOfflineReceipt))
            {
                return;
            }
            
            _loggerService.Log("[ValidateStartOfflineReceipt] set RevokeLastOnlineDocument true ", LogLevel.Debug);

            // документ уже был на сервере и можно отправить его заново с аннулированием предыдущего
            ((ReceiptHead)startOfflineReceipt.Head).RevokeLastOnlineDocument = true;
            // Index 0 is the start marker found above. Its Xml and SignedXml are replaced in the
            // list only, and nothing here writes them back to storage.
            storageEntities[0].Xml = XmlConvertor.Serialize(((ReceiptBase) startOfflineReceipt).ToInternalModel());
            storageEntities[0].SignedXml = Signaturer.Sign(EncodingHelper.ToW1251(storageEntities[0].Xml));
        }

        /// <summary>
        /// Z reports count as fiscal. For receipt heads, shift open and close and the
        /// offline-session markers do not, and every other type does. The cast assumes every head
        /// that is not a Z report is a ReceiptHead.
        /// </summary>
        private bool IsFiscalReceipt(IRegistrarEntryHead registrarEntryHead)
        {
            if (registrarEntryHead.IsZReport)
            {
                return true;
            }

            var receiptHead = (ReceiptHead) registrarEntryHead;
            return receiptHead.DocumentType != DocumentType.StartCheckbox
                   && receiptHead.DocumentType != DocumentType.StopCheckbox
                   && receiptHead.DocumentType != DocumentType.StartOfflineSession
                   && receiptHead.DocumentType != DocumentType.StopOfflineSession;
        }

        /// <summary>
        /// Walks the list from the start and asks the server for each document's local number,
        /// stopping at the first one missing or with a different fiscal number. For example, with
        /// documents 50, 51 and 52, where the server has 50 and 51 under the same fiscal numbers
        /// and lacks 52, the first two are dropped and marked uploaded, and 52 is sent.
        /// </summary>
        private async Task RestoreCurrentOfflineReceipts(List<ReceiptEntity> storageEntities)
        {
            var alreadyUploadedReceiptFiscalNumbers = new List<string>();
            foreach (var storageEntity in storageEntities)
            {
                var receipt = await GetDocumentByLocalNumber(storageEntity.OrderNumber);
                if (receipt == null || storageEntity.FiscalNumber != receipt.FiscalNumber)
                {
                    break;
                }

                alreadyUploadedReceiptFiscalNumbers.Add(receipt.FiscalNumber);
            }

            if (!alreadyUploadedReceiptFiscalNumbers.Any())
            {
                return;
            }

            // Removal matches by fiscal number, so any later entry sharing one of these numbers is
            // dropped too.
            storageEntities.RemoveAll(r => alreadyUploadedReceiptFiscalNumbers.Contains(r.FiscalNumber));

            _loggerService?.Log("RestoreCurrentOfflineReceipts alreadyUploadedReceiptFiscalNumbers:" +
                                $"{JsonConvert.SerializeObject(alreadyUploadedReceiptFiscalNumbers, Formatting.Indented)}", LogLevel.Debug);

            await SetXmlEntityUploaded(alreadyUploadedReceiptFiscalNumbers);
        }

        /// <summary>
        /// <para>Получает информацию по документу с <paramref name="localNumber"/></para>
        /// </summary>
        private async Task<ReceiptInfo> GetDocumentByLocalNumber(long localNumber)
        {
            // Both the PRRO fiscal number and the local number are cast to ulong for the request.
            return await ProcessCommand<ReceiptInfo>(new GetDocumentInfoByLocalNumberCommand(Signaturer)
            {
                FiscalNumberPrro = (ulong) PrroInfo.FiscalNumber,
                LocalNumber = (ulong) localNumber
            });
        }

        /// <summary>
        /// <para>При получении первым из ответных json содержит OfflineSessionId (заполненный не нулем)
        /// это мы понимаем что старт оффлайн документ кто-то отправил несколько секунд назад например (те он был 
        /// последним документом в нашей бд по внешним признакам) и запоминаем сессию, следом отправляем все остальные
        /// чеки</para>
        /// </summary>
        private async Task SendOfflineReceiptsChunks(List<ReceiptEntity> storageEntities)
        {
            // Packets are sent one after another. "OK" marks the packet's ids uploaded. Any other
            // reply must be an OfflinePacketsResponse, which starts a new session with local
            // counter 1 before the ids are marked.
            var commands = PrepareOfflineReceiptsChunks(storageEntities);

            _loggerService.Log($"SendOfflineReceiptsChunks {commands.Count()}", LogLevel.Debug);
            
            foreach (var chunk in commands)
            {
                string chunkResult;
                try
                {
                    // Server-reported errors are logged and rethrown, which stops the upload.
                    chunkResult = await ProcessCommand<string>(chunk);
                }
                catch (PrroServerException e)
                {
                    _loggerService.Log(e);
                    throw;
                }
                catch (Exception e)
                {
                    _loggerService.Log(e);
                    // On any other error the last document of the whole list decides the outcome.
                    // If it is not a stop marker, the loop ends and the packets left are not sent.
                    // If it is, that marker is deleted from storage and the method returns.
                    var lastReceipt = storageEntities.Last();
                    if (lastReceipt.Type != XmlEntityType.StopOfflineSession)
                    {
                        break;
                    }

                    // IMPORTANT: сервер не валидирует StopOfflineSession() так как считает его невалидным
                    //и возвращает exception, нам нужно проверить delete ли это на клиенте

                    await _prroStorage.DeleteReceipt(lastReceipt.FiscalNumber);
                    return;
                }

                if (chunkResult == "OK")
                {
                    await SetXmlEntityUploaded(chunk.ChunkIds);
                }
                else
                {
                    try
                    {
                        var response = JsonConvert.DeserializeObject<OfflinePacketsResponse>(chunkResult);
                        PrroState.OfflineSessionId = response.OfflineSessionId;
                        PrroState.OfflineSeed = response.OfflineSeed;
                        PrroState.OfflineNextLocalNumber = 1;
                        // The new session state is saved before the ids are marked, and a failure
                        // in either step is wrapped with the packet's ids.
                        await _prroStorage.SaveOrUpdatePrroState(PrroState);
                    }
                    catch (Exception e)
                    {
                        _loggerService.Log(e);
                        throw new Exception(
                            $"SendOfflineReceipts response checking error for XmlEntities with id " +
                            $"[{string.Join(", ", chunk.ChunkIds)}]. See inner exception.", e);
                    }

                    await SetXmlEntityUploaded(chunk.ChunkIds);
                    chunkResult = null;
                }
            }
        }

        /// <summary>
        /// A false result from storage becomes an exception listing every id of the packet, joined
        /// with "," above five ids and with ", " otherwise.
        /// </summary>
        private async Task SetXmlEntityUploaded(List<string> chunkIds)
        {
            if (!await _prroStorage.SetReceiptsUploaded(chunkIds))
            {
                var ids = chunkIds.Count() > 5
                    ? new StringBuilder().Append(string.Join(",", chunkIds)).ToString()
                    : string.Join(", ", chunkIds);
                throw new Exception("SendOfflineReceipts update error. Check XmlEntities with id " +
                                    $"[{ids}]. Some " + "of them may not be updated");
            }
        }

        /// <inheritdoc />
        public Task<TicketResponseExtended> SendReceipt(ReceiptBase receipt, bool isOfflineMode, string comment) =>
            ProcessReceiptCommand(Documents.Enums.CheckDocumentSubType.Income, isOfflineMode, receipt, comment);

        /// <inheritdoc />
        public Task<TicketResponseExtended> SendRefundReceipt(ReceiptBase refundReceipt, string refundNumber,
            bool isOfflineMode, string comment) =>
            ProcessReceiptCommand(Documents.Enums.CheckDocumentSubType.Refund, isOfflineMode, refundReceipt, comment,
                refundNumber);

        /// <inheritdoc />
        public Task<TicketResponseExtended> CancelReceiptByFiscalNumber(string fiscalNumber, bool isOfflineMode) =>
            ProcessCancelReceiptCommand(fiscalNumber, isOfflineMode);

        /// <inheritdoc />
        public async Task<ReceiptBase> GetReceiptByFiscalNumber(string receiptFiscalNumber,
            long? prroFiscalNumber = null)
        {
            // The request is made as a non-Z-report lookup. A missing or empty reply gives null,
            // and otherwise the signed bytes are verified, parsed and given the requested fiscal
            // number.
            var command = new GetReceiptByFiscalNumberCommand(Signaturer, false)
            {
                FindSettings =
                {
                    PrroFiscalNumber = (ulong) (prroFiscalNumber ?? PrroInfo.FiscalNumber),
                    ReceiptFiscalNumber = receiptFiscalNumber
                }
            };
            var (signedCommand, _) = await ProcessCommand<(byte[] Document, bool IsZReport)>(command);

            if (signedCommand is null || signedCommand.Length == 0)
            {
                return null;
            }

            var verifyResult = Signaturer.Verify(signedCommand);
            var receipt = XmlConvertor
                .Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(verifyResult.ToString()).ToViewModel();
            receipt.Head.FiscalNumber = receiptFiscalNumber;
            return receipt;
        }

        /// <summary>Обрабатывает команду вида Receipt</summary>
        /// <param name="type">Тип операции</param>
        /// <param name="isOfflineMode">Взят из пользовательского ввода</param>
        /// <param name="receipt">Пречек</param>
        /// <param name="comment">Комментарий к чеку</param>
        /// <param name="refundNumber">Номер чека возврата. Актуален только для возвратов</param>
        /// <returns>Находу создания чека</returns>
        /// <exception cref="ShiftStateException">Пробует выполнить действия над закрытой сменой</exception>
        async Task<TicketResponseExtended> ProcessReceiptCommand(CheckDocumentSubType type, bool isOfflineMode,
            ReceiptBase receipt, string comment, string refundNumber = null)
        {
            // The same flow as ProcessCashCommand, except that the caller's receipt object is
            // reused: its head is replaced entirely while its other content stays, so the caller's
            // object is changed in place.
            if (PrroState?.CurrentShiftState == ShiftState.Off)
            {
                throw new ShiftStateException(PrroState.CurrentShiftState, PrroInfo.FiscalNumber,
                    $"Shift on prro {PrroInfo.FiscalNumber} {PrroState.CurrentShiftState}");
            }

            TicketResponseExtended ticket;

            // As in cash commands, the identifier survives a failed send and is cleared only on
            // success.
            _lastFiscalDocumentIdentifier ??= Guid.NewGuid();
            var command = new ReceiptCommand(Signaturer);

            command.Receipt = receipt;

            command.Receipt.Head = new ReceiptHead(BusinessUnit, PrroInfo, CashierName)
            {
                DocumentType = DocumentType.Receipt,
                DocumentSubType = type,
                UniqueId = _lastFiscalDocumentIdentifier.Value,
                OrderNumber = PrroState.NextLocalNumber,
                TestMode = IsTestingMode,
                Offline = isOfflineMode,
                RefundNumber = refundNumber,
                Comment = comment
            };

            // The offline parameters are written into the same object that command.Receipt refers
            // to, so they are part of the signed command.
            if (receipt.Head.Offline)
            {
                await SetOfflineParametersForReceipt(receipt);
            }

            if (receipt.Head.Offline)
            {
                ticket = new TicketResponseExtended(receipt);
            }
            else
            {
                ticket = new TicketResponseExtended(await ProcessCommand<TicketResponse>(command));
            }

            if (!receipt.Head.Offline)
            {
                receipt.Head.FiscalNumber = ticket.OrderTaxNumber;
            }

            ticket.ReceiptInitiator = receipt;
            ticket.SignedInitiator = command.GetCommand();
            ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);
            _lastFiscalDocumentIdentifier = null;

            return ticket;
        }

        /// <summary>Обрабатывает команду сторнирования чека</summary>
        /// <param name="fiscalNumber">Фискальный номер сторнируемого чека</param>
        /// <param name="isOfflineMode">Взят из пользовательского ввода</param>
        /// <returns>Находу создания чека</returns>
        /// <exception cref="ShiftStateException">Пробует выполнить действия над закрытой сменой</exception>
        async Task<TicketResponseExtended> ProcessCancelReceiptCommand(string fiscalNumber, bool isOfflineMode)
        {
            // A cancellation is a StornoBody receipt with no body, pointing at the cancelled
            // document through StornoNumber.
            if (PrroState?.CurrentShiftState == ShiftState.Off)
            {
                throw new ShiftStateException(PrroState.CurrentShiftState, PrroInfo.FiscalNumber,
                    $"Shift on prro {PrroInfo.FiscalNumber} {PrroState.CurrentShiftState}");
            }

            TicketResponseExtended ticket;
            _lastFiscalDocumentIdentifier ??= Guid.NewGuid();

            var command = new ReceiptCommand(Signaturer);
            command.Receipt = new ReceiptBase
            {
                Head = new ReceiptHead(BusinessUnit, PrroInfo, CashierName)
                {
                    DocumentType = DocumentType.Receipt,
                    UniqueId = _lastFiscalDocumentIdentifier.Value,
                    DocumentSubType = CheckDocumentSubType.StornoBody,
                    OrderNumber = PrroState.NextLocalNumber,
                    TestMode = IsTestingMode,
                    Offline = isOfflineMode,
                    StornoNumber = fiscalNumber
                }
            };

            if (command.Receipt.Head.Offline)
            {
                await SetOfflineParametersForReceipt(command.Receipt);
            }

            if (command.Receipt.Head.Offline)
            {
                ticket = new TicketResponseExtended(command.Receipt);
            }
            else
            {
                ticket = new TicketResponseExtended(await ProcessCommand<TicketResponse>(command));
            }

            if (!command.Receipt.Head.Offline)
            {
                command.Receipt.Head.FiscalNumber = ticket.OrderTaxNumber;
            }

            ticket.ReceiptInitiator = command.Receipt;
            ticket.SignedInitiator = command.GetCommand();
            ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);
            _lastFiscalDocumentIdentifier = null;

            return ticket;
        }
        
        /// <inheritdoc />
        public Action<ProgressStatusModel> RestoreReceiptStatus { get; set; }

        /// <inheritdoc />
        public async Task<LastShiftTotalsResponse> GetLastShiftTotals()
        {
            // Offline, totals are computed from stored documents of the last shift. Online, the
            // server reports them.
            LastShiftTotalsResponse totalsResponse;
            if (IsOfflineMode)
            {
                totalsResponse = await GetLastShiftTotalsFromStorage();
            }
            else
            {
                totalsResponse = await GetLastShiftTotalsFromServer();
            }

            return totalsResponse;
        }

        /// <inheritdoc />
        public Task<TicketResponseExtended> OpenShift(bool isOfflineMode) =>
            ProcessShiftCommand(DocumentType.StartCheckbox, isOfflineMode);

        /// <inheritdoc />
        public async Task<TicketResponseExtended> CloseShift(bool isOfflineMode) =>
            await ProcessShiftCommand(DocumentType.StopCheckbox, isOfflineMode);

        /// <inheritdoc />
        public async Task<TicketResponseExtended> ZReport(bool isOfflineMode)
        {
            // The shift is checked first, then the totals are read and passed to the overload that
            // builds the report.
            if (PrroState?.CurrentShiftState == ShiftState.Off)
            {
                throw new ShiftStateException(PrroState.CurrentShiftState, PrroInfo.FiscalNumber,
                    $"Shift on prro {PrroInfo.FiscalNumber} already {PrroState.CurrentShiftState}");
            }

            var totals = await GetLastShiftTotals();
            return await ZReport(totals, isOfflineMode);
        }

        /// <inheritdoc />
        public async Task<IRegistrarEntry> XReport(long shiftId)
        {
            // Refreshes the state first so the shift check and the order number are current. The
            // report is built in memory only and is neither signed nor sent, and its FiscalNumber
            // carries the shift id as text.
            await RefreshPrroState();

            if (PrroState?.CurrentShiftState == ShiftState.Off)
            {
                throw new ShiftStateException(PrroState.CurrentShiftState, PrroInfo.FiscalNumber,
                    $"Shift on prro {PrroInfo.FiscalNumber} {PrroState.CurrentShiftState}");
            }

            var totals = await GetLastShiftTotals();
            var report = new ZReportContent
            {
                Head = new ZReportHead(BusinessUnit, PrroInfo, CashierName, null)
                {
                    OrderNumber = PrroState.NextLocalNumber,
                    TestMode = IsTestingMode,
                    Offline = IsOfflineMode,
                    FiscalNumber = shiftId.ToString()
                }
            };

            if (totals != null)
            {
                report.FillZReportWithShiftTotals(totals.Totals);
            }

            return report;
        }

        /// <inheritdoc />
        public async Task<TicketResponseExtended> ZReport(LastShiftTotalsResponse totals, bool isOfflineMode)
        {
            // Assigned before the checks, so a throw or the null return below leaves the Guid for
            // the next document.
            _lastFiscalDocumentIdentifier ??= Guid.NewGuid();

            if (totals.ShiftState == ShiftState.Off)
            {
                throw new InvalidOperationException("Shift already closed");
            }

            // A shift that already has a Z report gets none again; null is returned instead of a
            // ticket.
            if (totals.ZRepPresent)
            {
                return null;
            }

            var command = new ZReportCommand(Signaturer);
            var shiftTotals = totals.Totals;
            var report = new ZReportContent
            {
                Head = new ZReportHead(BusinessUnit, PrroInfo, CashierName, _lastFiscalDocumentIdentifier)
                {
                    OrderNumber = PrroState.NextLocalNumber,
                    UniqueId = _lastFiscalDocumentIdentifier.Value,
                    TestMode = IsTestingMode,
                    Offline = isOfflineMode,

                },
            };

            if (shiftTotals != null)
            {
                report.FillZReportWithShiftTotals(shiftTotals);
            }

            // Offline, the number, fiscal number and previous hash are set below before the report
            // is attached and signed.
            if (report.Head.Offline)
            {
                await SetOfflineParametersForZReport(report);
            }

            command.Report = report;

            TicketResponseExtended ticket;
            if (report.Head.Offline)
            {
                ticket = new TicketResponseExtended(report);
            }
            else
            {
                ticket = new TicketResponseExtended(await ProcessCommand<TicketResponse>(command));
            }

            if (!report.Head.Offline)
            {
                report.Head.FiscalNumber = ticket.OrderTaxNumber;
            }

            ticket.ZReportInitiator = report;
            ticket.SignedInitiator = command.GetCommand();
            ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);
            // Cleared only once the ticket is complete.
            _lastFiscalDocumentIdentifier = null;
            
            return ticket;
        }

        /// <inheritdoc />
        public async Task<List<TicketResponseExtended>> GetTicketsByShift(long shiftId, string openShiftFiscalNumber = null)
        {
            var data = new List<TicketResponseExtended>();
            // Given an open-shift fiscal number, the lookup uses it and sends ShiftId 0, and that
            // 0 is then stored as RestoredShiftId on every ticket.
            var documentCommand = new GetDocumentsByShiftCommand(Signaturer)
            {
                ShiftId = openShiftFiscalNumber == null ? shiftId : 0,
                FiscalNumberPrro = PrroInfo.FiscalNumber,
                OpenShiftFiscalNumber = openShiftFiscalNumber
            };

            var receiptList = await ProcessCommand<DocumentsResponse>(documentCommand);
            
            if(receiptList == null)
            {
                return data;
            }

            // Each listed document is fetched by fiscal number one at a time, verified, parsed as
            // a Z report or a receipt according to the reply's flag, and returned as a restored
            // ticket with its revoked mark.
            foreach (var receiptItem in receiptList.DocumentList)
            {
                var receiptCommand = new GetReceiptByFiscalNumberCommand(Signaturer, receiptItem.DocClass == DocumentClass.Zreport)
                    {
                        FindSettings = { PrroFiscalNumber = (ulong)PrroInfo.FiscalNumber, ReceiptFiscalNumber = receiptItem.NumFiscal },
                    };
                var (receiptSigned, isZReport) = await ProcessCommand<(byte[] Document, bool IsZReport)>(receiptCommand);

                var decoded = Signaturer.Verify(receiptSigned).ToString();
                if (isZReport)
                {
                    var zreport = XmlConvertor.Deserialize<Documents.Internal.Models.ZReport.ZReportContent>(decoded).ToViewModel();
                    zreport.Head.FiscalNumber = receiptItem.NumFiscal;
                    var ticket = new TicketResponseExtended(zreport) { IsRestoredFromServer = true, SignedInitiator = receiptSigned, OrderTaxNumber = receiptItem.NumFiscal,
                        RestoredShiftId = documentCommand.ShiftId, Revoked = receiptItem.Revoked };
                    data.Add(ticket);
                    // The ticket is already in the list, but it is the same object, so the hash
                    // set here is visible there.
                    ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);
                }
                else
                {
                    var receipt = XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(decoded).ToViewModel();
                    receipt.Head.FiscalNumber = receiptItem.NumFiscal;
                    var ticket = new TicketResponseExtended(receipt) { IsRestoredFromServer = true, OrderTaxNumber = receiptItem.NumFiscal, 
                        SignedInitiator = receiptSigned, RestoredShiftId = documentCommand.ShiftId, Revoked = receiptItem.Revoked};
                    data.Add(ticket);
                    ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);
                }
            }

            return data;
        }

        /// <summary>
        /// The flag sent in the request picks the kind of lookup, while the flag in the reply
        /// decides how the verified XML is parsed.
        /// </summary>
        private async Task<IRegistrarEntry> GetDocumentByFiscalNumber(string fiscalNumber, bool isZReport)
        {
            var command = new GetReceiptByFiscalNumberCommand(Signaturer, isZReport)
            {
                FindSettings =
                {
                    PrroFiscalNumber = (ulong) PrroInfo.FiscalNumber,
                    ReceiptFiscalNumber = fiscalNumber
                }
            };
            var (signedDocument, zreport) = await ProcessCommand<(byte[] Document, bool IsZReport)>(command);
            var verifiedDocument = Signaturer.Verify(signedDocument).ToString();

            if (zreport)
            {
                var zreportContent = XmlConvertor.Deserialize<Documents.Internal.Models.ZReport.ZReportContent>(verifiedDocument)
                    .ToViewModel();
                zreportContent.Head.FiscalNumber = fiscalNumber;
                return zreportContent;
            }
            else
            {
                var receipt = XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(verifiedDocument).ToViewModel();
                receipt.Head.FiscalNumber = fiscalNumber;
                return receipt;
            }
        }

        /// <inheritdoc />
        public async Task<List<TicketResponseExtended>> GetAllTickets(DateTime dateStart, DateTime dateEnd)
        {
            // Progress runs in stages: 1 while shifts are listed, 10 before receipts, 10 to 70
            // while shifts are restored, and 70 when saving begins. Any failure reports the Fale
            // status and returns an empty list.
            try
            {
                RestoreReceiptStatusInvoke(RestoreStatusType.RestoreShift, 
                    $"Restore shifts in progress", 1);

                var data = new ConcurrentBag<TicketResponseExtended>();

                var shifts = new List<ShiftInfo>();

                // The period is split by month ends, and each interval is queried in turn.
                var intervals = DateTimeUtils.GetEndOfMonthIntervals(dateStart, dateEnd);

                foreach (var (start, end) in intervals)
                {
                    var command = new GetShiftsInfoByPeriod(Signaturer)
                    {
                        FiscalNumberPrro = (ulong)PrroInfo.FiscalNumber,
                        From = start,
                        To = end
                    };

                    var response = await ProcessCommand<ShiftsByPeriodResponse>(command);

                    if (response?.Shifts != null)
                    {
                        shifts.AddRange(response.Shifts);
                    }
                }

                var tasks = new List<Task>();
                var locker = new object();
                decimal restoredShifts = 0;
                
                RestoreReceiptStatusInvoke(RestoreStatusType.ShiftRestored,
                    $"Preparing to restore receipts by shifts", 10);
                
                // The fetches for all shifts run at the same time.
                foreach (var shift in shifts)
                {
                    // With NotOnFaulted, a failed shift fetch cancels its continuation, so
                    // Task.WhenAll throws and the catch below reports the failure.
                    tasks.Add(GetTicketsByShift(shift.ShiftId, null).ContinueWith(async t =>
                    {
                        var shiftTickets = await t;

                        // The lock keeps the counter, the progress value and the shared status
                        // model consistent across the concurrent continuations.
                        lock (locker)
                        {
                            foreach (var item in shiftTickets)
                            {
                                data.Add(item);
                            }

                            restoredShifts++;
                            // For example, 3 of 4 shifts done gives 3 / 4 × 60 = 45, and
                            // GetCurrentProgress adds 10 to report 55.
                            var progress = (int)(restoredShifts / shifts.Count * 60);

                            RestoreReceiptStatusInvoke(RestoreStatusType.RestoreReceipts,
                                $"Restore receipts in progress",
                                progress);
                        }
                    }, TaskContinuationOptions.NotOnFaulted));
                }

                await Task.WhenAll(tasks);

                RestoreReceiptStatusInvoke(RestoreStatusType.SaveToDatabase,
                    $"Saving recovery data to database");
                
                // ConcurrentBag keeps no order, so the tickets come back in no particular order.
                return data.ToList();
            }
            catch (Exception e)
            {
                RestoreReceiptStatusInvoke(RestoreStatusType.Fale,
                    $"Restore receipt failed", 0, e);

                return new List<TicketResponseExtended>();
            }
        }
        
        /// <inheritdoc />
        public void RestoreReceiptStatusInvoke(RestoreStatusType restoreStatusType, string statusMessages,
            int statusProgress = 0, Exception ex = null)
        {
            // A call repeating both the current type and the progress does nothing, so each
            // continuation does not notify again for the same value.
            if (_progressStatusModel == null)
            {
                _progressStatusModel = new ProgressStatusModel();
            }

            // The caller's value is shifted by the stage offset before it is compared or stored.
            var currProgress = GetCurrentProgress(restoreStatusType, statusProgress);

            if (_progressStatusModel.StatusProgress == currProgress && restoreStatusType == _progressStatusModel.StatusType)
            {
                return;
            }
                
            _progressStatusModel.StatusType = restoreStatusType;
            _progressStatusModel.StatusMessage = statusMessages;
            _progressStatusModel.StatusProgress = currProgress;
            _progressStatusModel.PrroFiscalNumber = PrroInfo != null ? PrroInfo.FiscalNumber : 0;

            if(ex != null)
            {
                // An error is keyed by the PRRO fiscal number.
                _progressStatusModel.Errors?.Add(PrroInfo.FiscalNumber.ToString(), $"{ex?.Message}");
            }

            RestoreReceiptStatus?.Invoke(_progressStatusModel);
        }

        /// <summary>
        /// RestoreReceipts values are offset by 10 and SaveToDatabase values by 70, so
        /// SaveToDatabase called with the default 0 reports 70.
        /// </summary>
        private int GetCurrentProgress(RestoreStatusType restoreStatusType, int statusProgress)
        {
            return restoreStatusType switch
            {
                RestoreStatusType.RestoreReceipts => (statusProgress + 10),
                RestoreStatusType.SaveToDatabase => (statusProgress + 70),
                _ => statusProgress
            };
        }

        /// <summary>
        /// Opening an open shift or closing a closed one is rejected. Each call draws its own Guid,
        /// and this method does not change PrroState.CurrentShiftState.
        /// </summary>
        private async Task<TicketResponseExtended> ProcessShiftCommand(DocumentType type, bool isOfflineMode)
        {
            if ((type == DocumentType.StartCheckbox && PrroState.CurrentShiftState == ShiftState.On) ||
                (type == DocumentType.StopCheckbox && PrroState.CurrentShiftState == ShiftState.Off))
            {
                throw new ShiftStateException(PrroState.CurrentShiftState, PrroInfo.FiscalNumber,
                    $"Shift on prro {PrroInfo.FiscalNumber} already {PrroState.CurrentShiftState}");
            }

            var report = new ReceiptBase
            {
                Head = new ReceiptHead(BusinessUnit, PrroInfo, CashierName)
                {
                    DocumentType = type,
                    UniqueId = Guid.NewGuid(),
                    OrderNumber = PrroState.NextLocalNumber,
                    TestMode = IsTestingMode,
                    Offline = isOfflineMode
                }
            };

            // As with receipts, offline parameters are applied before the command is built, so
            // they are part of the signed document.
            if (report.Head.Offline)
            {
                await SetOfflineParametersForReceipt(report);
            }

            var command = new ReceiptCommand(Signaturer)
            {
                Receipt = report
            };

            TicketResponseExtended ticket;
            if (report.Head.Offline)
            {
                ticket = new TicketResponseExtended(report);
            }
            else
            {
                ticket = new TicketResponseExtended(await ProcessCommand<TicketResponse>(command));
            }

            if (!report.Head.Offline)
            {
                report.Head.FiscalNumber = ticket.OrderTaxNumber;
            }

            ticket.ReceiptInitiator = report;
            ticket.SignedInitiator = command.GetCommand();
            ticket.DocumentHash = HashUtils.GenerateHash(ticket.SignedInitiator);

            return ticket;
        }

        /// <summary>
        /// With OfflineNextLocalNumber at 1 or 2 no previous hash is used. Otherwise, including
        /// when it is null, the last stored offline hash of the session is fetched, which needs a
        /// session id.
        /// </summary>
        private async Task SetOfflineParametersForZReport(ZReportContent report)
        {
            var lastOfflineHash = PrroState.OfflineNextLocalNumber < 3
                ? null
                : await _prroStorage.GetLastOfflineDocumentHash(PrroState.OfflineSessionId.Value);

            var internalReport = report.ToInternalModel();
            // The control number is taken from the internal head's date and time as text, the
            // current NextLocalNumber and the previous hash.
            var controlNumber = CalculateControlNumber(internalReport.Head.Date.ToString(),
                internalReport.Head.Time.ToString(), null, PrroState.NextLocalNumber, lastOfflineHash);

            report.Head.OrderNumber = PrroState.NextLocalNumber;
            // The offline fiscal number has the form session.local.control, so session 12, local 5
            // and control 345 give "12.5.345". Both counters then advance and are saved at once,
            // so these numbers stay used even if the report is never stored.
            report.Head.FiscalNumber = $"{PrroState.OfflineSessionId}.{PrroState.OfflineNextLocalNumber}.{controlNumber}";
            report.Head.PreviousDocumentOfflineHash = lastOfflineHash;
            PrroState.NextLocalNumber++;
            PrroState.OfflineNextLocalNumber = PrroState.OfflineNextLocalNumber + 1;
            await _prroStorage.SaveOrUpdatePrroState(PrroState);
        }

        /// <summary>
        /// Needs a stored last shift and a StartCheckbox document in it, since both are read
        /// without null checks.
        /// </summary>
        private async Task<LastShiftTotalsResponse> GetLastShiftTotalsFromStorage()
        {
            var lastShift = await _prroStorage.GetLastShiftForPrro(PrroInfo.FiscalNumber);
            var receiptsByShift = (await _prroStorage.GetReceiptsByShift(lastShift.Id))?.ToList()
                                         ?? new List<ReceiptEntity>();

            var isZReportPresent = false;
            ShiftTotalsDetails sales = null;
            ShiftTotalsDetails ret = null;
            decimal serviceInput = decimal.Zero;
            decimal serviceOutput = decimal.Zero;

            // Sales and returns stay null when the shift has none, while service input and output
            // start at zero and are added to by each matching document.
            foreach (var item in receiptsByShift)
            {
                if (item.Type == XmlEntityType.ZReport)
                {
                    isZReportPresent = true;
                }

                if (item.Type == XmlEntityType.Receipt)
                {
                    ZReportUtils.FillReceipt(ref sales, item);
                }

                if (item.Type == XmlEntityType.Refund)
                {
                    ZReportUtils.FillReceipt(ref ret, item);
                }

                if (item.Type == XmlEntityType.ServiceInput)
                {
                    ZReportUtils.FillCashReceipt(ref serviceInput, item);
                }

                if (item.Type == XmlEntityType.ServiceOutput)
                {
                    ZReportUtils.FillCashReceipt(ref serviceOutput, item);
                }
            }

            var openedReceipt = receiptsByShift.FirstOrDefault(s => s.Type == XmlEntityType.StartCheckbox);
            var closedReceipt = receiptsByShift.FirstOrDefault(s => s.Type == XmlEntityType.StopCheckbox);

            // The closing key is loaded separately only when its serial differs from the opening
            // key's.
            var openedPrivateKey = await _prroStorage.GetPrivateKey(openedReceipt.PrivateKeySerialNumber);

            PrivateKeyEntity closedPrivateKey = null;

            if (closedReceipt != null)
            {
                if (closedReceipt.PrivateKeySerialNumber == openedReceipt.PrivateKeySerialNumber)
                {
                    closedPrivateKey = openedPrivateKey;
                }
                else
                {
                    closedPrivateKey = await _prroStorage.GetPrivateKey(closedReceipt.PrivateKeySerialNumber);
                }
            }

            // The shift counts as open while it has no ClosedAt. Cash issuance and currency
            // conversion are always null here, and the Z report number is empty when none is
            // stored.
            return new LastShiftTotalsResponse
            {
                ShiftState = lastShift.ClosedAt == null ? ShiftState.On : ShiftState.Off,
                ZRepPresent = isZReportPresent,
                Testing = IsTestingMode,
                Opened = openedReceipt.CreatedAt,
                OpenName = openedPrivateKey?.FullName,
                OpenSubjectKeyId = openedPrivateKey?.SubjectKeyId,
                Closed = receiptsByShift.FirstOrDefault(s => s.Type == XmlEntityType.StopCheckbox)?.CreatedAt,
                CloseName = closedPrivateKey?.FullName,
                CloseSubjectKeyId = closedPrivateKey?.SubjectKeyId,
                ZRepFiscalNum = receiptsByShift.FirstOrDefault(s => s.Type == XmlEntityType.ZReport)
                                    ?.FiscalNumber ?? string.Empty,
                Totals = new ShiftTotals
                {
                    Sales = sales,
                    Return = ret,
                    CashIssuance = null,
                    CurrencyConversion = null,
                    ServiceInput = serviceInput,
                    ServiceOutput = serviceOutput
                }
            };
        }

        /// <summary>
        /// Online totals come straight from the server for the current PRRO fiscal number.
        /// </summary>
        private async Task<LastShiftTotalsResponse> GetLastShiftTotalsFromServer()
        {
            var command = new GetLastShiftTotalsCommand(Signaturer)
            {
                FiscalNumberPrro = (ulong) PrroInfo.FiscalNumber
            };

            return await ProcessCommand<LastShiftTotalsResponse>(command);
        }
    }
}
