/*
 * Describes one row of the ZREPFUEL REMAINS list, holding a fuel name, the tank, column and faucet
 * numbers, and the remaining amount. ToViewModel copies every value except the row number onto the
 * view model.
 */
using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportFuelOperationsRemain : IIndexedObject
    {
        [XmlAttribute("ROWNUM")] public int Index { get; set; }

        [XmlElement("NAME")] public string Name { get; set; }

        /// <summary>
        /// Tank, column and faucet numbers are held as LimitedString64 rather than as integer
        /// types, unlike Index.
        /// </summary>
        [XmlElement("TANKNUM")] public LimitedString64 TankNumber { get; set; }

        [XmlElement("COLUMNNUM")] public LimitedString64 ColumnNumber { get; set; }

        [XmlElement("FAUCETNUM")] public LimitedString64 FaucetNumber { get; set; }

        [XmlElement("REMAINS")] public Decimal2 RemainsInMl { get; set; }

        /// <summary>
        /// Index is not carried over, so remains rows in the view model are ordered only by list
        /// position.
        /// </summary>
        public Documents.Models.ZReport.ZReportFuelOperationsRemain ToViewModel() => new Documents.Models.ZReport.ZReportFuelOperationsRemain
        {
            Name = Name,
            TankNumber = TankNumber,
            ColumnNumber = ColumnNumber,
            FaucetNumber = FaucetNumber,
            RemainsInMl = RemainsInMl
        };
    }
}
