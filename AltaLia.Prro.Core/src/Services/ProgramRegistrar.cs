/*
 * Runs a software cash register on top of a command service and a local store. Initialize ties it
 * to a company, business unit and registrar, loads the current shift, and reconciles local
 * documents with the server. Login attaches a signing library; every fiscal operation then goes
 * through RepeatedAction. RepeatedAction picks online or offline mode, sends the document through
 * _commandService, saves the returned ticket with _storageService, and refreshes the shared
 * PrroState. Offline sessions are opened and closed with start and stop receipts, following
 * OfflineModeWatcher events. Further methods restore documents from the server and sum stored Z
 * reports into a periodic report.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AltaLia.EuSignCpWrapper;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Core.Command;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Exceptions;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Models.Internal;
using AltaLia.Prro.Core.Models.PeriodicReport;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Exceptions;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Documents.Models.ServerResponse.PrroState;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.Ticket;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.Exceptions;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.Shift;
using ShiftState = AltaLia.Prro.Dto.Enums.ShiftState;

namespace AltaLia.Prro.Core.Services
{
    internal partial class ProgramRegistrar : IProgramRegistrar, IDisposable
    {
        /// <summary>
        /// Maximum number of attempts RepeatedAction makes. Each caught, retryable failure counts
        /// as one attempt; after the third, the last exception is rethrown.
        /// </summary>
        private const int RepeatCount = 3;

        private readonly ICommandService _commandService;
        private readonly ILoggerService _loggerService;
        private readonly PrroConfiguration _prroConfiguration;
        private readonly StorageService _storageService;

        /// <summary>
        /// Becomes true only as the last step of Initialize, so a failed Initialize leaves it
        /// false. RepeatedAction refuses to run while it is false. Lookup methods instead take the
        /// company id from their argument.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// SetTaxDefinition checks each definition letter against this string with a per-character
        /// Contains and rejects any letter not found in it.
        /// </summary>
        private const string CorrectTaxLetters = "АБВГДЕЄЖЗИІКЛМНОПРСТУФХЦЧШЩЮЯ";
        /// <summary>
        /// Set by SetEuSignCpSignaturer only when a key loads with filled owner info, and cleared
        /// by Logout. Dispose uses it to decide whether to log out.
        /// </summary>
        private bool _loggedIn;
        /// <summary>
        /// Set by RepeatedAction after an HttpRequestException, so the next attempt's
        /// GetCurrentWorkMode treats the operation as offline. GetCurrentWorkMode clears it once an
        /// offline session is entered.
        /// </summary>
        private bool _manualCreateReceiptInOfflineMode;
        /// <summary>
        /// Keyed by tax letter and rebuilt from scratch by every SetTaxDefinition call. A duplicate
        /// letter makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<char, TaxDefinition> _taxDefinitions;

        public ProgramRegistrar(
            ICommandService commandService,
            PrroConfiguration prroConfiguration,
            StorageService storageService,
            IPrroHttpClient httpClient,
            ILoggerService loggerService)
        {
            _commandService = commandService;
            _prroConfiguration = prroConfiguration;
            _storageService = storageService;
            _loggerService = loggerService;

            // OfflineModeWatcher is used through its type, so its state is shared. Each
            // constructed registrar calls Init again with its own HTTP client.
            OfflineModeWatcher.Init(httpClient);
        }

        public Action<ProgressStatusModel> RestoreReceiptStatus { get; set; }

        public BusinessUnitEntity CurrentBusinessUnit => _commandService?.BusinessUnit;
        public PrroInfoEntity CurrentRegistrarInfo => _commandService?.PrroInfo;
        /// <summary>
        /// Unlike the neighbouring properties, this one has no null-conditional, so it needs
        /// _commandService to be set.
        /// </summary>
        public WorkMode CurrentWorkMode => _commandService.GetWorkMode();
        public string CashierName => _commandService?.CashierName;
        public string PrivateKeySerialNumber => _commandService.Signaturer.PrivateKeyInfo.Owner.Serial;
        public string UserId { get; private set; }
        public bool IsTestingMode => _commandService.IsTestingMode;
        public ShiftEntity CurrentShift { get; private set; }
        /// <summary>
        /// Filled only by UpdateCurrentShiftTaxGroups, and only while working offline in an open
        /// shift. Otherwise that method empties it.
        /// </summary>
        public List<ReceiptTaxItem> CurrentShiftTaxGroups { get; private set; } = new();

        public async Task Initialize(ProgramRegistrarInitParameters parameters)
        {
            // Storage and command service both receive the company id before any lookup below runs
            // against them.
            SetCompanyId(parameters.CompanyId);
            UserId = parameters.UserId;

            // Watching starts before the state refresh and the IsOfflineMode checks below, which
            // read the watcher's state.
            OfflineModeWatcher.StartWatch();

            SetBusinessUnit(parameters.BusinessUnit);
            SetProgramRegistrarInformation(parameters.Information);
            // Runs after the business unit and registrar info are assigned on the command service
            // just above.
            await _commandService.RefreshPrroState();

            SetTaxDefinition(parameters.TaxDefinitions);

            // Dispose removes this subscription. The handler re-reads tax groups and sends offline
            // receipts when connectivity returns.
            OfflineModeWatcher.OfflineStateChanged += OfflineStateChanged;

            // The locally stored shift for this registrar's fiscal number. It may be null, for
            // example on a fresh store.
            CurrentShift = await _storageService.GetCurrentShift(_commandService.PrroInfo.FiscalNumber);
            if (OfflineModeWatcher.IsOfflineMode is false)
            {
                // Reconciles local documents with the server only when online. Before
                // initialization is finished, RefreshDocumentsState logs its errors instead of
                // throwing.
                await RefreshDocumentsState();
            }

            if (OfflineModeWatcher.IsOfflineMode && CurrentShift is null)
            {
                // Offline with no local shift leaves nothing to continue from, so Initialize stops
                // here and _isInitialized stays false.
                throw new Exception($"Prro {parameters.Information.FiscalNumber} is blocked");
            }

            await UpdateCurrentShiftTaxGroups();
            _isInitialized = true;
        }

        private void SetCompanyId(string id)
        {
            _storageService.SetCompanyId(id);
            _commandService.SetCompanyId(id);
        }

        private async Task RestoreAllDocumentsByShift(long shiftId)
        {
            // Downloads every ticket of the given server shift and saves each one locally, stamped
            // with the ticket's own order time.
            var tickets = await _commandService.GetTicketsByShift(shiftId);

            foreach (var ticket in tickets)
            {
                var receiptParameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift,
                    CustomCreatedAt = ticket.OrderDateTime
                };


                await _storageService.SaveReceipt(receiptParameters);
                // After SaveReceipt, the Shift held in the parameters is read back. When the
                // ticket opens a shift, that shift becomes current, and the remaining tickets are
                // saved under it.
                if (ticket.ReceiptInitiator != null && ((ReceiptHead)ticket.ReceiptInitiator.Head).DocumentType ==
                    DocumentType.OpenShift)
                {
                    CurrentShift = receiptParameters.Shift;
                }
            }
        }

        public bool SetTestingMode(bool enabled)
        {
            // Refuses the switch only when initialized with an open server shift whose testing
            // flag differs from the request. With no local shift, CurrentShift?.IsTestingMode is
            // null, and null != enabled is true, so the switch is also refused.
            if (_isInitialized &&
                _commandService.PrroState.CurrentShiftState == ShiftState.Opened &&
                CurrentShift?.IsTestingMode != enabled)
            {
                return false;
            }

            _commandService.IsTestingMode = enabled;
            return true;
        }

        public async Task SetManualOfflineMode(bool enabled)
        {
            // Before Initialize there is no state to change, so the call is silently ignored.
            if (!_isInitialized)
            {
                return;
            }

            // Going from online to manual offline first reconciles local documents with the server
            // while it is still reachable.
            if (_commandService.IsOfflineMode == false && enabled)
            {
                await RefreshDocumentsState();
            }

            // The flag is written and persisted only when it actually changes, which avoids a
            // storage write on repeated calls.
            if (_commandService.PrroInfo.IsManualOfflineMode != enabled)
            {
                _commandService.PrroInfo.IsManualOfflineMode = enabled;
                await _storageService.SaveOrUpdatePrroInfo(_commandService.PrroInfo);
            }

            // The state is refreshed before tax groups are recomputed, because
            // UpdateCurrentShiftTaxGroups reads IsOfflineMode.
            await _commandService.RefreshPrroState();
            await UpdateCurrentShiftTaxGroups();

            if (_commandService.IsOfflineMode == false)
            {
                // Once back online, pending offline documents are reconciled through
                // ApplyOfflineReceipts.
                await ApplyOfflineReceipts();
            }

            _loggerService.Log($"Set manual offline {enabled}", LogLevel.Information);
        }

        public PrroStateEntity GetCurrentState()
        {
            // Runs ValidateOfflineLimits to completion synchronously before returning the state.
            // Its boolean result is not used here.
            _commandService.ValidateOfflineLimits().GetAwaiter().GetResult();
            return _commandService.PrroState;
        }

        /// <summary>
        /// The four Login overloads differ only in how the private key is read. Each one creates a
        /// fresh signing library. The CA entry is chosen by index; it is null when casIndex is null
        /// or no entry matches. PrivateKeyValidationException reaches the caller; any other
        /// exception is logged and returns false.
        /// </summary>
        public bool Login(string typeName, string deviceName, string password, int? casIndex)
        {
            var signaturer = GetEuSignCpSignaturer();
            var customCaSettings =
                casIndex == null
                    ? null
                    : CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value);
            try
            {
                signaturer.ReadPrivateKey(
                    typeName,
                    deviceName,
                    password,
                    customCaSettings);
                return SetEuSignCpSignaturer(signaturer);
            }
            catch (PrivateKeyValidationException)
            {
                // Key validation failures are passed on unchanged, so the caller can tell a
                // rejected key apart from the generic false result.
                throw;
            }
            catch (Exception e)
            {
                _loggerService.Log(e);
                // Any other failure while reading the key leaves the previous signaturer in place
                // and reports false.
                return false;
            }
        }

        public bool Login(int typeIndex, int deviceIndex, string deviceName, string password, int? casIndex)
        {
            // Same flow as the other overloads; here the key medium is chosen by type and device
            // indexes.
            var signaturer = GetEuSignCpSignaturer();
            var customCaSettings =
                casIndex == null
                    ? null
                    : CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value);
            try
            {
                signaturer.ReadPrivateKey(
                    typeIndex,
                    deviceIndex,
                    deviceName,
                    password,
                    customCaSettings);
                return SetEuSignCpSignaturer(signaturer);
            }
            catch (PrivateKeyValidationException)
            {
                throw;
            }
            catch (Exception e)
            {
                _loggerService.Log(e);
                return false;
            }
        }

        public bool Login(byte[] privateKey, string password, int? casIndex)
        {
            // Same flow as the other overloads; here the key is read from a byte array in memory.
            var signaturer = GetEuSignCpSignaturer();
            var customCaSettings =
                casIndex == null
                    ? null
                    : CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value);
            try
            {
                signaturer.ReadPrivateKey(privateKey, password, customCaSettings);
                return SetEuSignCpSignaturer(signaturer);
            }
            catch (PrivateKeyValidationException)
            {
                throw;
            }
            catch (Exception e)
            {
                _loggerService.Log(e);
                return false;
            }
        }

        public bool Login(
            string privateKeyPath,
            string password,
            int? casIndex)
        {
            // Same flow as the other overloads; here the key is read from a file path.
            var signaturer = GetEuSignCpSignaturer();
            var customCaSettings =
                casIndex == null
                    ? null
                    : CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value);
            try
            {
                signaturer.ReadPrivateKey(
                    privateKeyPath,
                    password,
                    customCaSettings);
                return SetEuSignCpSignaturer(signaturer);
            }
            catch (PrivateKeyValidationException)
            {
                throw;
            }
            catch (Exception e)
            {
                _loggerService.Log(e);
                return false;
            }
        }

        public void Logout()
        {
            // Only a signing library has a key to unload. In every case the signaturer is then
            // cleared, so PrivateKeySerialNumber can no longer be read.
            if (_commandService.Signaturer is IEuSignCpLibrary euSignCpLibrary)
            {
                euSignCpLibrary.UnloadPrivateKey();
            }

            _commandService.Signaturer = null;
            _loggedIn = false;

            // Stops the shared watcher; Initialize starts it again.
            OfflineModeWatcher.StopWatch();
        }

        public Task<List<BusinessUnitEntity>> GetBusinessUnits(string companyId = null)
        {
            return _commandService.GetAvailableBusinessUnits(companyId);
        }

        public Task<AvailableBusinessUnitsResponse> GetBusinessUnitsFromServer()
        {
            return _commandService.GetBusinessUnitsFromServer();
        }

        public Task<BusinessUnitEntity> GetBusinessUnitsByFiscalNumber(long fiscalNumber, string serialNumber,
            string companyId = null)
        {
            // Before Initialize, the given company id, which may be null, is applied to both
            // services so the lookup runs under it.
            if (!_isInitialized)
            {
                SetCompanyId(companyId);
            }

            return _commandService.GetBusinessUnitByFiscalNumber(fiscalNumber, serialNumber);
        }

        public void SetBusinessUnit(BusinessUnitEntity businessUnit)
        {
            _commandService.BusinessUnit = businessUnit;
        }

        public void SetProgramRegistrarInformation(PrroInfoEntity prroInfo)
        {
            _commandService.PrroInfo = prroInfo;
        }

        public async Task<long> OpenShift()
        {
            // Returns the id of the shift that InternalOpenShift stores as current.
            return await RepeatedAction(InternalOpenShift);
        }

        public Task<IRegistrarEntry> XReport()
        {
            // Not wrapped in RepeatedAction, so there is no retry and no mode check, and it needs
            // CurrentShift to be set.
            return _commandService.XReport(CurrentShift.ShiftId);
        }

        public async Task<long> CloseShift()
        {
            // The Z report runs in its own retry loop first. If all of its attempts fail, the
            // exception propagates and closing is never attempted.
            await RepeatedAction(InternalZReport);
            return await RepeatedAction(InternalCloseShift);
        }

        public void SetTaxDefinition(List<TaxDefinition> taxDefinitions)
        {
            // The previous definitions are always discarded, and a null list leaves an empty
            // dictionary. An invalid letter throws part-way through, keeping only the definitions
            // added before it.
            _taxDefinitions = new Dictionary<char, TaxDefinition>();
            if (taxDefinitions == null)
            {
                return;
            }

            foreach (var definition in taxDefinitions)
            {
                if (CorrectTaxLetters.Contains(definition.Letter) == false)
                {
                    throw new ArgumentException($"Letter \"{definition}\" is not valid. Correct letters are {CorrectTaxLetters}");
                }

                _taxDefinitions.Add(definition.Letter, definition);
            }
        }

        public Task<string> CreateReceipt(CreateReceiptModel receipt)
        {
            // The receipt is built and taxed once, outside the retry loop, so every attempt sends
            // the same object.
            var receiptBase = PrepareReceiptBase(receipt);
            return RepeatedAction(() => InternalCreateReceipt(receiptBase, receipt.Comment));
        }

        public Task<string> RefundReceipt(RefundReceiptModel receipt)
        {
            var receiptBase = PrepareReceiptBase(receipt);
            // The model's FiscalNumber is passed as the number of the receipt being refunded.
            return RepeatedAction(() => InternalRefundReceipt(receiptBase, receipt.FiscalNumber, receipt.Comment));
        }

        public Task<string> CancelReceiptByFiscalNumber(string fiscalNumber)
        {
            return RepeatedAction(() => InternalCancelReceiptByFiscalNumber(fiscalNumber));
        }

        public Task<string> CashIn(decimal sum, string comment = null)
        {
            return RepeatedAction(() => InternalCashOperation(sum, true, comment));
        }

        public Task<string> CashOut(decimal sum, string comment = null)
        {
            return RepeatedAction(() => InternalCashOperation(sum, false, comment));
        }

        public Task<string> CashWithdrawal(CreateReceiptModel receipt)
        {
            // Built inline rather than through PrepareReceiptBase. It sets no part-pay or
            // prepayment fields and skips the offline ValidateTaxes step.
            var receiptBase = new ReceiptBase
            {
                Body = receipt.Products.ToReceiptBody(),
                Pay = receipt.PaymentInfos.ToReceiptPay(),
                Total = new ReceiptTotal
                {
                    TotalSum = receipt.TotalAmount,
                    DiscountSum = receipt.TotalDiscount,
                    RoundSum = receipt.RoundAmount,
                    NoRoundSum = receipt.NoRoundAmount,
                    Commission = receipt.TotalCommission,
                    DiscountType = DiscountType.Amount
                }
            };
            receiptBase.CalculateTaxes(_taxDefinitions);
            return RepeatedAction(() => InternalCashWithdrawal(receiptBase, receipt.Comment));
        }

        public Task<decimal> GetCashCurrentValue()
        {
            // The cash balance is computed by storage for CurrentShift.
            return _storageService.GetCashCurrentValue(CurrentShift);
        }

        public async Task<ReceiptBase> GetReceiptByFiscalNumber(
            long prroFiscalNumber,
            string fiscalNumber,
            string companyId = null)
        {
            if (!_isInitialized)
            {
                SetCompanyId(companyId);
            }

            var entity = await _storageService.GetReceiptByFiscalNumber(prroFiscalNumber, fiscalNumber);
            // Returns null when storage has no receipt with that fiscal number.
            return Deserialize(entity);
        }

        public async Task<FilterReceiptsResultModel> GetReceiptsByFilter(FilterReceiptsModel filter)
        {
            var (totalCount, receipts) = await _storageService.GetReceiptsByFilter(filter);
            // When nothing is found, a new empty result is returned, so TotalCount keeps its
            // default rather than the storage count.
            if (receipts is null || receipts.Count == 0)
            {
                return new FilterReceiptsResultModel();
            }

            var entries = receipts.Select(s => s.ToRegistrarEntry()).ToList();

            return new FilterReceiptsResultModel
            {
                RegistrarEntries = entries,
                TotalCount = totalCount
            };
        }

        public Task ManualSendStopOfflineSession(long orderNumber, long localNumber)
        {
            return _commandService.ManualSendStopOfflineSession(orderNumber, localNumber);
        }

        public Task RestoreAllReceiptsFromServer(bool restoreAllShifts = true)
        {
            // Covers a fixed start date through now. When restoreAllShifts is false,
            // RestoreShiftFromServer ignores both dates and restores only the current shift.
            return RestoreShiftFromServer(restoreAllShifts, new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Local), DateTime.Now);
        }

        public Task RestoreAllReceiptsByCurrentMonthFromServer()
        {
            var dateTimeNow = DateTime.Now;
            // Midnight of the first day of the current month, used as the start of the range up to
            // now.
            var firstDayOfMonth = new DateTime(dateTimeNow.Year, dateTimeNow.Month, 1);
            return RestoreShiftFromServer(true, firstDayOfMonth, dateTimeNow);
        }

        private IEuSignCpLibrary GetEuSignCpSignaturer()
        {
            // A new library instance is created on each login attempt. It is put into offline mode
            // before any key is read.
            var euSignCpLibrary = EuSignCpLibraryFactory.Create(_prroConfiguration.AndroidSpecificLoadLibrary);
            euSignCpLibrary.SetOffline(true);
            return euSignCpLibrary;
        }

        private bool SetEuSignCpSignaturer(IEuSignCpLibrary library)
        {
            var ownerInfo = library.PrivateKeyInfo.Owner;
            // The login counts as successful only when the loaded key's owner info is filled. Only
            // then is the library attached to the command service.
            var loginSuccessful = ownerInfo.Filled;
            if (loginSuccessful)
            {
                _commandService.Signaturer = library;
                _loggedIn = true;
            }

            return loginSuccessful;
        }

        private async Task ApplyOfflineReceipts()
        {
            // Nothing to apply when the state is known and has no offline session.
            if (_commandService.PrroState != null && _commandService.PrroState.OfflineSessionId is null)
            {
                return;
            }

            // Looks up the locally stored start and end receipts of the current offline session.
            var start = await _storageService.GetStartOfflineReceipt(
                _commandService.PrroState.OfflineSessionId.Value);

            var end = await _storageService.GetEndOfflineReceipt(
                _commandService.PrroState.OfflineSessionId.Value);

            if (_commandService.IsOfflineMode)
            {
                // Still offline, so pending receipts cannot be sent yet.
                return;
            }

            // Offline receipts are sent in three cases: a start receipt with no end, an end
            // receipt, or neither while the shift is open. Only when neither exists and no shift
            // is open is the offline flag simply cleared.
            if ((start != null && end == null)
                || (start == null && end == null && _commandService.PrroState.CurrentShiftState == ShiftState.Opened))
            {
                await GoToOnlineWithoutReceiptCreating();
            }
            else if (end != null)
            {
                await GoToOnlineWithoutReceiptCreating();
            }
            else
            {
                _commandService.IsOfflineMode = false;
            }
        }

        private ReceiptBase Deserialize(ReceiptEntity entity)
        {
            // The stored XML is parsed into the internal receipt model, then converted to the
            // public ReceiptBase. A null entity gives null.
            return entity != null
                       ? XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(entity.Xml)
                                     .ToViewModel()
                       : null;
        }

        /// <summary>
        /// Decides whether the current operation goes offline and prepares the session for it.
        /// Online closes any open offline session first. Offline opens or resumes one, but only if
        /// the state allows it and the limits validate. The return value is the offline flag
        /// computed before that decision.
        /// </summary>
        private async Task<bool> GetCurrentWorkMode()
        {
            var currentWorkModeIsOffline = _commandService.IsOfflineMode || _manualCreateReceiptInOfflineMode;

            if (currentWorkModeIsOffline == false)
            {
                await GoToOnline();
            }
            else if (await IsOfflineSupported())
            {
                await GoToOffline();
                // Cleared once the offline session is in place, so later operations return to the
                // normal online check.
                _manualCreateReceiptInOfflineMode = false;
            }
            else
            {
                if (_manualCreateReceiptInOfflineMode)
                {
                    // A fallback triggered by a network failure gets a more specific message,
                    // because the receipt may have reached the server before the connection
                    // dropped.
                    throw new OfflineNotSupportedException("Working in offline mode is disabled for this program registrar. But the connection was closed while sending receipt to the tax office. Restore receipt first.");
                }

                throw new OfflineNotSupportedException();
            }

            return currentWorkModeIsOffline;
        }

        /// <summary>
        /// All single-document operations share this pattern: choose the mode, send through the
        /// command service, save the returned ticket, refresh state, and return the ticket's tax
        /// number. A failure while sending happens before the try block and goes straight to
        /// RepeatedAction.
        /// </summary>
        private async Task<string> InternalCashOperation(decimal sum, bool isCashIn, string comment)
        {
            var isOffline = await GetCurrentWorkMode();
            var ticket = isCashIn
                ? await _commandService.CashIn(sum, isOffline, comment)
                : await _commandService.CashOut(sum, isOffline, comment);

            // The try covers only the local save and the state refresh, meaning the document was
            // already produced by the time any of this fails.
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                return ticket.OrderTaxNumber;
            }
            catch (Exception e)
            {
                // An offline ticket is rethrown as is. An online ticket is already registered on
                // the server, so the failure is wrapped in DatabaseException, asking for documents
                // to be recovered from the tax service.
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<string> InternalCreateReceipt(ReceiptBase receipt, string comment)
        {
            // Same send, save and refresh flow as InternalCashOperation, for a sale receipt.
            var isOffline = await GetCurrentWorkMode();

            var ticket = await _commandService.SendReceipt(receipt, isOffline, comment);
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                return ticket.OrderTaxNumber;
            }
            catch (Exception e)
            {
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<string> InternalCashWithdrawal(ReceiptBase receipt, string comment)
        {
            var isOffline = await GetCurrentWorkMode();
            // Same flow as InternalCashOperation, using the command service's cash withdrawal
            // call.
            var ticket = await _commandService.CashWithdrawal(receipt, isOffline, comment);
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                return ticket.OrderTaxNumber;
            }
            catch (Exception e)
            {
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<string> InternalRefundReceipt(ReceiptBase receipt, string refundNumber, string comment)
        {
            var isOffline = await GetCurrentWorkMode();
            // Same flow as InternalCashOperation, for a refund linked to refundNumber.
            var ticket = await _commandService.SendRefundReceipt(receipt, refundNumber, isOffline, comment);
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                return ticket.OrderTaxNumber;
            }
            catch (Exception e)
            {
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<string> InternalCancelReceiptByFiscalNumber(string fiscalNumber)
        {
            var isOffline = await GetCurrentWorkMode();
            // Same flow as InternalCashOperation; the cancellation targets the given fiscal
            // number.
            var ticket = await _commandService.CancelReceiptByFiscalNumber(fiscalNumber, isOffline);
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                return ticket.OrderTaxNumber;
            }
            catch (Exception e)
            {
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<bool> InternalZReport()
        {
            var isOffline = await GetCurrentWorkMode();
            var zReportTicket = await _commandService.ZReport(isOffline);
            try
            {
                // A null Z report ticket means nothing is saved, and the method still reports
                // true.
                if (zReportTicket != null)
                {
                    var parameters = new SaveReceiptParameters
                    {
                        Ticket = zReportTicket,
                        PrroState = _commandService.PrroState,
                        PrroInfo = _commandService.PrroInfo,
                        BusinessUnit = _commandService.BusinessUnit,
                        Signaturer = _commandService.Signaturer,
                        Shift = CurrentShift
                    };
                    await _storageService.SaveReceipt(parameters);
                    await _commandService.RefreshPrroState();
                }
            }
            catch (Exception e)
            {
                // Z report tickets carry their header on ZReportInitiator instead of
                // ReceiptInitiator.
                if (zReportTicket.ZReportInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }

            return true;
        }

        private async Task<long> InternalCloseShift()
        {
            var isOffline = await GetCurrentWorkMode();
            var ticket = await _commandService.CloseShift(isOffline);
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                // SaveReceipt may set the Shift held in the parameters. That shift becomes current
                // and its ShiftId is returned.
                CurrentShift = parameters.Shift;

                // UpdateCurrentShiftTaxGroups empties the list when the shift has ClosedAt set or
                // the registrar is online.
                await UpdateCurrentShiftTaxGroups();

                return CurrentShift.ShiftId;
            }
            catch (Exception e)
            {
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<long> InternalOpenShift()
        {
            var isOffline = await GetCurrentWorkMode();
            var ticket = await _commandService.OpenShift(isOffline);
            try
            {
                var parameters = new SaveReceiptParameters
                {
                    Ticket = ticket,
                    PrroState = _commandService.PrroState,
                    PrroInfo = _commandService.PrroInfo,
                    BusinessUnit = _commandService.BusinessUnit,
                    Signaturer = _commandService.Signaturer,
                    Shift = CurrentShift
                };
                await _storageService.SaveReceipt(parameters);
                await _commandService.RefreshPrroState();
                // Before the first shift CurrentShift may be null. The shift that storage places
                // in the parameters is read back and becomes current.
                CurrentShift = parameters.Shift;

                await UpdateCurrentShiftTaxGroups();

                return CurrentShift.ShiftId;
            }
            catch (Exception e)
            {
                if (ticket.ReceiptInitiator.Head.Offline)
                {
                    throw e;
                }

                throw new DatabaseException(
                    "The check is fiscalized, but it was not possible to save it to the database. Perform recovery documents from tax.",
                    e);
            }
        }

        private async Task<bool> IsOfflineSupported()
        {
            // False with no state or when the state disallows offline work. Otherwise
            // ValidateOfflineLimits decides.
            var result = _commandService.PrroState != null
                         && _commandService.PrroState.OfflineSupported;
            if (result)
            {
                result = await _commandService.ValidateOfflineLimits();
            }

            return result;
        }

        private async Task<TOut> RepeatedAction<TOut>(Func<Task<TOut>> func)
        {
            // The preconditions (initialized, matching testing mode) are checked once, before any
            // attempt, and are never retried.
            await ThrowExceptionIfNeeded();

            var tryNumber = 0;

            Exception lastException = null;
            while (tryNumber < RepeatCount)
            {
                try
                {
                    _loggerService.Log($"RepeatedAction Try number: {tryNumber}", LogLevel.Information);
                    // Attempts are numbered from 0, so with RepeatCount 3 at most tries 0, 1 and 2
                    // run.
                    return await func.Invoke();
                }
                catch (OfflineNotSupportedException e)
                {
                    // Refusal to go offline is rethrown at once when the watcher check returns
                    // true or manual offline is on. Otherwise it counts as a failed attempt.
                    if (await OfflineModeWatcher.GetCurrentState() ||
                        _commandService.IsManualOffline)
                    {
                        throw;
                    }

                    tryNumber++;
                    lastException = e;
                }
                catch (HttpRequestException e)
                {
                    // A network failure makes the next attempt run in offline mode. For example:
                    // try 0 fails with HttpRequestException, so try 1 calls GetCurrentWorkMode
                    // with the flag set and opens an offline session.
                    _manualCreateReceiptInOfflineMode = true;
                    tryNumber++;
                    lastException = e;
                    _loggerService.Log(e, tryNumber);
                    await OfflineModeWatcher.GetCurrentState();
                }
                catch (PrroServerException apiException)
                {
                    _loggerService.Log(apiException);

                    // When the server message contains the ongoing-offline-session phrase, that
                    // session is closed with the state's next online and offline local numbers
                    // before retrying.
                    if (apiException.Message.ContainsIgnoreCase("триває офлайн сесія"))
                    {
                        await ManualSendStopOfflineSession(
                            _commandService.PrroState.NextLocalNumber,
                            _commandService.PrroState.OfflineNextLocalNumber!.Value);
                    }

                    // A document-number error on the first online attempt suggests local numbering
                    // is behind the server, so documents are reconciled before the retry.
                    if (_commandService.IsOfflineMode == false &&
                        tryNumber == 0 &&
                        apiException.Message.ContainsIgnoreCase("номер документа"))
                    {
                        await RefreshDocumentsState();
                    }

                    tryNumber++;
                    lastException = apiException;
                }
                catch (DbException)
                {
                    // Database errors propagate immediately without consuming further attempts.
                    throw;
                }
                catch (Exception e)
                {
                    tryNumber++;
                    lastException = e;
                    _loggerService.Log(e, tryNumber);
                    await OfflineModeWatcher.GetCurrentState();
                }
            }

            // Reached only after three counted failures.
            throw lastException;
        }

        // Фискализированы ли документы, находящиеся локально?
        // В случае, если на сервере последний документ (ПРРО или ФП) был > локального, НЕ должно быть возможности сделать ПРРО/ФП до синхронизации
        // когда работаем в связке офисный/мобильный Prro
        public async Task RefreshDocumentsState()
        {
            // The order number of the last local document in the current offline session. The
            // session id falls back to -1 when there is none.
            var lastReceipt = await _storageService.GetLastReceiptByOfflineSessionId(
                _commandService.PrroState.OfflineSessionId ?? -1);
            // Z reports and receipts use different XML models, so the order number is read from
            // whichever matches. With no document, the number is 0.
            var lastOrderNumber = lastReceipt switch
            {
                null => 0,
                { Type: XmlEntityType.ZReport } => XmlConvertor.Deserialize<Documents.Internal.Models.ZReport.ZReportContent>(lastReceipt.Xml).Head
                    .OrderNumber,
                _ => XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(lastReceipt.Xml).Head.OrderNumber
            };
            try
            {
                if (_commandService.IsOfflineMode == false)
                {
                    // The server's next local number is compared with the local last number + 1.
                    // For example: last local 41 and server 42 means in sync; server 45 means
                    // documents 42 to 44 exist only on the server.
                    var state = await _commandService.GetPrroStateFromServer();
                    if (state == null)
                    {
                        return;
                    }

                    var shiftIsOpened = CurrentShift is not null && CurrentShift.ClosedAt == null;
                    // if not equals - was created receipt on another device
                    var notEqualsServerNextLocalNumber = state.NextLocalNum != lastOrderNumber + 1;
                    // With an open local shift, the missing documents of the current shift are
                    // restored first.
                    if (shiftIsOpened && notEqualsServerNextLocalNumber)
                    {
                        await RestoreShiftFromServer();
                        await _commandService.RefreshPrroState();
                    }

                    // The server state was fetched before the restore above, so this second check
                    // uses the same values and may also run in the same call.
                    var shiftNumberNotEqualsStateNumber = state.ShiftState == ShiftState.Opened &&
                                                          state.ShiftId != CurrentShift?.ShiftId;
                    // A full restore of the server's shift happens when numbering differs and the
                    // server shift is open under another id or closed. It also happens when there
                    // is no local shift but the server reports a shift id above 0.
                    if ((notEqualsServerNextLocalNumber &&
                         (shiftNumberNotEqualsStateNumber || state.ShiftState == ShiftState.Closed)) ||
                        (CurrentShift is null && state.ShiftId > 0))
                    {
                        await RestoreAllDocumentsByShift(state.ShiftId);
                        await _commandService.RefreshPrroState();
                    }
                }
            }
            catch (Exception e)
            {
                if (_isInitialized)
                {
                    // After initialization, the original error is replaced by a new exception with
                    // a fixed message.
                    throw new Exception("Помилка під час відновлення даних з сервера податкової спробуйте знову");
                }
                
                // During Initialize, the error is only logged, so startup continues with the
                // unreconciled local state.
                _loggerService.Log(e);
            }
        }

        private void OfflineStateChanged(bool isOffline)
        {
            // Blocks the event handler until the tax groups are recomputed for the new mode.
            UpdateCurrentShiftTaxGroups().Wait();

            _loggerService.Log($"OfflineStateChanged {isOffline}", LogLevel.Information);
            if (!isOffline)
            {
                // On returning online, sending the stored offline receipts begins.
                GoToOnlineWithoutReceiptCreating();
            }
        }

        private async Task UpdateCurrentShiftTaxGroups()
        {
            // Tax groups are kept only while offline in an open shift. Every other case empties
            // the list.
            if (CurrentShift == null || CurrentShift.ClosedAt != null || _commandService.IsOfflineMode == false)
            {
                CurrentShiftTaxGroups.Clear();
                return;
            }

            var receipts = await _storageService.GetReceiptsByShift(CurrentShift.Id);

            // Only sale and service receipts contribute. Their tax items are flattened and
            // de-duplicated with TaxGroupsComparer before being appended.
            var taxes = receipts
                        .Where(receipt => receipt.Type == XmlEntityType.Receipt ||
                                          receipt.Type == XmlEntityType.ReceiptService)
                        .SelectMany(receipt => ((ReceiptBase) receipt.ToRegistrarEntry()).Tax)
                        .Distinct(new TaxGroupsComparer())
                        .ToList();

            CurrentShiftTaxGroups.AddRange(taxes);
        }

        private async Task GoToOffline()
        {
            // An OfflineNextLocalNumber above 1 means the session already holds documents, so it
            // is resumed instead of starting a new one. For example, 3 resumes, while null or 1
            // creates a start receipt.
            if (_commandService.PrroState.OfflineNextLocalNumber != null &&
                _commandService.PrroState.OfflineNextLocalNumber.Value > 1)
            {
                // On resuming, any stored end receipt of the session is deleted locally and the
                // state refreshed, so the session continues without it.
                var endOfflineReceipt = await _storageService.GetEndOfflineReceipt(
                    _commandService.PrroState.OfflineSessionId ?? -1);

                if (endOfflineReceipt is not null)
                {
                    _loggerService.Log(
                        $"Delete end offline receipt. Fiscal number: {endOfflineReceipt.FiscalNumber}, XmlEntityType: {endOfflineReceipt.Type} Ordernumber: {endOfflineReceipt.OrderNumber}",
                        LogLevel.Information);
                    await _storageService.DeleteReceipt(endOfflineReceipt.FiscalNumber);
                    await _commandService.RefreshPrroState();
                }

                return;
            }

            _loggerService.Log($"GoToOffline", LogLevel.Information);
            // A null ticket from the command service leaves nothing to save.
            var ticket = await _commandService.CreateStartOfflineSessionReceipt();
            if (ticket is null)
            {
                return;
            }

            var parameters = new SaveReceiptParameters
            {
                Ticket = ticket,
                PrroState = _commandService.PrroState,
                PrroInfo = _commandService.PrroInfo,
                BusinessUnit = _commandService.BusinessUnit,
                Signaturer = _commandService.Signaturer,
                Shift = CurrentShift
            };
            await _storageService.SaveReceipt(parameters);

            await _commandService.RefreshPrroState();
        }

        private async Task GoToOnline()
        {
            // Nothing to close when no offline session exists or OfflineNextLocalNumber is 1 or
            // less.
            if ((_commandService.PrroState.OfflineNextLocalNumber != null &&
                 _commandService.PrroState.OfflineNextLocalNumber.Value <= 1) ||
                _commandService.PrroState.OfflineSessionId is null)
            {
                return;
            }

            // With the value 2, the session is ended by deleting its local start receipt and
            // refreshing state, not by creating a stop receipt.
            if (_commandService.PrroState.OfflineNextLocalNumber.Value == 2)
            {
                var startOfflineReceipt = await _storageService.GetStartOfflineReceipt(
                    _commandService.PrroState.OfflineSessionId ?? -1);

                if (startOfflineReceipt is not null)
                {
                    _loggerService.Log(
                        $"Delete start offline receipt. Fiscal number: {startOfflineReceipt.FiscalNumber}, XmlEntityType: {startOfflineReceipt.Type} Ordernumber: {startOfflineReceipt.OrderNumber}",
                        LogLevel.Information);
                    await _storageService.DeleteReceipt(startOfflineReceipt.FiscalNumber);
                    await _commandService.RefreshPrroState();
                }

                return;
            }

            _loggerService.Log("GoToOnline", LogLevel.Information);
            // Otherwise a stop receipt is created and saved, then the offline receipts are sent.
            // Without a ticket, the receipts are still sent.
            var ticket = await _commandService.CreateStopOfflineSessionReceipt();
            if (ticket is null)
            {
                await GoToOnlineWithoutReceiptCreating();
                return;
            }

            var parameters = new SaveReceiptParameters
            {
                Ticket = ticket,
                PrroState = _commandService.PrroState,
                PrroInfo = _commandService.PrroInfo,
                BusinessUnit = _commandService.BusinessUnit,
                Signaturer = _commandService.Signaturer,
                Shift = CurrentShift
            };
            await _storageService.SaveReceipt(parameters);

            await GoToOnlineWithoutReceiptCreating();
        }

        public async Task GoToOnlineWithoutReceiptCreating()
        {
            // Under manual offline mode, stored offline receipts are kept and not sent.
            if (_commandService.IsManualOffline)
            {
                return;
            }

            _loggerService?.Log("GoToOnlineWithoutReceiptCreating", LogLevel.Information);
            await _commandService.SendOfflineReceipts();
        }

        public void Dispose()
        {
            // Unloads the key only if a login succeeded, then detaches from the shared watcher so
            // this instance stops receiving events.
            if (_loggedIn)
            {
                Logout();
            }

            OfflineModeWatcher.OfflineStateChanged -= OfflineStateChanged;
        }

        private async Task ThrowExceptionIfNeeded()
        {
            // Checked before the initialization check: an open shift whose testing flag differs
            // from the current mode blocks every fiscal operation until that shift is closed.
            if (CurrentShift != null && _commandService.PrroState.CurrentShiftState == ShiftState.Opened &&
                CurrentShift.IsTestingMode != _commandService.IsTestingMode)
            {
                throw new InvalidOperationException(
                    $"The current fiscal mode not equals shift ({CurrentShift.ShiftId}) fiscal mode. " +
                    $"Close shift in {(CurrentShift.IsTestingMode ? "testing" : "fiscal")} mode and try again.");
            }

            if (!_isInitialized)
            {
                throw new InvalidOperationException("Call Initialize() first");
            }

            // Online without offline support, the watcher state is re-checked before the operation
            // starts.
            if (_commandService.IsOfflineMode is false && _commandService.PrroState.OfflineSupported is false)
            {
                await OfflineModeWatcher.GetCurrentState();
            }
        }

        private async Task RestoreShiftFromServer(
            bool restoreAllShifts = false,
            DateTime dateStart = default,
            DateTime dateEnd = default)
        {
            // Hands the caller's progress callback to the command service; the progress reports
            // below go through RestoreReceiptStatusInvoke.
            _commandService.RestoreReceiptStatus = RestoreReceiptStatus;

            List<TicketResponseExtended> tickets;
            if (restoreAllShifts)
            {
                // Fetching happens outside the try below, so a fetch failure propagates without a
                // failure status being reported.
                tickets = await _commandService.GetAllTickets(dateStart, dateEnd);
            }
            else
            {
                // Only the current shift is fetched. Its tickets are located through the fiscal
                // number of its locally stored open-shift receipt, so CurrentShift must be set.
                var openShiftFiscalNumber = await _storageService.GetOpenShiftReceiptByShiftId(
                    CurrentShift.Id, CurrentRegistrarInfo.FiscalNumber);
                tickets = await _commandService.GetTicketsByShift(CurrentShift.ShiftId, openShiftFiscalNumber);
            }

            try
            {
                // Kept as decimal so the progress fraction is not truncated to 0 by integer
                // division.
                var processedTickets = (decimal) 0;
                // Tickets are saved in order-number order, so an open-shift ticket switches
                // CurrentShift before the documents that follow it are saved.
                foreach (var ticket in tickets.OrderBy(ticket => ticket.OrderNumber))
                {
                    var receiptParameters = new SaveReceiptParameters
                    {
                        Ticket = ticket,
                        PrroState = _commandService.PrroState,
                        PrroInfo = _commandService.PrroInfo,
                        BusinessUnit = _commandService.BusinessUnit,
                        Signaturer = _commandService.Signaturer,
                        Shift = CurrentShift,
                        CustomCreatedAt = ticket.OrderDateTime
                    };

                    await _storageService.SaveReceipt(receiptParameters);
                    if (ticket.ReceiptInitiator is not null &&
                        ((ReceiptHead)ticket.ReceiptInitiator.Head).DocumentType == DocumentType.OpenShift)
                    {
                        CurrentShift = receiptParameters.Shift;
                    }

                    processedTickets++;
                    // The save phase covers 0 to 30 percent. For example, 10 tickets and 4
                    // processed gives (4 / 10) * 30 = 12.
                    _commandService.RestoreReceiptStatusInvoke(
                        RestoreStatusType.SaveToDatabase,
                        "Saving recovery data to database",
                        (int) ((processedTickets / tickets.Count()) * 30),
                        null);
                }

                // After saving, the current shift is reloaded from storage, because the restored
                // documents may have opened or closed shifts.
                CurrentShift = await _storageService.GetCurrentShift(_commandService.PrroInfo.FiscalNumber);
                await _commandService.RefreshPrroState();

                _commandService.RestoreReceiptStatusInvoke(RestoreStatusType.Finish, "Receipts restored successfully", 100, null);
            }
            catch
            {
                // Reports the failure status with 0 percent, then rethrows the original exception.
                _commandService.RestoreReceiptStatusInvoke(RestoreStatusType.Fale, "Error save to the database", 0, null);
                throw;
            }
        }

        public async Task RestoreReceiptByDateFromServer(DateTime dateStart, DateTime dateEnd)
        {
            await RestoreShiftFromServer(true, dateStart, dateEnd);
        }

        public async Task RefreshPrroState(long? fiscalNumberPrro = null)
        {
            // Fetches the server state; fiscalNumberPrro is passed through as given.
            var stateResponse = await _commandService.GetPrroStateFromServer(fiscalNumberPrro);
            if (_commandService.PrroState == null && _isInitialized)
            {
                // Once initialized, a missing local state is filled by the command service's own
                // refresh before the fields are overwritten below.
                await _commandService.RefreshPrroState();
            }

            if (stateResponse == null)
            {
                return;
            }

            // Before Initialize, a fresh entity replaces any existing state, so only the fields
            // copied below are set.
            if (!_isInitialized)
            {
                _commandService.PrroState = new PrroStateEntity();
            }

            // Only the offline-session fields, the next local number and offline support are
            // copied. Shift fields keep their previous values.
            _commandService.PrroState.OfflineNextLocalNumber = stateResponse.OfflineNextLocalNum;
            _commandService.PrroState.NextLocalNumber = stateResponse.NextLocalNum;
            _commandService.PrroState.OfflineSeed = stateResponse.OfflineSeed;
            _commandService.PrroState.OfflineSessionDuration = stateResponse.OfflineSessionDuration;
            _commandService.PrroState.OfflineSessionId = stateResponse.OfflineSessionId;
            _commandService.PrroState.OfflineSessionsMonthlyDuration = stateResponse.OfflineSessionsMonthlyDuration;
            _commandService.PrroState.OfflineSupported = stateResponse.OfflineSupported;
        }

        public Task<ReceiptBase> GetReceiptByFiscalNumberFromTax(string receiptFiscalNumber, long? prroFiscalNumber = null)
        {
            return _commandService.GetReceiptByFiscalNumber(receiptFiscalNumber, prroFiscalNumber);
        }

        public async Task<Core.Models.PeriodicReport.PeriodicReport> GetPeriodicReport(BaseFilterReceiptsModel filter)
        {
            // From and To are required. Before Initialize, the registrar must also be named
            // through RegistrarFiscalNumbers, since there is no current registrar to fall back on.
            if (filter == null || null == filter.From ||
                null == filter.To || (filter.RegistrarFiscalNumbers == null && !_isInitialized))
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // When fiscal numbers are given, there must be exactly one.
            if (filter.RegistrarFiscalNumbers != null && filter.RegistrarFiscalNumbers.Count != 1)
            {
                throw new ArgumentException($"{nameof(filter.RegistrarFiscalNumbers)}");
            }

            if (!_isInitialized)
            {
                SetCompanyId(filter.CompanyId);
            }

            // Stored Z reports are read through GetReceiptsByFilter with the filter narrowed to
            // the ZReport document type.
            var zReports = await GetReceiptsByFilter(new FilterReceiptsModel(filter)
            {
                DocumentTypes = new List<XmlEntityType> {XmlEntityType.ZReport},
            });

            var zReportContents = zReports.RegistrarEntries
                    .Where(w => w.Head.IsZReport)
                    .Select(s => (ZReportContent) s)
                    .ToList();

            var periodicReport = new PeriodicReport();

            // May be null, but it is used only in the uninitialized branch after the emptiness
            // check has thrown.
            var firstZReport = zReportContents.FirstOrDefault();

            periodicReport.Head.FromDate = filter.From!.Value;
            periodicReport.Head.ToDate = filter.To!.Value;

            var zReportsCollectionIsEmpty = zReportContents.Any() == false;
            // When initialized, the head comes from the current business unit and registrar, and
            // an empty report is a valid result.
            if (_isInitialized)
            {
                periodicReport.Head.Ipn = CurrentBusinessUnit.Ipn;
                periodicReport.Head.Tin = CurrentBusinessUnit.Tin;
                periodicReport.Head.LocalPrroNumber = CurrentRegistrarInfo.LocalNumber;
                periodicReport.Head.OrganizationName = CurrentBusinessUnit.OrgName;
                periodicReport.Head.PointAddress = CurrentBusinessUnit.Address;
                periodicReport.Head.PointName = CurrentBusinessUnit.Name;
                periodicReport.Head.CashierName = CashierName;
                periodicReport.Head.FiscalPrroNumber = CurrentRegistrarInfo.FiscalNumber;

                if (zReportsCollectionIsEmpty)
                {
                    return periodicReport;
                }
            }
            else
            {
                // Without initialization, the head can only be taken from the first Z report, so
                // an empty result is an error.
                if (zReportsCollectionIsEmpty)
                {
                    throw new Exception("Reports not found, if you want to get empty periodic report use Initialize first");
                }

                periodicReport.Head.Ipn = firstZReport.Head.Ipn;
                periodicReport.Head.Tin = firstZReport.Head.Tin;
                periodicReport.Head.LocalPrroNumber = firstZReport.Head.LocalrroNumber;
                periodicReport.Head.OrganizationName = firstZReport.Head.OrganizationName;
                periodicReport.Head.PointAddress = firstZReport.Head.PointAddress;
                periodicReport.Head.PointName = firstZReport.Head.PointName;
                periodicReport.Head.CashierName = firstZReport.Head.CashierName;
                periodicReport.Head.FiscalPrroNumber = firstZReport.Head.FiscalrroNumber;
            }

            // Each Z report adds to sales, refunds, service sums and one totals row, in the order
            // the filter returned them.
            foreach (var zReport in zReportContents)
            {
                RecountPeriodicReportSales(ref periodicReport, zReport);
                RecountPeriodicReportRefund(ref periodicReport, zReport);
                RecountPeriodicReportBody(ref periodicReport, zReport);
                RecountZReportsTotals(ref periodicReport, zReport);
            }

            return periodicReport;
        }

        private void RecountPeriodicReportSales(ref PeriodicReport periodicReport, ZReportContent zReport)
        {
            RecountPeriodicReportPay(periodicReport.Sales, zReport.Sales);
        }

        private void RecountPeriodicReportRefund(ref PeriodicReport periodicReport, ZReportContent zReport)
        {
            RecountPeriodicReportPay(periodicReport.Refunds, zReport.Refunds);
        }

        private void RecountPeriodicReportBody(ref PeriodicReport periodicReport, ZReportContent zReport)
        {
            // Z reports without a body add nothing to the service sums.
            if (zReport.Body == null)
                return;

            periodicReport.Body.ServiceInput += zReport.Body.ServiceInput;
            periodicReport.Body.ServiceOutput += zReport.Body.ServiceOutput;
        }

        private void RecountZReportsTotals(ref PeriodicReport periodicReport, ZReportContent report)
        {
            // Adds one row per Z report. Missing sales or refunds count as zero.
            periodicReport.ZReportTotals.Add(new ZReportTotals
            {
                SalesSum = report.Sales?.Sum ?? decimal.Zero,
                RefundsSum = report.Refunds?.Sum ?? decimal.Zero,
                ZReportFiscalNumber = report.Head.FiscalNumber,
                ZReportCreatedAt = report.GetOrderCreatedAt()
            });
        }

        private void RecountPeriodicReportPay(ZReportPay periodicReportPay, ZReportPay zReportPay)
        {
            // A missing section, such as a Z report with no refunds, leaves the running totals
            // unchanged.
            if (zReportPay == null)
            {
                return;
            }

            periodicReportPay.Sum += zReportPay.Sum;
            periodicReportPay.RoundSum += zReportPay.RoundSum;
            periodicReportPay.NoRoundSum += zReportPay.NoRoundSum;
            periodicReportPay.PawnshopSumIssued += zReportPay.PawnshopSumIssued;
            periodicReportPay.PawnshopSumReceived += zReportPay.PawnshopSumReceived;
            periodicReportPay.OrdersCount += zReportPay.OrdersCount;

            // Payment forms and taxes are merged by key, not appended, so the report keeps one
            // entry per code or letter.
            RecountPeriodicReportPayForms(periodicReportPay.PayForms, zReportPay.PayForms);
            RecountPeriodicReportTaxes(periodicReportPay.Taxes, zReportPay.Taxes);
        }

        private void RecountPeriodicReportPayForms(
            List<ZReportPayForm> periodicReportPayForms,
            List<ZReportPayForm> zReportPayForms)
        {
            if (zReportPayForms == null)
            {
                return;
            }

            foreach (var payForm in zReportPayForms)
            {
                // Merged by Code. For example, a running code 0 sum of 100 plus a Z report code 0
                // sum of 50 gives 150; an unseen code is added with its name from
                // PaymentTypeUtils.
                var periodicReportPayForm = periodicReportPayForms
                    .FirstOrDefault(s => s.Code == payForm.Code);
                if (periodicReportPayForm != null)
                {
                    periodicReportPayForm.Sum += payForm.Sum;
                }
                else
                {
                    periodicReportPayForms.Add(new ZReportPayForm
                    {
                        Code = payForm.Code,
                        Sum = payForm.Sum,
                        Name = PaymentTypeUtils.GetPaymentName((PaymentType) payForm.Code)
                    });
                }
            }
        }

        private void RecountPeriodicReportTaxes(
            List<ZReportTax> periodicReportTaxes,
            List<ZReportTax> zReportTaxes)
        {
            if (zReportTaxes == null)
            {
                return;
            }

            foreach (var tax in zReportTaxes)
            {
                // Merged by Letter. Type, name, sign and percent come from the first Z report that
                // has that letter; later reports add only their sums, turnover and discount
                // turnover.
                var periodicReportTax = periodicReportTaxes
                    .FirstOrDefault(s => s.Letter == tax.Letter);
                if (periodicReportTax != null)
                {
                    periodicReportTax.SourceSum += tax.SourceSum;
                    periodicReportTax.Sum += tax.Sum;
                    periodicReportTax.Turnover += tax.Turnover;
                    periodicReportTax.TurnoverDiscount += tax.TurnoverDiscount;
                }
                else
                {
                    periodicReportTaxes.Add(new ZReportTax
                    {
                        Type = tax.Type,
                        Name = tax.Name,
                        Letter = tax.Letter,
                        Sign = tax.Sign,
                        Percent = tax.Percent,
                        SourceSum = tax.SourceSum,
                        Turnover = tax.Turnover,
                        Sum = tax.Sum,
                        TurnoverDiscount = tax.TurnoverDiscount
                    });
                }
            }
        }

        private ReceiptBase PrepareReceiptBase(CreateReceiptModel receipt)
        {
            // Unlike CashWithdrawal, this also carries the part-pay and prepayment fields of the
            // model into the total.
            var receiptBase = new ReceiptBase
            {
                Body = receipt.Products.ToReceiptBody(),
                Pay = receipt.PaymentInfos.ToReceiptPay(),
                Total = new ReceiptTotal
                {
                    TotalSum = receipt.TotalAmount,
                    DiscountSum = receipt.TotalDiscount,
                    RoundSum = receipt.RoundAmount,
                    NoRoundSum = receipt.NoRoundAmount,
                    Commission = receipt.TotalCommission,
                    DiscountType = DiscountType.Amount,
                    PartPayType = receipt.PartPayType,
                    PartPaySum = receipt.PartPaySum,
                    PartPayPercent = receipt.PartPayPercent,
                    PrepaymentFiscalNumber = receipt.PrepaymentFiscalNumber
                }
            };
            // Taxes are computed from the current letter definitions, and are checked further only
            // in offline mode.
            receiptBase.CalculateTaxes(_taxDefinitions);
            if (_commandService.IsOfflineMode)
            {
                ValidateTaxes(receiptBase);
            }

            return receiptBase;
        }
    }
}
