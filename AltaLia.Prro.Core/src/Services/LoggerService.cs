/*
 * Wraps an injected ILogger, prefixing each message with the current UTC time and sending it to
 * the logging call that matches the requested level. The exception overloads first pass the
 * exception through ExceptionUtils.ExtractInnerException, then log its message and stack trace at
 * Error level through the string overload.
 */
using Microsoft.Extensions.Logging;
using AltaLia.Prro.Core.Utils;
using System;

namespace AltaLia.Prro.Core.Services
{
    public class LoggerService : ILoggerService
    {
        private readonly ILogger<LoggerService> _logger;

        public LoggerService(ILogger<LoggerService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// LogLevel.None, the default, and any level not listed here, such as Information, fall
        /// through to LogInformation, so leaving out the level still writes output.
        /// </summary>
        public void Log(string message, LogLevel logLevel = LogLevel.None)
        {
            // Every branch builds the same timestamp-prefixed text with a trailing newline; only
            // the logger method differs.
            switch (logLevel)
            {
                case LogLevel.Critical:
                    _logger.LogCritical(string.Format("{0}: {1}\n", DateTime.UtcNow, message));
                    break;
                case LogLevel.Trace:
                    _logger.LogTrace(string.Format("{0}: {1}\n", DateTime.UtcNow, message));
                    break;
                case LogLevel.Warning:
                    _logger.LogWarning(string.Format("{0}: {1}\n", DateTime.UtcNow, message));
                    break;
                case LogLevel.Debug:
                    _logger.LogDebug(string.Format("{0}: {1}\n", DateTime.UtcNow, message));
                    break;
                case LogLevel.Error:
                    _logger.LogError(string.Format("{0}: {1}\n", DateTime.UtcNow, message));
                    break;
                case LogLevel.None:
                default:
                    _logger.LogInformation(string.Format("{0}: {1}\n", DateTime.UtcNow, message));
                    break;
            }
        }

        public void Log(Exception ex)
        {
            var exception = ExceptionUtils.ExtractInnerException(ex);

            Log($"Exception - {exception.Message}\nStack trace - {exception.StackTrace}\n", LogLevel.Error);
        }

        /// <summary>
        /// repeatCount is only written into the message text; it changes neither the level nor how
        /// often anything is logged.
        /// </summary>
        public void Log(Exception ex, int repeatCount)
        {
            var exception = ExceptionUtils.ExtractInnerException(ex);

            Log($"Exception - {exception.Message}\nRepeatCount - {repeatCount}\nStack trace - {exception.StackTrace}\n", LogLevel.Error);
        }
    }
}
