using System;
using System.Collections.Generic;

namespace AltaLia.Prro.Core.Models.Receipt
{
    public class BaseFilterReceiptsModel
    {
        public List<long> RegistrarFiscalNumbers { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }

        //Явно указать компанию для которой осуществляется поиск (баг при запросе с сервера)
        public string CompanyId { get; set; }

        /// <summary>
        /// Если true, то нефискальные чеки не возвращаются
        /// </summary>
        /// <remarks>Оставлено для совместимости</remarks>
        public bool OnlyFiscalDocuments { get; set; }

        /// <summary>
        /// Leaves every filter field null or default, meaning no restriction.
        /// </summary>
        public BaseFilterReceiptsModel()
        {
        }

        /// <summary>
        /// A null source gives an empty filter; the number list is shared with the source, not
        /// copied, and OnlyFiscalDocuments is not carried over.
        /// </summary>
        public BaseFilterReceiptsModel(BaseFilterReceiptsModel baseFilterReceiptsModel)
        {
            RegistrarFiscalNumbers = baseFilterReceiptsModel?.RegistrarFiscalNumbers;
            From = baseFilterReceiptsModel?.From;
            To = baseFilterReceiptsModel?.To;
            CompanyId = baseFilterReceiptsModel?.CompanyId;
        }
    }
}
