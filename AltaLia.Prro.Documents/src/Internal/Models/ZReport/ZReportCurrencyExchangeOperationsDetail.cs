/*
 * Describes one currency row of the ZREPVAL DETAILS list. It holds the currency's number, code,
 * symbolic code and name; buy, sell and regulator courses; bought and sold sums on the foreign and
 * national side; their storno counterparts; conversion and unused sums; commissions; and
 * cross-course data. ToViewModel copies every value except the row number onto the view model.
 */
using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportCurrencyExchangeOperationsDetail : IIndexedObject
    {
        /// <summary>
        /// Index is written as the ROWNUM attribute to satisfy IIndexedObject. ToViewModel does not
        /// copy it, so in the view model a row is identified only by its position in the list.
        /// </summary>
        [XmlAttribute("ROWNUM")] public int Index { get; set; }

        /// <summary>
        /// The currency number uses Decimal0, unlike the Decimal2 sums below, while CurrencyCode is
        /// a plain uint that is always written, even as 0.
        /// </summary>
        [XmlElement("VALNUM")] public Decimal0 CurrencyNumber { get; set; }

        [XmlElement("VALCD")] public uint CurrencyCode { get; set; }

        [XmlElement("VALSYMCD")] public LimitedString64 CurrencySymbolicCode { get; set; }

        /// <summary>
        /// CurrencyName is a plain string with no length-limited type, unlike the symbolic code,
        /// and XmlSerializer leaves out VALNM when it is null.
        /// </summary>
        [XmlElement("VALNM")] public string CurrencyName { get; set; }

        /// <summary>
        /// All three courses are held as LimitedString64 rather than as a numeric type like the
        /// sums.
        /// </summary>
        [XmlElement("COURSEBUY")] public LimitedString64 CourseBuy { get; set; }

        [XmlElement("COURSESELL")] public LimitedString64 CourseSell { get; set; }

        [XmlElement("COURSEREG")] public LimitedString64 CourseRegulator { get; set; }

        /// <summary>
        /// Sums come in pairs, with the VALI-suffixed elements holding the Foreign properties and
        /// the VALN-suffixed elements holding the National ones.
        /// </summary>
        [XmlElement("BUYVALI")] public Decimal2 SumBuyForeign { get; set; }

        [XmlElement("SELLVALI")] public Decimal2 SumSellForeign { get; set; }

        [XmlElement("BUYVALN")] public Decimal2 SumBuyNational { get; set; }

        [XmlElement("SELLVALN")] public Decimal2 SumSellNational { get; set; }

        /// <summary>
        /// The storno fields mirror the buy, sell, unused, conversion and commission fields by
        /// adding a STOR prefix to the same element name.
        /// </summary>
        [XmlElement("STORBUYVALI")] public Decimal2 SumStornoBuyForeign { get; set; }

        [XmlElement("STORSELLVALI")] public Decimal2 SumStornoSellForeign { get; set; }

        [XmlElement("STORBUYVALN")] public Decimal2 SumStornoBuyNational { get; set; }

        [XmlElement("STORSELLVALN")] public Decimal2 SumStornoSellNational { get; set; }

        [XmlElement("CINVALI")] public Decimal2 SumConvertationInForeign { get; set; }

        [XmlElement("COUTVALI")] public Decimal2 SumConvertationOutForeign { get; set; }

        [XmlElement("UNUSVALI")] public Decimal2 SumUnusedOutForeign { get; set; }

        [XmlElement("UNUSVALN")] public Decimal2 SumUnusedInNational { get; set; }

        [XmlElement("COMMISSION")] public Decimal2 Commission { get; set; }

        /// <summary>
        /// Each row carries its own InAdvance, InAttach and SurrCollection values, while the parent
        /// section holds the TOTAL-prefixed counterparts.
        /// </summary>
        [XmlElement("INADVANCE")] public Decimal2 InAdvance { get; set; }

        [XmlElement("INATTACH")] public Decimal2 InAttach { get; set; }

        [XmlElement("SURRCOLLECTION")] public Decimal2 SurrCollection { get; set; }

        [XmlElement("STORUNUSVALI")] public Decimal2 SumStornoUnusedOutForeign { get; set; }

        [XmlElement("STORUNUSVALN")] public Decimal2 SumStornoUnusedInNational { get; set; }

        [XmlElement("STORCINVALI")] public Decimal2 SumStornoConvertationInForeign { get; set; }

        [XmlElement("STORCOUTVALI")] public Decimal2 SumStornoConvertationOutForeign { get; set; }

        [XmlElement("STORCOMMISSION")] public Decimal2 StornoCommission { get; set; }

        /// <summary>
        /// The cross-course fields are LimitedString64 like the other courses. The code element is
        /// VALCRCD rather than the CROSS prefix the other two use.
        /// </summary>
        [XmlElement("VALCRCD")] public LimitedString64 CrossCourseCodeForeign { get; set; }

        [XmlElement("CROSSSYMCD")] public LimitedString64 CrossCourseSymbolicCodeForeign { get; set; }

        [XmlElement("CROSSCOURSE")] public LimitedString64 CrossCourseForeign { get; set; }

        /// <summary>
        /// This is a plain one-to-one assignment of every property except Index, so a new field
        /// needs both an XmlElement name above and a matching view model property here.
        /// </summary>
        public Documents.Models.ZReport.ZReportCurrencyExchangeOperationsDetail ToViewModel() => new Documents.Models.ZReport.ZReportCurrencyExchangeOperationsDetail
        {
            CurrencyNumber = CurrencyNumber,
            CurrencyCode = CurrencyCode,
            CurrencySymbolicCode = CurrencySymbolicCode,
            CurrencyName = CurrencyName,
            CourseBuy = CourseBuy,
            CourseSell = CourseSell,
            CourseRegulator = CourseRegulator,
            SumBuyForeign = SumBuyForeign,
            SumSellForeign = SumSellForeign,
            SumBuyNational = SumBuyNational,
            SumSellNational = SumSellNational,
            SumStornoBuyForeign = SumStornoBuyForeign,
            SumStornoSellForeign = SumStornoSellForeign,
            SumStornoBuyNational = SumStornoBuyNational,
            SumStornoSellNational = SumStornoSellNational,
            SumConvertationInForeign = SumConvertationInForeign,
            SumConvertationOutForeign = SumConvertationOutForeign,
            SumUnusedOutForeign = SumUnusedOutForeign,
            SumUnusedInNational = SumUnusedInNational,
            Commission = Commission,
            InAdvance = InAdvance,
            InAttach = InAttach,
            SurrCollection = SurrCollection,
            SumStornoUnusedOutForeign = SumStornoUnusedOutForeign,
            SumStornoUnusedInNational = SumStornoUnusedInNational,
            SumStornoConvertationInForeign = SumStornoConvertationInForeign,
            SumStornoConvertationOutForeign = SumStornoConvertationOutForeign,
            StornoCommission = StornoCommission,
            CrossCourseCodeForeign = CrossCourseCodeForeign,
            CrossCourseSymbolicCodeForeign = CrossCourseSymbolicCodeForeign,
            CrossCourseForeign = CrossCourseForeign
        };
    }
}
