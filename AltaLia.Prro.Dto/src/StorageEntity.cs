/*
 * Holds a stored item's string id and creation time.
 */
using System;

namespace AltaLia.Prro.Dto
{
    public class StorageEntity
    {
        public string Id { get; set; }

        /// <summary>
        /// Defaults to local clock time at construction, not UTC.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.Now;
    }
}
