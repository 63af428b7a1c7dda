/*
 * Exception for a private key that fails validation, with an optional message.
 */
using System;

namespace AltaLia.Prro.Core.Exceptions
{
    public class PrivateKeyValidationException : Exception
    {
        public PrivateKeyValidationException() : base()
        {

        }

        public PrivateKeyValidationException(string message) : base(message)
        {

        }
    }
}
