using System.Collections.Generic;
using System.Collections.ObjectModel;
using AltaLia.Prro.Documents.Interfaces;

namespace AltaLia.Prro.Documents.Internal.Models
{
    /// <summary>
    /// The rows of a table of the fiscal XML. Made from a list, it numbers the rows' Index
    /// (ROWNUM) from 1 in list order.
    /// </summary>
    public class IndexedList<T> : Collection<T> where T : IIndexedObject
    {
        /// <summary>
        /// An empty list (for XmlSerializer).
        /// </summary>
        public IndexedList()
        {
        }

        /// <summary>
        /// Takes the items of a list and numbers their Index from 1.
        /// </summary>
        public IndexedList(IList<T> items)
            : base(new List<T>(items))
        {
            for (var i = 0; i < Count; i++)
            {
                this[i].Index = i + 1;
            }
        }

        /// <summary>
        /// Takes the items of a list and numbers their Index from 1; a null or empty list gives null,
        /// so an empty table writes no element (as one read back from XML, where it comes as empty).
        /// </summary>
        public static implicit operator IndexedList<T>(List<T> items) => items == null || items.Count == 0 ? null : new IndexedList<T>(items);
    }
}
