/*
 * Answers to a document request, written in XML as the digits 0 to 4.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum DocumentRequestResultCode
	{
		[XmlEnum("0")]
		Ok,

		[XmlEnum("1")]
		OnlineDocumentAbsent,

		[XmlEnum("2")]
		OfflineNumberReserved,

		[XmlEnum("3")]
		OfflineNumberNotReserved,

		[XmlEnum("4")]
		TransactionsRegistrarNotRegistered
	}
}
