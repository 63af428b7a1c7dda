using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.Shift;

namespace AltaLia.Prro.Core.Services
{
    /// <summary>
    /// The software cash register: log in with a key, initialize for one registrar, then open a
    /// shift, make receipts and reports, and close the shift (implemented by ProgramRegistrar).
    /// </summary>
    public interface IProgramRegistrar
    {
        /// <summary>Progress callback of a restore from the server.</summary>
        Action<ProgressStatusModel> RestoreReceiptStatus { get; set; }

        /// <summary>The business unit worked for.</summary>
        BusinessUnitEntity CurrentBusinessUnit { get; }

        /// <summary>The registrar worked with.</summary>
        PrroInfoEntity CurrentRegistrarInfo { get; }

        /// <summary>How the registrar works now.</summary>
        WorkMode CurrentWorkMode { get; }

        /// <summary>The cashier's name from the key.</summary>
        string CashierName { get; }

        /// <summary>The key's serial number (while logged in).</summary>
        string PrivateKeySerialNumber { get; }

        /// <summary>The user id given to Initialize.</summary>
        string UserId { get; }

        /// <summary>Testing (non-fiscal) mode.</summary>
        bool IsTestingMode { get; }

        /// <summary>The current (last) shift.</summary>
        ShiftEntity CurrentShift { get; }

        /// <summary>Tax groups used in the current shift (kept while offline).</summary>
        List<ReceiptTaxItem> CurrentShiftTaxGroups { get; }

        /// <summary>Sets up the registrar to work with; call after Login.</summary>
        Task Initialize(ProgramRegistrarInitParameters parameters);

        /// <summary>Switches testing mode; false when refused.</summary>
        bool SetTestingMode(bool enabled);

        /// <summary>Switches manual offline mode.</summary>
        Task SetManualOfflineMode(bool enabled);

        /// <summary>The registrar's current state.</summary>
        PrroStateEntity GetCurrentState();

        /// <summary>Logs in with a key on a device of a media type given by names.</summary>
        bool Login(string typeName, string deviceName, string password, int? casIndex);

        /// <summary>Logs in with a key on a device of a media type given by indexes.</summary>
        bool Login(int typeIndex, int deviceIndex, string deviceName, string password, int? casIndex);

        /// <summary>Logs in with a key given as bytes.</summary>
        bool Login(byte[] privateKey, string password, int? casIndex);

        /// <summary>Logs in with a key file.</summary>
        bool Login(string privateKeyPath, string password, int? casIndex);

        /// <summary>Unloads the key.</summary>
        void Logout();

        /// <summary>The key's business units (stored, else from the server).</summary>
        Task<List<BusinessUnitEntity>> GetBusinessUnits(string companyId = null);

        /// <summary>The key's business units as the server lists them.</summary>
        Task<AvailableBusinessUnitsResponse> GetBusinessUnitsFromServer();

        /// <summary>The business unit holding registrar <paramref name="fiscalNumber"/>.</summary>
        Task<BusinessUnitEntity> GetBusinessUnitsByFiscalNumber(long fiscalNumber, string serialNumber, string companyId = null);

        /// <summary>Sets the business unit worked for.</summary>
        void SetBusinessUnit(BusinessUnitEntity businessUnit);

        /// <summary>Sets the registrar worked with.</summary>
        void SetProgramRegistrarInformation(PrroInfoEntity prroInfo);

        /// <summary>Opens a shift; returns its number.</summary>
        Task<long> OpenShift();

        /// <summary>X report of the current shift.</summary>
        Task<IRegistrarEntry> XReport();

        /// <summary>Makes the Z report and closes the shift; returns the shift number.</summary>
        Task<long> CloseShift();

        /// <summary>Sets the tax groups (letters) receipts may use.</summary>
        void SetTaxDefinition(List<TaxDefinition> taxDefinitions);

        /// <summary>Sale; returns the receipt's fiscal number.</summary>
        Task<string> CreateReceipt(CreateReceiptModel receipt);

        /// <summary>Refund; returns the receipt's fiscal number.</summary>
        Task<string> RefundReceipt(RefundReceiptModel receipt);

        /// <summary>Cancels (storno) a receipt; returns the storno document's fiscal number.</summary>
        Task<string> CancelReceiptByFiscalNumber(string fiscalNumber);

        /// <summary>Cash in; returns the document's fiscal number.</summary>
        Task<string> CashIn(decimal sum, string comment = null);

        /// <summary>Cash out; returns the document's fiscal number.</summary>
        Task<string> CashOut(decimal sum, string comment = null);

        /// <summary>Cash-withdrawal receipt; returns its fiscal number.</summary>
        Task<string> CashWithdrawal(CreateReceiptModel receipt);

        /// <summary>Cash in the drawer in the current shift.</summary>
        Task<decimal> GetCashCurrentValue();

        /// <summary>A stored receipt; null when not stored.</summary>
        Task<ReceiptBase> GetReceiptByFiscalNumber(long prroFiscalNumber, string fiscalNumber, string companyId = null);

        /// <summary>Stored documents matching the filter.</summary>
        Task<FilterReceiptsResultModel> GetReceiptsByFilter(FilterReceiptsModel filter);

        /// <summary>Sends a stop-of-offline-session document with the given numbers.</summary>
        Task ManualSendStopOfflineSession(long orderNumber, long localNumber);

        /// <summary>Restores documents from the server (all shifts, or the current one).</summary>
        Task RestoreAllReceiptsFromServer(bool restoreAllShifts = true);

        /// <summary>Restores the current month's documents from the server.</summary>
        Task RestoreAllReceiptsByCurrentMonthFromServer();

        /// <summary>Restores a period's documents from the server.</summary>
        Task RestoreReceiptByDateFromServer(DateTime dateStart, DateTime dateEnd);

        /// <summary>Brings stored documents in line with the server's.</summary>
        Task RefreshDocumentsState();

        /// <summary>Sends the stored offline documents.</summary>
        Task GoToOnlineWithoutReceiptCreating();

        /// <summary>Reads a registrar's state from the server.</summary>
        Task RefreshPrroState(long? fiscalNumberPrro = null);

        /// <summary>A receipt as the server holds it.</summary>
        Task<ReceiptBase> GetReceiptByFiscalNumberFromTax(string receiptFiscalNumber, long? prroFiscalNumber = null);

        /// <summary>Sum of the stored Z reports of a period.</summary>
        Task<Models.PeriodicReport.PeriodicReport> GetPeriodicReport(BaseFilterReceiptsModel filter);
    }
}
