using System;
using System.Linq;
using AltaLia.Prro.Documents.Enums;

namespace AltaLia.Prro.Documents.Exceptions
{
	public class PrroServerException : Exception
	{
		public int HttpStatusCode { get; }

		public ErrorCode ErrorCode { get; }

		public PrroServerException(int httpStatusCode, string message) : base(message)
		{
			HttpStatusCode = httpStatusCode;
			// The code is read once here and never throws; a failed parse yields Unknown.
			ErrorCode = TryParseErrorCode(message);
		}

		private ErrorCode TryParseErrorCode(string message)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(message))
				{
					return ErrorCode.Unknown;
				}

				// Takes the last space-separated word of the first line. "Error 5\ndetails" gives
				// "5", which is ShiftNotOpened. A reply that doesn't parse, or names no defined
				// code, gives Unknown.
				return Enum.TryParse(message.Split('\n')[0].Split(' ').Last(), out ErrorCode code) && Enum.IsDefined(code) ? code : ErrorCode.Unknown;
			}
			catch { return ErrorCode.Unknown; }
		}
	}
}
