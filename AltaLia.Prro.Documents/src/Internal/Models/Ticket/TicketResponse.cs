/*
 * Maps the TICKET root element: a UID, order date, time and number, a tax number, optional offline
 * session and seed values, an optional error code and text, and a version. ToViewModel copies
 * every mapped property into the public view model. The schema location field is not copied.
 */
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.Ticket
{
	[Serializable]
	[XmlRoot(ElementName = "TICKET")]
	public class TicketResponse
	{
		/// <summary>
		/// XmlSerializer reads UID as a Guid, so text that is not in Guid form makes
		/// deserialization fail.
		/// </summary>
		[XmlElement("UID")]
		public Guid Id { get; set; }

		[XmlElement("ORDERDATE")]
		public OrderDate OrderDate { get; set; }

		[XmlElement("ORDERTIME")]
		public OrderTime OrderTime { get; set; }

		[XmlElement("ORDERNUM")]
		public uint OrderNumber { get; set; }

		[XmlElement("ORDERTAXNUM")]
		public LimitedString128 OrderTaxNumber { get; set; }

		[XmlElement("OFFLINESESSIONID")]
		public ulong? OfflineSessionId { get; set; }

		[XmlElement("OFFLINESEED")]
		public ulong? OfflineSeed { get; set; }

		/// <summary>
		/// ErrorCode is nullable, so it stays null when the ERRORCODE element is absent.
		/// </summary>
		[XmlElement("ERRORCODE")]
		public int? ErrorCode { get; set; }

		[XmlElement("ERRORTEXT")]
		public string ErrorText { get; set; }

		[XmlElement("VER")]
		public int Version { get; set; }

		[XmlAttribute("noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
		public string NoNamespaceSchemaLocation = "ticket01.xsd";

		public AltaLia.Prro.Documents.Models.Ticket.TicketResponse ToViewModel()
		{
			return new AltaLia.Prro.Documents.Models.Ticket.TicketResponse
			{
				Id = Id,
				OrderDate = OrderDate,
				OrderTime = OrderTime,
				OrderNumber = OrderNumber,
				OrderTaxNumber = OrderTaxNumber,
				OfflineSessionId = OfflineSessionId,
				OfflineSeed = OfflineSeed,
				ErrorCode = ErrorCode,
				ErrorText = ErrorText,
				Version = Version
			};
		}
	}
}
