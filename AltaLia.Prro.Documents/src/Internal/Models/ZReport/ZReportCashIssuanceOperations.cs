/*
 * Holds the ZREPCASH section of a Z-report, which has a sum, a commission and an order count, and
 * converts it field by field into the public view model.
 */
using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportCashIssuanceOperations
    {
        [XmlElement("SUM")] public Decimal2 Sum { get; set; }

        [XmlElement("COMMISSION")] public Decimal2 Commission { get; set; }

        /// <summary>
        /// OrdersCount is a uint value type, so XmlSerializer always writes ORDERSCNT, as 0 when it
        /// was never set.
        /// </summary>
        [XmlElement("ORDERSCNT")] public uint OrdersCount { get; set; }

        public Documents.Models.ZReport.ZReportCashIssuanceOperations ToViewModel() => new Documents.Models.ZReport.ZReportCashIssuanceOperations
        {
            Sum = Sum,
            Commission = Commission,
            OrdersCount = OrdersCount
        };
    }
}
