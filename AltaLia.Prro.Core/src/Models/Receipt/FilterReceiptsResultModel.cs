using AltaLia.Prro.Documents.Interfaces;
using System.Collections.Generic;

namespace AltaLia.Prro.Core.Models.Receipt
{
    /// <summary>
    /// Результат выборки документов на сервере
    /// </summary>
    public class FilterReceiptsResultModel : FilterReceiptsModel
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public FilterReceiptsResultModel()
        {
            // Starts empty so callers can add entries without a null check.
            RegistrarEntries = new List<IRegistrarEntry>();
            TotalCount = 0;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="filter">Фильтр документов</param>
        public FilterReceiptsResultModel(FilterReceiptsModel filter)
        {
            RegistrarEntries = new List<IRegistrarEntry>();
            TotalCount = 0;
            // CompanyId, OnlyFiscalDocuments and DocumentTypes are not copied from the filter.
            FiscalNumberPart = filter.FiscalNumberPart;
            RegistrarFiscalNumbers = filter.RegistrarFiscalNumbers;
            From = filter.From;
            To = filter.To;
            Skip = filter.Skip;
            Take = filter.Take;
        }

        /// <summary>
        /// Результат выборки
        /// </summary>
        public List<IRegistrarEntry> RegistrarEntries { get; set; }

        /// <summary>
        /// Число найденных документов на сервере
        /// </summary>
        public int TotalCount { get; set; }
    }
}
