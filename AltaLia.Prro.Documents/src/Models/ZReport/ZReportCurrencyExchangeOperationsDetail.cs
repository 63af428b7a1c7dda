namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Per-currency exchange turnover. Sums are split by foreign and national currency, and each
    /// operation type has a matching cancelled ("Storno") counterpart.
    /// </summary>
    public class ZReportCurrencyExchangeOperationsDetail
    {
        /// <summary>
        /// unique code of banknotes
        /// </summary>
        public decimal CurrencyNumber { get; set; }
        
        /// <summary>
        /// currency code according to ISO standard
        /// </summary>
        public uint CurrencyCode { get; set; }
        
        /// <summary>
        /// currency code in letters
        /// </summary>
        public string CurrencySymbolicCode { get; set; }
        
        /// <summary>
        /// currency names
        /// </summary>
        public string CurrencyName { get; set; }

        /// <summary>
        /// exchange rate for purchase
        /// </summary>
        public string CourseBuy { get; set; }
        
        /// <summary>
        /// exchange rate for sale
        /// </summary>
        public string CourseSell { get; set; }
        
        /// <summary>
        /// exchange rate for the nominal value of banknotes
        /// </summary>
        public string CourseRegulator { get; set; }
        
        /// <summary>
        /// the amount received in foreign currency
        /// </summary>

        public decimal SumBuyForeign { get; set; }
        
        /// <summary>
        /// the amount of sales in foreign currency
        /// </summary>
        public decimal SumSellForeign { get; set; }
        
        /// <summary>
        /// the amount received in national currency
        /// </summary>
        public decimal SumBuyNational { get; set; }

        /// <summary>
        /// the amount of sales in national currency
        /// </summary>
        public decimal SumSellNational { get; set; }
        
        /// <summary>
        /// the amount of revoked operations for the acceptance of currency in foreign currency
        /// </summary>
        public decimal SumStornoBuyForeign { get; set; }
        
        /// <summary>
        /// the amount of canceled sales operations in foreign currency
        /// </summary>
        public decimal SumStornoSellForeign { get; set; }
        
        /// <summary>
        /// the amount of canceled operations for the acceptance of currency in national currency
        /// </summary>
        public decimal SumStornoBuyNational { get; set; }
        
        /// <summary>
        /// the amount of Canceled Sales Transactions in National Currency
        /// </summary>
        public decimal SumStornoSellNational { get; set; }

        /// <summary>
        /// the amount of currency converted into foreign currency
        /// </summary>
        public decimal SumConvertationInForeign { get; set; }

        /// <summary>
        ///  the amount of currency converted from foreign currency
        /// </summary>
        public decimal SumConvertationOutForeign { get; set; }
        
        /// <summary>
        /// the amount of unused currency issued in foreign currency
        /// </summary>
        public decimal SumUnusedOutForeign { get; set; }

        /// <summary>
        /// the amount of the unused currency received in national currency
        /// </summary>
        public decimal SumUnusedInNational { get; set; }
        
        /// <summary>
        /// service fee
        /// </summary>
        public decimal Commission { get; set; }

        /// <summary>
        /// the amount received in advance in foreign currency
        /// </summary>
        public decimal InAdvance { get; set; }

        /// <summary>
        /// the amount accepted as an attachment in foreign currency
        /// </summary>
        public decimal InAttach { get; set; }

        /// <summary>
        /// the amount of the issued currency in foreign currency
        /// </summary>
        public decimal SurrCollection { get; set; }

        /// <summary>
        /// the amount of canceled unused currency issued in foreign currency
        /// </summary>
        public decimal SumStornoUnusedOutForeign { get; set; }

        /// <summary>
        /// the amount of canceled unused currency received in national currency
        /// </summary>
        public decimal SumStornoUnusedInNational { get; set; }

        /// <summary>
        /// the amount of canceled conversions into foreign currency
        /// </summary>
        public decimal SumStornoConvertationInForeign { get; set; }

        /// <summary>
        /// the amount of canceled conversions from foreign currency
        /// </summary>
        public decimal SumStornoConvertationOutForeign { get; set; }

        /// <summary>
        /// canceled service fee
        /// </summary>
        public decimal StornoCommission { get; set; }

        /// <summary>
        /// currency code according to ISO standard
        /// </summary>
        public string CrossCourseCodeForeign { get; set; }

        /// <summary>
        /// currency code in letters
        /// </summary>
        public string CrossCourseSymbolicCodeForeign { get; set; }

        /// <summary>
        /// cross exchange rate
        /// </summary>
        public string CrossCourseForeign { get; set; }

        /// <summary>
        /// A field-for-field copy with no conversion. When a field is added to this class, it has
        /// to be added to this mapping as well.
        /// </summary>
        public Internal.ZReport.ZReportCurrencyExchangeOperationsDetail ToInternalModel() =>
            new Internal.ZReport.ZReportCurrencyExchangeOperationsDetail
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
                CrossCourseForeign = CrossCourseForeign,
            };
    }
}
