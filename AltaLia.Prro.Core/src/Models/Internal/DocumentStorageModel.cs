/*
 * Pairs a stored document's file name and Guid with the tax service response report linked to it.
 */
using System;
using AltaLia.Prro.Documents.Internal.Models.XmlForms;
using AltaLia.Prro.Documents.Internal.Models.XmlForms.Body;

namespace AltaLia.Prro.Core.Models.Internal
{
    public class DocumentStorageModel
    {
        public string FileName { get; set; }

        public Guid Id { get; set; }

        public BaseTaxReport<TaxResponseBody> Response { get; set; }
    }
}
