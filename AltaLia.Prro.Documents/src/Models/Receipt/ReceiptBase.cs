/*
 * Maps a public receipt onto its internal counterpart. Each section (head, total, payments, taxes,
 * Ptks, body lines) is converted by its own ToInternalModel. The list sections are projected item
 * by item and then cast to IndexedList form.
 */
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Models;

using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    public class ReceiptBase : IRegistrarEntry
    {
        public IRegistrarEntryHead Head { get; set; }

        public ReceiptTotal Total { get; set; }

        public List<ReceiptPayItem> Pay { get; set; }

        public List<ReceiptTaxItem> Tax { get; set; }

        public ReceiptPtks Ptks { get; set; }

        public List<ReceiptBodyItem> Body { get; set; }

        /// <summary>
        /// Head is typed as the interface but cast to ReceiptHead, so any other IRegistrarEntryHead
        /// implementation throws InvalidCastException. A null Head, Total or Ptks gives a null
        /// section, not an exception.
        /// </summary>
        public Internal.Models.Receipt.ReceiptBase ToInternalModel()
        {
            return new Internal.Models.Receipt.ReceiptBase()
            {
                Head = ((ReceiptHead)Head)?.ToInternalModel(),
                Total = Total?.ToInternalModel(),
                Pay = (IndexedList<Internal.Models.Receipt.ReceiptPayItem>)Pay?.Select(x => x.ToInternalModel()).ToList(),
                Tax = (IndexedList<Internal.Models.Receipt.ReceiptTaxItem>)Tax?.Select(x => x.ToInternalModel()).ToList(),
                Ptks = Ptks?.ToInternalModel(),
                Body = (IndexedList<Internal.Models.Receipt.ReceiptBodyItem>)Body?.Select(x => x.ToInternalModel()).ToList()
            };
        }
    }
}
