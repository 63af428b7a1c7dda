/*
 * Maps the CHECK root element of a receipt: a head, a total, payment, tax and body row lists, and
 * a PTKS part. ToViewModel converts each part with that part's own ToViewModel and turns each
 * IndexedList into a plain list.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
	[XmlRoot(ElementName = "CHECK")]
	[Serializable]
	public class ReceiptBase
	{
		[XmlElement(ElementName = "CHECKHEAD")]
		public ReceiptHead Head { get; set; }

		[XmlElement(ElementName = "CHECKTOTAL")]
		public ReceiptTotal Total { get; set; }

		/// <summary>
		/// XmlArray with XmlArrayItem writes a CHECKPAY wrapper holding one ROW element per item.
		/// CHECKTAX and CHECKBODY below work the same way.
		/// </summary>
		[XmlArray(ElementName = "CHECKPAY")]
		[XmlArrayItem(ElementName = "ROW")]
		public IndexedList<ReceiptPayItem> Pay { get; set; }

		[XmlArray(ElementName = "CHECKTAX")]
		[XmlArrayItem(ElementName = "ROW")]
		public IndexedList<ReceiptTaxItem> Tax { get; set; }

		[XmlElement(ElementName = "CHECKPTKS")]
		public ReceiptPtks Ptks { get; set; }

		[XmlArray(ElementName = "CHECKBODY")]
		[XmlArrayItem(typeof(ReceiptBodyItem), ElementName = "ROW")]
		public IndexedList<ReceiptBodyItem> Body { get; set; }

		/// <summary>
		/// Written as xsi:noNamespaceSchemaLocation. On reading, a value in the document replaces
		/// this default, and the value is not passed to the view model.
		/// </summary>
		[XmlAttribute("noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
		public string NoNamespaceSchemaLocation = "check01.xsd";

		public AltaLia.Prro.Documents.Models.Receipt.ReceiptBase ToViewModel()
		{
			return new AltaLia.Prro.Documents.Models.Receipt.ReceiptBase
			{
				Head = Head.ToViewModel(),
				Total = Total?.ToViewModel(),
				Pay = Pay?.Select(x => x.ToViewModel()).ToList(),
				Tax = Tax?.Select(x => x.ToViewModel()).ToList(),
				Ptks = Ptks?.ToViewModel(),
				Body = Body?.Select(x => x.ToViewModel()).ToList(),
			};
		}
	}
}
