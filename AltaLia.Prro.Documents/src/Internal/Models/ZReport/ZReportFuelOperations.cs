/*
 * Groups the ZREPFUEL section of a Z-report into a DETAILS list of ZReportFuelOperationsDetail
 * rows and a REMAINS list of ZReportFuelOperationsRemain rows, each written as ROW children. It
 * converts both lists row by row into the view model.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportFuelOperations
    {
        [XmlArray("DETAILS")]
        [XmlArrayItem(typeof(ZReportFuelOperationsDetail), ElementName = "ROW")]
        public IndexedList<ZReportFuelOperationsDetail> Details { get; set; }

        [XmlArray("REMAINS")]
        [XmlArrayItem(typeof(ZReportFuelOperationsRemain), ElementName = "ROW")]
        public IndexedList<ZReportFuelOperationsRemain> Remains { get; set; }

        /// <summary>
        /// Null lists stay null rather than becoming empty, and row order is kept.
        /// </summary>
        public Documents.Models.ZReport.ZReportFuelOperations ToViewModel() => new Documents.Models.ZReport.ZReportFuelOperations
        {
            Details = Details?.Select(x => x.ToViewModel()).ToList(),
            Remains = Remains?.Select(x => x.ToViewModel()).ToList()
        };
    }
}
