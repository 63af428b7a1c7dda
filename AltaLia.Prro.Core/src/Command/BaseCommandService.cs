/*
 * Base for registrar command services. It holds the signer, business unit, registrar info and
 * registrar state that commands read, works out the current work mode, and sends commands through
 * the HTTP client. The signer, business unit and registrar info must be assigned before use,
 * because their getters throw until then. For offline receipts it computes a four-digit control
 * number with CRC32 over the session seed and document fields. It then writes the offline fiscal
 * number into the receipt, advances both local counters and saves the state to storage.
 */
using AltaLia.Prro.Documents.Utils;
using System;
using AltaLia.Prro.Documents.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.BusinessUnit;

namespace AltaLia.Prro.Core.Command
{
    public abstract class BaseCommandService : IBaseCommandService
    {
        #region protected implementation
        /// <summary>
        /// Хранилище Бд
        /// </summary>
        protected readonly IPrroStorage _prroStorage;
        #endregion

        #region private implementation

        private readonly IPrroHttpClient _httpClient;
        private readonly ILoggerService _loggerService;

        #endregion

        #region protected properties
        /// <summary>
        /// Key usage type that Certificate uses to pick the signing certificate out of the private
        /// key's certificate list.
        /// </summary>
        protected const int EuKeyUsageDigitalSignature = 3;
        #endregion

        #region public properties
        public bool IsTestingMode
        {
            get => PrroInfo.IsTestingMode;
            set => PrroInfo.IsTestingMode = value;
        }

        public bool IsOfflineMode
        {
            // Manual offline takes precedence over the watcher. The setter only reaches the
            // watcher, so while manual offline is on, the getter stays true whatever is assigned.
            get => IsManualOffline || OfflineModeWatcher.IsOfflineMode;
            set => OfflineModeWatcher.IsOfflineMode = value;
        }

        public bool IsManualOffline
        {
            get => PrroInfo.IsManualOfflineMode;
            set => PrroInfo.IsManualOfflineMode = value;
        }

        private IDigitalSignaturer _signaturer;
        public IDigitalSignaturer Signaturer
        {
            get
            {
                // Reading before assignment throws, and the message names the call that sets this
                // value.
                if (_signaturer == null)
                {
                    throw new ArgumentNullException(nameof(Signaturer), $"Use {nameof(IProgramRegistrar.Login)} first");
                }

                return _signaturer;
            }
            set => _signaturer = value;
        }

        private BusinessUnitEntity _businessUnit;
        public BusinessUnitEntity BusinessUnit
        {
            get
            {
                if (_businessUnit == null)
                {
                    throw new ArgumentNullException(nameof(BusinessUnit), $"Use {nameof(IProgramRegistrar.SetBusinessUnit)} first");
                }

                return _businessUnit;
            }
            set => _businessUnit = value;
        }

        private PrroInfoEntity _prroInfo;
        public PrroInfoEntity PrroInfo
        {
            get
            {
                if (_prroInfo == null)
                {
                    throw new ArgumentNullException(nameof(PrroInfo), $"Use {nameof(IProgramRegistrar.SetProgramRegistrarInformation)} first");
                }

                return _prroInfo;
            }
            set => _prroInfo = value;
        }

        public string CashierName
        {
            // Prefers the certificate subject's full name and falls back to its common name when
            // that is blank; the result is null when no signer is set.
            get
            {
                return string.IsNullOrWhiteSpace(Certificate?.SubjFullName) 
                    ? Certificate?.SubjCN
                    : Certificate?.SubjFullName;
            }
        }

        /// <summary>
        /// Has no guard, unlike the properties above: GetWorkMode and the offline methods
        /// dereference it directly, so it must be assigned first.
        /// </summary>
        public PrroStateEntity PrroState { get; set; }
        #endregion

        /// <summary>
        /// Null when no signer or key info is set. First throws if the key holds no certificate
        /// with digital-signature usage.
        /// </summary>
        protected CertificateInfo Certificate =>
            _signaturer?.PrivateKeyInfo?.Certificates.First(c => c.KeyUsageType == EuKeyUsageDigitalSignature);


        protected BaseCommandService(IPrroHttpClient httpClient, IPrroStorage storage, ILoggerService loggerService)
        {
            _prroStorage = storage;
            _httpClient = httpClient;
            _loggerService = loggerService;

            // Points the shared static offline watcher at this client, so each new service
            // re-initialises it.
            OfflineModeWatcher.Init(_httpClient);
        }

