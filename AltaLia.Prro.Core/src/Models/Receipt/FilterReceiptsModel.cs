/*
 * Receipt search filter that adds a fiscal number fragment, skip and take paging, and document
 * types to the base filter.
 */
using AltaLia.Prro.Dto.Enums;
using System.Collections.Generic;

namespace AltaLia.Prro.Core.Models.Receipt
{
    public class FilterReceiptsModel : BaseFilterReceiptsModel
    {
        public string FiscalNumberPart { get; set; }

        public int Skip { get; set; }

        public int Take { get; set; }

        public List<XmlEntityType> DocumentTypes { get; set; }

        public FilterReceiptsModel()
        {
        }

        public FilterReceiptsModel(BaseFilterReceiptsModel baseFilterReceiptsModel)
            : base(baseFilterReceiptsModel)
        {
            // Building from a base filter gives an unpaged query that skips nothing and takes up
            // to int.MaxValue. FiscalNumberPart and DocumentTypes stay null.
            Skip = 0;
            Take = int.MaxValue;
        }
    }
}
