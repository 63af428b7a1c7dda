/*
 * An ArgumentException raised for a limit; its constructors pass the message, parameter name and
 * inner exception to the base unchanged.
 */
using System;

namespace AltaLia.Prro.Documents.Internal.Models.Exceptions
{
	public class LimitException : ArgumentException
	{
		public LimitException() { }

		public LimitException(string message, string parameterName) : base(message, parameterName) { }

		public LimitException(string message, string parameterName, Exception innerException) : base(message, parameterName, innerException) { }
	}
}
