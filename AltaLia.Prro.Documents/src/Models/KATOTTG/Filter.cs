using AltaLia.Prro.Documents.Enums;

namespace AltaLia.Prro.Documents.Models.KATOTTG
{
    /// <summary>
    /// Query of the KATOTTG service: one page of the codes of a level or of a parent's children.
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// Level of the codes asked for; null asks for no level.
        /// </summary>
        public TerritoryLevel? Level { get; set; }

        /// <summary>
        /// Page number, from 1.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Codes per page.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Code whose children are asked for.
        /// </summary>
        public string ParentCode { get; set; }
    }
}
