/*
 * One tax line of a Z report, holding the tax's identity (type, name, letter, percent, Sign) and
 * its turnover and sum figures. ToInternalModel copies each field into the internal model. Equals
 * and GetHashCode both go over every field, so two lines that are equal field by field also hash
 * equal.
 */
using System;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models.ZReport;
    using Internal_Types = AltaLia.Prro.Documents.Internal.Types;

    public class ZReportTax : IEquatable<ZReportTax>
    {
        /// <summary>
        /// Идентификатор налога
        /// </summary>
        public decimal Type { get; set; }

        /// <summary>
        /// Название налога
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Буквенное обозначение налога
        /// </summary>
        public string? Letter { get; set; }

        /// <summary>
        /// Процент
        /// </summary>
        public decimal Percent { get; set; }

        /// <summary>
        /// Признак НДС. False - продажи, True - покупкы
        /// </summary>
        public bool Sign { get; set; }

        /// <summary>
        /// Оборот
        /// </summary>
        public decimal Turnover { get; set; }

        /// <summary>
        /// Дисконт оборота
        /// </summary>
        public decimal TurnoverDiscount { get; set; }

        /// <summary>
        /// Оригинальная сумма
        /// </summary>
        public decimal SourceSum { get; set; }

        /// <summary>
        /// Итоговая сумма
        /// </summary>
        public decimal Sum { get; set; }

        public ZReportTax()
        { }

        /// <summary>
        /// The ! on Name only silences the nullable warning; a null Name is still passed through as
        /// null.
        /// </summary>
        public Internal.ZReportTax ToInternalModel() => new Internal.ZReportTax
        {
            Type = Type,
            Name = Name!,
            Letter = Letter,
            Percent = Percent,
            Sign = Sign,
            Turnover = Turnover,
            TurnoverDiscount = TurnoverDiscount,
            SourceSum = SourceSum,
            Sum = Sum
        };

        public bool Equals(ZReportTax? other)
        {
            if (other == null)
                return false;

            // Names and letters compare by ordinal string value and decimals by numeric value, so
            // Percent 20 and 20.00 are equal.
            return
                other.Type == Type
                && other.Name == Name
                && other.Letter == Letter
                && other.Percent == Percent
                && other.Sign == Sign
                && other.Turnover == Turnover
                && other.TurnoverDiscount == TurnoverDiscount
                && other.SourceSum == SourceSum
                && other.Sum == Sum;
        }

        public override bool Equals(object? obj) => Equals(obj as ZReportTax);

        /// <summary>
        /// Sum appears twice in the tuple, and the last three values sit in an inner tuple. Both
        /// choices only change the hash value, not which lines hash alike.
        /// </summary>
        public override int GetHashCode() => (Sum, Type, Name, Letter, Percent, Sign, Turnover, (TurnoverDiscount, SourceSum, Sum)).GetHashCode();
    }
}
