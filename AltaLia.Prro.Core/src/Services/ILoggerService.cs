using System;
using Microsoft.Extensions.Logging;

namespace AltaLia.Prro.Core.Services
{
    /// <summary>
    /// The library's log (implemented by LoggerService over ILogger).
    /// </summary>
    public interface ILoggerService
    {
        /// <summary>
        /// Writes a message at the given level (None writes at Information).
        /// </summary>
        void Log(string message, LogLevel logLevel = LogLevel.None);

        /// <summary>
        /// Writes an exception's message and stack trace at Error level.
        /// </summary>
        void Log(Exception ex);

        /// <summary>
        /// Writes an exception with the number of the try it failed on, at Error level.
        /// </summary>
        void Log(Exception ex, int repeatCount);
    }
}
