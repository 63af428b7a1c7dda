using System;
using System.Data.Common;

namespace AltaLia.Prro.Dto.Exceptions
{
    /// <summary>
    /// A document could not be stored. It is a DbException, so that the registrar does not send
    /// an already fiscalised document again.
    /// </summary>
    public class DatabaseException : DbException
    {
        public DatabaseException(string message) : base(message)
        {
        }

        public DatabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
