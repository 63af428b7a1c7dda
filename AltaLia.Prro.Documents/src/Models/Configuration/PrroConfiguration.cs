using System;
using System.Collections.Generic;

namespace AltaLia.Prro.Documents.Models.Configuration
{
    /// <summary>
    /// Settings of the library, registered as one instance and filled by the host's configure
    /// action (defaults come from Startup in AltaLia.Prro.Core).
    /// </summary>
    public class PrroConfiguration
    {
        /// <summary>
        /// The address of the fiscal server (base address of the fiscal HTTP client).
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// Root folder for the library's files.
        /// </summary>
        public string StorageRootPath { get; set; }

        /// <summary>
        /// Longest time one offline session may last.
        /// </summary>
        public TimeSpan SingleOfflineMaxTime { get; set; }

        /// <summary>
        /// Most receipts one offline session may hold.
        /// </summary>
        public int SingleOfflineReceiptsMaxCount { get; set; }

        /// <summary>
        /// Longest time offline sessions may last in one month, together.
        /// </summary>
        public TimeSpan MonthlyOfflineMaxTime { get; set; }

        /// <summary>
        /// The address of the KATOTTG (territorial codes) service.
        /// </summary>
        public string KATOTTGServerUrl { get; set; }

        /// <summary>
        /// The address of the tax office's SOAP gate (registration forms and their receipts).
        /// </summary>
        public string GateServerUrl { get; set; }

        /// <summary>
        /// Whether requests to the fiscal server are sent gzip-compressed.
        /// </summary>
        public bool UseGZip { get; set; }

        /// <summary>
        /// Hook that loads a native library by name on Android, passed to the signing library
        /// when it is created; null elsewhere.
        /// </summary>
        public Action<string> AndroidSpecificLoadLibrary { get; set; }

        /// <summary>
        /// Loads the list of valid UKTZED codes (passed to UktzedValidator.Initialize).
        /// </summary>
        public Func<List<string>> LoadUktzedDelegate { get; set; }
    }
}
