using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ZReport;

namespace AltaLia.Prro.Documents.Models.Ticket
{
    /// <summary>
    /// Ticket plus local bookkeeping: the document that started the send, its signed bytes, the
    /// hash and restore data.
    /// </summary>
    public class TicketResponseExtended : TicketResponse
    {
        public bool IsRestoredFromServer { get; set; }

        /// <summary>
        /// Receipt (Sale,Retrn,BalanceSale,BalanceRetrn) or CashInOut (CashIn, CashOut, Service) or Service document model, that was used to initiate document create (send to server or save)
        /// </summary>
        public ReceiptBase? ReceiptInitiator { get; set; } // filled after document send either by std or intrn flow

        /// <summary>
        /// ZReport document model, that was used to initiate document create (send to server or save)
        /// </summary>
        public ZReportContent? ZReportInitiator { get; set; } // filled after document send either by std or intrn flow

        /// <summary>
        /// Request to server signed by client certificate immediately. 
        /// Used for ReSignReceiptAfterSwitchFromOnlineToOffline (CREATE_RECEIPT signed in Ofline and not sent) key in userstate database
        /// </summary>
        public byte[]? SignedInitiator { get; set; } // filled after document send either by std or intrn flow

        /// <summary>
        /// Calculated: <br/>
        /// Server flow - Base64 string from received body from server. May be Revoked. | <br/>
        /// Client flow - AltaLia.Prro.Dto.Check.Check NextOfflineHash uppercased.
        /// </summary>
        public string? DocumentHash { get; set; }

        /// <summary>
        /// This parameter is filled only when document is restored from server during newly opening shift that had crashed
        /// </summary>
        public long? RestoredShiftId { get; set; }

        /// <summary>
        /// Set only when document was not send to fiscal server and shift confiscate is in progress
        /// </summary>
        public bool? Revoked { get; set; }

        /// <summary>
        /// Parameterless constructor kept for deserialization; Id stays Guid.Empty.
        /// </summary>
        public TicketResponseExtended()
        { }

        public TicketResponseExtended(ReceiptBase receiptBase)
        {
            // The receipt head must not be null, or this line throws.
            OrderTaxNumber = receiptBase.Head.FiscalNumber;
            OrderDate = receiptBase.Head.Date;
            OrderTime = receiptBase.Head.Time;
            ReceiptInitiator = receiptBase;
            // A new local Id is made here; the server Id is known only through the copy
            // constructor.
            Id = System.Guid.NewGuid();
            // An unchecked cast: a negative or too large long OrderNumber wraps around instead of
            // throwing.
            OrderNumber = (uint)receiptBase.Head.OrderNumber;
        }
        public TicketResponseExtended(ZReportContent report)
        {
            OrderTaxNumber = report.Head.FiscalNumber;
            OrderDate = report.Head.Date;
            OrderTime = report.Head.Time;
            ZReportInitiator = report;
            Id = System.Guid.NewGuid();
            // Same wrap-around cast as for receipts; report.Head must not be null.
            OrderNumber = (uint)report.Head.OrderNumber;
        }

        /// <summary>
        /// Lifts a server ticket into the extended form; local-only fields stay at their defaults.
        /// </summary>
        public TicketResponseExtended(TicketResponse? baseToCast)
        {
            // A null ticket yields an empty instance with Guid.Empty Id instead of throwing.
            if (baseToCast is null)
                return;

            Id = baseToCast.Id;
            OrderDate = baseToCast.OrderDate;
            OrderTime = baseToCast.OrderTime;
            OrderNumber = baseToCast.OrderNumber;
            OrderTaxNumber = baseToCast.OrderTaxNumber;
            OfflineSessionId = baseToCast.OfflineSessionId;
            OfflineSeed = baseToCast.OfflineSeed;
            ErrorCode = baseToCast.ErrorCode;
            ErrorText = baseToCast.ErrorText;
            Version = baseToCast.Version;
        }
    }
}
