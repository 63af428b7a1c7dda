/*
 * Serves as the root of the Z-report XML, since XmlSerializer maps the ZREP element onto this
 * class and each child element onto its own section model. ToViewModel walks that tree and asks
 * each section to convert itself, so the whole public model is built in one call.
 */
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    [XmlRoot(ElementName = "ZREP")]
    public class ZReportContent
    {
        /// <summary>
        /// This is a public field rather than a property, and XmlSerializer still writes it as the
        /// xsi:noNamespaceSchemaLocation attribute on ZREP. It defaults to zrep01.xsd and is not
        /// passed to the view model.
        /// </summary>
        [XmlAttribute("noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string NoNamespaceSchemaLocation = "zrep01.xsd";

        [XmlElement("ZREPHEAD")] public ZReportHead Head { get; set; }

        /// <summary>
        /// Sales and refunds share the ZReportPay shape and differ only by element name.
        /// </summary>
        [XmlElement("ZREPREALIZ")] public ZReportPay Sales { get; set; }

        [XmlElement("ZREPRETURN")] public ZReportPay Refunds { get; set; }

        [XmlElement("ZREPCASH")] public ZReportCashIssuanceOperations CashIssuanceOperations { get; set; }

        [XmlElement("ZREPVAL")] public ZReportCurrencyExchangeOperations CurrencyExchangeOperations { get; set; }

        [XmlElement("ZREPFUEL")] public ZReportFuelOperations FuelOperations { get; set; }

        [XmlElement("ZREPBODY")] public ZReportBody Body { get; set; }

        /// <summary>
        /// Head is dereferenced directly, so a missing ZREPHEAD makes this throw
        /// NullReferenceException, while every other absent section simply becomes null.
        /// </summary>
        public Documents.Models.ZReport.ZReportContent ToViewModel() => new Documents.Models.ZReport.ZReportContent
        {
            Head = Head.ToViewModel(),
            Sales = Sales?.ToViewModel(),
            Refunds = Refunds?.ToViewModel(),
            CashIssuanceOperations = CashIssuanceOperations?.ToViewModel(),
            CurrencyExchangeOperations = CurrencyExchangeOperations?.ToViewModel(),
            FuelOperations = FuelOperations?.ToViewModel(),
            Body = Body?.ToViewModel()
        };
    }
}
