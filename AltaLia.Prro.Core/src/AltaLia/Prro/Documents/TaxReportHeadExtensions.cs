using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using AltaLia.Prro.Documents.Internal.Models.XmlForms;

namespace AltaLia.Prro.Documents
{
    /// <summary>
    /// The file name a tax form travels under to the tax office.
    /// </summary>
    public static class TaxReportHeadExtensions
    {
        /// <summary>
        /// The form's file name, made from its head: C_REG(2) C_RAJ(2) TIN(10) C_DOC(3) C_DOC_SUB(3)
        /// C_DOC_VER(2) C_DOC_STAN(1) C_DOC_TYPE(2) C_DOC_CNT(7) PERIOD_TYPE(1) PERIOD_MONTH(2)
        /// PERIOD_YEAR(4) C_STI_ORIG(4), numbers zero-padded, then ".XML"; e.g.
        /// 26591234567890J1316604101000000151220252659.XML.
        /// </summary>
        public static string GetFileName<TCodeType>(this TaxReportHead<TCodeType> head)
        {
            return $"{(int)head.RegionCode:00}{(int)head.DistrictCode:00}{((string)head.TIN ?? string.Empty).PadLeft(10, '0')}"
                   + $"{XmlName(head.Code)}{XmlName(head.SubType).PadLeft(3, '0')}{XmlName(head.Version).PadLeft(2, '0')}"
                   + $"{XmlName(head.DocumentStan)}{head.DocumentNumberInPeriod:00}{head.DocumentCNT:0000000}"
                   + $"{XmlName(head.PeriodType)}{(int)head.ReportingMonth:00}{(int)head.ReportingYear:0000}"
                   + $"{((string)head.RecipientCode ?? string.Empty).PadLeft(4, '0')}.XML";
        }

        /// <summary>
        /// The enum value as written to the form's XML (its XmlEnum name).
        /// </summary>
        private static string XmlName<T>(T value)
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                       .Where(f => Equals(f.GetValue(null), value))
                       .Select(f => f.GetCustomAttribute<XmlEnumAttribute>()?.Name)
                       .FirstOrDefault(n => n != null)
                   ?? Convert.ToString(value);
        }
    }
}
