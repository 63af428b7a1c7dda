/*
 * Exception raised when offline work is requested but is disabled for the registrar; the
 * parameterless form uses a fixed message.
 */
using System;

namespace AltaLia.Prro.Core.Exceptions
{
    public class OfflineNotSupportedException : Exception
    {
        public OfflineNotSupportedException() : base("Working in offline mode is disabled for this program registrar")
        {
            
        }

        public OfflineNotSupportedException(string message) : base(message)
        {
            
        }
    }
}
