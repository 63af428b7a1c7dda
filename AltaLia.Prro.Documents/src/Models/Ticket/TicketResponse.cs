using System;

namespace AltaLia.Prro.Documents.Models.Ticket
{
    /// <summary>
    /// Represents a 'Ticket' entity from server API.
    /// </summary>
    public class TicketResponse
    {
        /// <summary>
        /// Ticket ID as Guid on server.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Contains order <b>date</b> referred to previously provided ReceiptRequest with: <br/>
        /// - Receipt flow as ReceiptRequest <br/>
        /// - ZReport flow as ZReportRequest <br/>
        /// Server side error <b>001</b>
        /// The difference between the date of the current local time and <b>OrderDateTime</b> is more than 15 seconds. <br/>
        /// <b>OrderDate</b> and <b>OrderTime</b> must match the server time with an accuracy of 15 seconds. <b>FISCAL SERVER</b>
        /// </summary>
        public DateTime OrderDate { get; set; }

        /// <summary>
        /// Contains order <b>time</b> referred to previously provided ReceiptRequest with: <br/>
        /// - Receipt flow as ReceiptRequest <br/>
        /// - ZReport flow as ZReportRequest <br/>
        /// Server side error <b>001</b>
        /// The difference between the date of the current local time and <b>OrderDateTime</b> is more than 15 seconds. <br/>
        /// <b>OrderDate</b> and <b>OrderTime</b> must match the server time with an accuracy of 15 seconds. <b>FISCAL SERVER</b>
        /// </summary>
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// Next time of same TOTAL ReceiptRequest/ZReportRequest sent to server, declared in TOTAL structure. Filled by client on send (CREATE_RECEIPT) and ZReport (CREATE_Z).
        /// Date ant time in this case is current.
        /// </summary>
        public DateTime OrderDateTime
        {
            // Only the date part of OrderDate and only the time part of OrderTime are used;
            // milliseconds are dropped and the result has Kind Unspecified.
            get
            {
                // Example: OrderDate 2023-01-04 00:00 and OrderTime 0001-01-01 11:10:06.235 give
                // 2023-01-04 11:10:06. Values from another source are not checked for range.
                return new DateTime(OrderDate.Year, OrderDate.Month, OrderDate.Day, OrderTime.Hour, OrderTime.Minute, OrderTime.Second);
            }
        }

        /// <summary>
        /// Contains same order number as declared in previously provided ReceiptRequest with:
        /// - Receipt flow as ReceiptRequest
        /// - ZReport flow as ZReportRequest
        /// </summary>
        public uint OrderNumber { get; set; }

        /// <summary>
        /// Contains same order number as declared in previously provided ReceiptRequest with:
        /// - Receipt flow as ReceiptRequest
        /// - ZReport flow as ZReportRequest
        /// </summary>
        public string? OrderTaxNumber { get; set; }

        /// <summary>
        /// Filled by local client on offline variant working (CREATE_RECEIPT)
        /// </summary>
        public ulong? OfflineSessionId { get; set; }

        /// <summary>
        /// Filled by local client on offline variant working (CREATE_RECEIPT)
        /// </summary>
        public ulong? OfflineSeed { get; set; }

        /// <summary>
        /// Error code, available on ErrorText filled on any server errors, blank if response is ok
        /// </summary>
        public int? ErrorCode { get; set; } // in offline mode - null

        /// <summary>
        /// Info, available on ErrorCode filled on any server errors, blank if response is ok
        /// </summary>
        public string? ErrorText { get; set; } // in offline mode - null

        /// <summary>
        /// Document version. Should be "2".
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// To Internal Documents Model
        /// </summary>
        /// <returns></returns>
        public Internal.Models.Ticket.TicketResponse ToInternalModel()
        {
            // Field-by-field copy; OrderDateTime is derived and so is not copied.
            // The caller owns the new object; later changes to this ticket do not reach it.
            return new Internal.Models.Ticket.TicketResponse()
            {
                Id = Id,
                OrderDate = OrderDate,
                OrderTime = OrderTime,
                OrderNumber = OrderNumber,
                OrderTaxNumber = OrderTaxNumber,
                OfflineSessionId = OfflineSessionId,
                OfflineSeed = OfflineSeed,
                ErrorCode = ErrorCode,
                ErrorText = ErrorText,
                Version = Version
            };
        }
    }
}
