/*
 * Form body for registering a cashier. It holds header identity fields, four string tables for
 * responsible persons, a signer footer, and a signer element whose name is picked by an enum.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Types;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms.Body
{
	public class RegisterCashierBody : TaxReportBody
	{
		[XmlElement("HDATE")]
		public OrderDate CreatedDate { get; set; }

		[XmlElement("HNUM")]
		public int DocumentNumber { get; set; }

		[XmlElement("HTIN")]
		public TaxNumber TaxNumber { get; set; }

		[XmlElement("HNAME")]
		public string CompanyName { get; set; }

		/// <summary>
		/// XmlElement on a list writes each cell as a repeated T1RXXXXG1S element with no wrapper.
		/// This differs from the XmlArray lists of the receipt.
		/// </summary>
		[XmlElement("T1RXXXXG1S")]
		public IndexedList<TableCell<string>> ResponsiblePersonName { get; set; }

		[XmlElement("T1RXXXXG2S")]
		public IndexedList<TableCell<string>> ResponsiblePersonTaxNumber { get; set; }

		[XmlElement("T1RXXXXG3S")]
		public IndexedList<TableCell<string>> ResponsiblePersonPrivateKeyIdentifier { get; set; }

		[XmlElement("T1RXXXXG4S")]
		public IndexedList<TableCell<string>> ResponsiblePersonRole { get; set; }

		[XmlIgnore]
		public SubscriberType SignerChoiceType { get; set; }

		[XmlElement("HKBOS")]
		public TaxNumber TaxNumberFooter { get; set; }

		[XmlElement("HBOS")]
		public string SignerName { get; set; }

		[XmlElement("HFILL")]
		public OrderDate SigningDate { get; set; }

		/// <summary>
		/// Initialized so that the element exists even when the caller never assigns it.
		/// </summary>
		[XmlChoiceIdentifier("SignerChoiceType")]
		[XmlElement("M01")]
		[XmlElement("M02")]
		public Choice SignerType { get; set; } = new Choice();
	}
}
