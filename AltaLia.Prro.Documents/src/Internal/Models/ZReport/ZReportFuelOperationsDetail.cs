/*
 * Describes one fuel row in the ZREPFUEL DETAILS list, with its name, accepted amount, sold
 * volumes, cost, remains and a nested PAYFORMS list. ToViewModel copies the values and converts
 * each nested payment row.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportFuelOperationsDetail : IIndexedObject
    {
        [XmlAttribute("ROWNUM")] public int Index { get; set; }

        [XmlElement("NAME")] public string Name { get; set; }

        [XmlElement("ACCEPTED")] public Decimal2 Accepted { get; set; }

        [XmlElement("REALIZVOL")] public Decimal2 VolumeInMl { get; set; }

        [XmlElement("REALIZPRK")] public Decimal2 VolumeInMlDuringVerification { get; set; }

        [XmlElement("REALIZCOST")] public Decimal2 Cost { get; set; }

        /// <summary>
        /// The element is also named REMAINS, like the sibling list in ZReportFuelOperations, but
        /// here it is a single Decimal2 value.
        /// </summary>
        [XmlElement("REMAINS")] public Decimal2 Remains { get; set; }

        /// <summary>
        /// This list is nested inside a row, and its ROW elements carry their own ROWNUM, separate
        /// from this row's ROWNUM.
        /// </summary>
        [XmlArray("PAYFORMS")]
        [XmlArrayItem(typeof(ZReportFuelPayForm), ElementName = "ROW")]
        public IndexedList<ZReportFuelPayForm> PayForms { get; set; }

        /// <summary>
        /// Index is dropped, and a null PayForms list stays null in the view model.
        /// </summary>
        public Documents.Models.ZReport.ZReportFuelOperationsDetail ToViewModel() => new Documents.Models.ZReport.ZReportFuelOperationsDetail
        {
            Name = Name,
            Accepted = Accepted,
            VolumeInMl = VolumeInMl,
            VolumeInMlDuringVerification = VolumeInMlDuringVerification,
            Cost = Cost,
            Remains = Remains,
            PayForms = PayForms?.Select(x => x.ToViewModel()).ToList()
        };
    }
}
