/*
 * Unwraps exceptions whose message is just the placeholder checked below, ignoring case. It
 * recurses until it reaches another message or an exception with no inner one.
 */
using System;

namespace AltaLia.Prro.Core.Utils
{
    public static class ExceptionUtils
    {
        public static Exception ExtractInnerException(this Exception ex)
        {
            if (!ex.Message.Equals("see inner exception", StringComparison.InvariantCultureIgnoreCase) ||
                ex.InnerException == null)
            {
                return ex;
            }

            return ex.InnerException.ExtractInnerException();
        }
    }
}
