using System;
using AltaLia.Prro.Documents.Models.ZReport;

namespace AltaLia.Prro.Core.Models.PeriodicReport
{
    /// <summary>
    /// Totals for a single shift report. Example: sales 1000 and refunds 150 give a TotalSum of
    /// 850.
    /// </summary>
    public class ZReportTotals
    {
        /// <summary>
        /// Фискальный номер z-отчета
        /// </summary>
        public string ZReportFiscalNumber { get; set; }

        /// <summary>
        /// Дата и время создания z-отчета 
        /// </summary>
        public DateTime? ZReportCreatedAt { get; set; }

        /// <summary>
        /// Сумма продаж за смену
        /// </summary>
        public decimal SalesSum { get; set; }

        /// <summary>
        /// Сумма возвратов за смену
        /// </summary>
        public decimal RefundsSum { get; set; }

        /// <summary>
        /// Итого (за смену)
        /// </summary>
        public decimal TotalSum => SalesSum - RefundsSum;
    }
}
