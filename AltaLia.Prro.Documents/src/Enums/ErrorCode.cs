/*
 * Server error codes, written in XML as their numbers. Unknown sits at int.MinValue, far below the
 * 0 to 12 range the other members use.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum ErrorCode
	{
		[XmlEnum("-2147483648")]
		Unknown = int.MinValue,

		[XmlEnum("0")]
		Ok = 0,

		/// <summary>
		/// Implicit values continue from Ok, so each member matches its XmlEnum text; inserting a
		/// member here would shift all later ones.
		/// </summary>
		[XmlEnum("1")]
		TransactionsRegistrarAbsent,

		[XmlEnum("2")]
		OperatorAccessToTransactionsRegistrarNotGranted,

		[XmlEnum("3")]
		InvalidTin,

		[XmlEnum("4")]
		ShiftAlreadyOpened,

		[XmlEnum("5")]
		ShiftNotOpened,

		[XmlEnum("6")]
		LastDocumentMustBeZRep,

		[XmlEnum("7")]
		CheckLocalNumberInvalid,

		[XmlEnum("8")]
		ZRepAlreadyRegistered,

		[XmlEnum("9")]
		DocumentValidationError,

		[XmlEnum("10")]
		PackageValidationError,

		[XmlEnum("11")]
		InvalidQueryParameter,

		[XmlEnum("12")]
		CryptographyError,

		/// <summary>Alias of Ok (no XmlEnum: it writes Ok's code).</summary>
		NoError = Ok
	}
}
