/*
 * Maps one ROW of a body item's EXCISELABELS list: its ROWNUM index and one label. ToViewModel
 * copies only the label, so order there comes from list position.
 */
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
	public class ReceiptBodyItemExciseLabel : IIndexedObject
	{
		[XmlAttribute("ROWNUM")]
		public int Index { get; set; }

		[XmlElement("EXCISELABEL")]
		public LimitedString64 ExciseLabel { get; set; }

		public AltaLia.Prro.Documents.Models.Receipt.ReceiptBodyItemExciseLabel ToViewModel()
		{
			return new AltaLia.Prro.Documents.Models.Receipt.ReceiptBodyItemExciseLabel
			{
				ExciseLabel = ExciseLabel
			};
		}
	}
}
