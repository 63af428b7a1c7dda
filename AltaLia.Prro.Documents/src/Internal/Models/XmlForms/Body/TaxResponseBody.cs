/*
 * Maps the body of a tax-office response: header identity and document fields, reporting period
 * and term, footer names and codes, result, date, time, sender, free text and an information
 * table. Nearly every value is kept as a raw string. Nothing here parses or checks dates, codes or
 * the result.
 */
using AltaLia.Prro.Documents.Internal.Types;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms.Body
{
	public class TaxResponseBody : TaxReportBody
	{
		[XmlElement("HTIN")]
		public string TIN { get; set; }

		[XmlElement("HDOCKODE")]
		public string DocumentCode { get; set; }

		[XmlElement("HNAME")]
		public string Name { get; set; }

		[XmlElement("HEMAIL")]
		public string Email { get; set; }

		[XmlElement("HDOCNAME")]
		public string DocumentName { get; set; }

		[XmlElement("HFILENAME")]
		public string FileName { get; set; }

		[XmlElement("HDOCSTAN")]
		public string DocumentStan { get; set; }

		[XmlElement("HPERIOD")]
		public string Period { get; set; }

		/// <summary>
		/// The only numeric field here, so HZY text that is not an integer makes deserialization
		/// fail.
		/// </summary>
		[XmlElement("HZY")]
		public int ReportingYear { get; set; }

		[XmlElement("HDTERM")]
		public string Term { get; set; }

		[XmlElement("TIN1")]
		public string TIN1 { get; set; }

		[XmlElement("NAME1")]
		public string Name1 { get; set; }

		[XmlElement("HKBOS")]
		public string TINFooter { get; set; }

		[XmlElement("HBOS")]
		public string NameFooter { get; set; }

		[XmlElement("HKBUH")]
		public string HKBUH { get; set; }

		[XmlElement("HBUH")]
		public string HBUH { get; set; }

		[XmlElement("HRESULT")]
		public string Result { get; set; }

		/// <summary>
		/// HDATE and HTIME stay as text exactly as received.
		/// </summary>
		[XmlElement("HDATE")]
		public string FooterDate { get; set; }

		[XmlElement("HTIME")]
		public string FooterTime { get; set; }

		[XmlElement("HSENDER")]
		public string Sender { get; set; }

		[XmlElement("TEXT")]
		public string AdditionalInformation { get; set; }

		/// <summary>
		/// Read as repeated T1RXXXXG1S elements with no wrapper element, one list entry per
		/// element.
		/// </summary>
		[XmlElement("T1RXXXXG1S")]
		public IndexedList<TableCell<string>> Informations { get; set; }
	}
}
