/*
 * Carries one restore status update for a registrar, identified by fiscal number, with progress, a
 * message and errors keyed by string.
 */
using AltaLia.Prro.Core.Enums;
using System.Collections.Generic;

namespace AltaLia.Prro.Core.Models
{
    public class ProgressStatusModel
    {
        public RestoreStatusType StatusType { get; set; }

        public long PrroFiscalNumber { get; set; }

        public int StatusProgress { get; set; }

        public string StatusMessage { get; set; }

        /// <summary>
        /// Starts empty rather than null, so entries can be added at once.
        /// </summary>
        public Dictionary<string, string> Errors { get; set; } = new Dictionary<string, string>();
    }
}
