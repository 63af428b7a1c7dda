using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Documents.Models.ServerResponse.CashierList;
using AltaLia.Prro.Documents.Models.ServerResponse.PrroState;
using AltaLia.Prro.Documents.Models.ServerResponse.ServerState;
using AltaLia.Prro.Documents.Models.Ticket;
using AltaLia.Prro.Dto.BusinessUnit;

namespace AltaLia.Prro.Core.Command
{
    /// <summary>
    /// Makes, signs and sends the registrar's documents and queries the fiscal server
    /// (implemented by CommandService; used by ProgramRegistrar).
    /// </summary>
    public interface ICommandService : IBaseCommandService
    {
        /// <summary>Cash-in (service deposit) document of <paramref name="sum"/>.</summary>
        Task<TicketResponseExtended> CashIn(decimal sum, bool isOfflineMode, string comment);

        /// <summary>Cash-out (service issue) document of <paramref name="sum"/>.</summary>
        Task<TicketResponseExtended> CashOut(decimal sum, bool isOfflineMode, string comment);

        /// <summary>Cash-withdrawal receipt.</summary>
        Task<TicketResponseExtended> CashWithdrawal(ReceiptBase receipt, bool isOfflineMode, string comment);

        /// <summary>Scopes the storage to one company.</summary>
        void SetCompanyId(string id);

        /// <summary>The fiscal server's state.</summary>
        Task<ServerStateResponse> GetServerState();

        /// <summary>The key's business units: stored ones, else the server's (then stored).</summary>
        Task<List<BusinessUnitEntity>> GetAvailableBusinessUnits(string companyId = null);

        /// <summary>The registrar's state on the server; null when the request failed.</summary>
        Task<PrroStateResponse> GetPrroStateFromServer(long? fiscalNumberPrro = null, long? offlineSessionId = null, long? offlineSeed = null);

        /// <summary>The cashiers of the registrar.</summary>
        Task<CashierListResponse> GetCashierList();

        /// <summary>Refreshes PrroState from the server, or from storage when offline.</summary>
        Task RefreshPrroState();

        /// <summary>The business unit holding registrar <paramref name="fiscalNumber"/>.</summary>
        Task<BusinessUnitEntity> GetBusinessUnitByFiscalNumber(long fiscalNumber, string serialNumber);

        /// <summary>The key's business units as the server lists them.</summary>
        Task<AvailableBusinessUnitsResponse> GetBusinessUnitsFromServer();

        /// <summary>Whether offline work is still within the limits of the configuration.</summary>
        Task<bool> ValidateOfflineLimits();

        /// <summary>Start-of-offline-session document, or null when none is needed.</summary>
        Task<TicketResponseExtended> CreateStartOfflineSessionReceipt();

        /// <summary>Stop-of-offline-session document, or null when none is needed.</summary>
        Task<TicketResponseExtended> CreateStopOfflineSessionReceipt();

        /// <summary>Sends the stored offline documents of the current offline session.</summary>
        Task SendOfflineReceipts();

        /// <summary>Sends a stop-of-offline-session document with the given numbers.</summary>
        Task ManualSendStopOfflineSession(long orderNumber, long localNumber);

        /// <summary>Sale receipt.</summary>
        Task<TicketResponseExtended> SendReceipt(ReceiptBase receipt, bool isOfflineMode, string comment);

        /// <summary>Refund receipt for receipt <paramref name="refundNumber"/>.</summary>
        Task<TicketResponseExtended> SendRefundReceipt(ReceiptBase refundReceipt, string refundNumber, bool isOfflineMode, string comment);

        /// <summary>Storno document cancelling receipt <paramref name="fiscalNumber"/>.</summary>
        Task<TicketResponseExtended> CancelReceiptByFiscalNumber(string fiscalNumber, bool isOfflineMode);

        /// <summary>A receipt as the server holds it; null when not found.</summary>
        Task<ReceiptBase> GetReceiptByFiscalNumber(string receiptFiscalNumber, long? prroFiscalNumber = null);

        /// <summary>Progress callback of a restore.</summary>
        Action<ProgressStatusModel> RestoreReceiptStatus { get; set; }

        /// <summary>Shift-opening document.</summary>
        Task<TicketResponseExtended> OpenShift(bool isOfflineMode);

        /// <summary>Shift-closing document.</summary>
        Task<TicketResponseExtended> CloseShift(bool isOfflineMode);

        /// <summary>Z report of the current shift; null when the shift already has one.</summary>
        Task<TicketResponseExtended> ZReport(bool isOfflineMode);

        /// <summary>X report of the shift (not signed, sent or stored).</summary>
        Task<IRegistrarEntry> XReport(long shiftId);

        /// <summary>The server's documents of one shift.</summary>
        Task<List<TicketResponseExtended>> GetTicketsByShift(long shiftId, string openShiftFiscalNumber = null);

        /// <summary>The server's documents of all shifts of a period.</summary>
        Task<List<TicketResponseExtended>> GetAllTickets(DateTime dateStart, DateTime dateEnd);

        /// <summary>Reports restore progress through RestoreReceiptStatus.</summary>
        void RestoreReceiptStatusInvoke(RestoreStatusType restoreStatusType, string statusMessages, int statusProgress = 0, Exception ex = null);
    }
}