        public WorkMode GetWorkMode()
        {
            // Offline (manual or detected) without an open offline session or without offline
            // support cannot issue documents. That is why this check comes before the plain
            // offline modes.
            if ((PrroState.OfflineSessionId == null || !PrroState.OfflineSupported) && IsOfflineMode)
                return WorkMode.Blocked;

            // When both manual and detected offline hold, manual offline is reported.
            if (IsManualOffline)
                return WorkMode.ManualOffline;

            if (IsOfflineMode)
                return WorkMode.Offline;

            return WorkMode.Online;
        }

        #region Protected logic
        protected async Task<T> ProcessCommand<T>(ICommand<T> command)
        {
            // The client fills the answer into the command itself, so the answer is read from the
            // command once the call completes.
            await _httpClient.Process(command);

            return command.GetAnswer();
        }

        protected uint CalculateControlNumber(string date, string time, string totalSum, long localNumber, string previousDocumentHash)
        {
            // Parts are joined with commas in a fixed order: seed, date, time, order number,
            // registrar fiscal number, registrar local number, then the optional total and
            // previous hash. For example, seed 5, date d, time t, order 12, fiscal 400, local 1
            // and sum 10.00 give "5,d,t,12,400,1,10.00".
            var hashParts = new List<object>
            {
                PrroState.OfflineSeed, date, time, localNumber, PrroInfo.FiscalNumber, PrroInfo.LocalNumber
            };

            // Null parts are left out rather than joined as empty fields, so a document without a
            // total hashes only the other fields.
            if (totalSum != null)
                hashParts.Add(totalSum);

            if (previousDocumentHash != null)
                hashParts.Add(previousDocumentHash);

            var handShake = EncodingHelper.GlobalEncoding
                .GetBytes(string.Join(",", hashParts));

            using (var crc32 = new Crc32())
            {
                crc32.Initialize();
                crc32.ComputeHash(handShake);

                // The CRC32 bytes are read as a uint and reduced to 0..9999; for example,
                // 4294967295 % 10000 = 7295.
                var controlNumber = BitConverter.ToUInt32(crc32.Hash, 0) % 10000;
                return controlNumber == 0 ? 1 : controlNumber; //Prevent zero
            }

        }

        protected async Task SetOfflineParametersForReceipt(ReceiptBase receipt, long? customOrderNumber = null, long? customLocalNumber = null)
        {
            // Offline sequence number: the explicit value, else the stored next number, else 1 for
            // a fresh session.
            var localNumber = customLocalNumber ?? PrroState.OfflineNextLocalNumber ?? 1;
            var isOfflineEnd = receipt.Head is ReceiptHead head && head.DocumentType == DocumentType.OfflineEnd;
            // The previous hash is chained only from the third offline document onward, and never
            // for the offline-end document. In that case OfflineSessionId must have a value.
            var previousDocumentOfflineHash = localNumber >= 3 && !isOfflineEnd ? await _prroStorage.GetLastOfflineDocumentHash(PrroState.OfflineSessionId.Value) : null;
            
            // The control number is computed from the internal model's head and total, while the
            // fiscal fields below are written to the original receipt.
            var receiptClone = receipt.ToInternalModel();
            // The order number passed here is the value before NextLocalNumber is incremented
            // further down.
            var controlNumber = CalculateControlNumber(receiptClone.Head.Date.ToString(), receiptClone.Head.Time.ToString(), receiptClone.Total?.TotalSum.ToString(), customOrderNumber ?? PrroState.NextLocalNumber, previousDocumentOfflineHash);

            receipt.Head.OrderNumber = customOrderNumber ?? PrroState.NextLocalNumber;
            // The format is session.offlineNumber.control; for example, session 42, offline number
            // 3 and control 7295 give "42.3.7295".
            receipt.Head.FiscalNumber = $"{PrroState.OfflineSessionId}.{localNumber}.{controlNumber}";
            receipt.Head.PreviousDocumentOfflineHash = previousDocumentOfflineHash;
            // Both counters advance from their stored values even when custom numbers were given.
            // They are then saved so the next document continues the sequence.
            PrroState.NextLocalNumber++;
            PrroState.OfflineNextLocalNumber = (PrroState.OfflineNextLocalNumber ?? 1) + 1;

            await _prroStorage.SaveOrUpdatePrroState(PrroState);
        }

        #endregion
    }
}
