/*
 * Holds one payment-system row of a receipt as read from or written to XML. The row number goes in
 * the ROWNUM attribute and every other value is a child element. ToViewModel copies each field
 * except Index into the public view model, so row order there comes only from list position.
 */
using System;
using System.Xml.Serialization;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
	[Serializable]
	public class PaySystemInfo : IIndexedObject
	{
		/// <summary>
		/// ROWNUM is the IIndexedObject index and is written as an attribute rather than an
		/// element.
		/// </summary>
		[XmlAttribute("ROWNUM")]
		public int Index { get; set; }

		[XmlElement("TAXNUM")]
		public LimitedString64 TaxNumber { get; set; }

		[XmlElement("NAME")]
		public string Name { get; set; }

		[XmlElement("ACQUIREPN")]
		public LimitedString64 AcquirerNumber { get; set; }

		[XmlElement("ACQUIRENM")]
		public string AcquirerName { get; set; }

		[XmlElement("ACQUIRETRANSID")]
		public LimitedString128 AcquirerTransactionId { get; set; }

		[XmlElement("POSTRANSDATE")]
		public OrderDateTime PosTransactionDateTime { get; set; }

		[XmlElement("POSTRANSNUM")]
		public LimitedString128 PosTransactionNumber { get; set; }

		[XmlElement("DEVICEID")]
		public LimitedString128 DeviceId { get; set; }

		[XmlElement("EPZDETAILS")]
		public LimitedString128 Details { get; set; }

		[XmlElement("AUTHCD")]
		public LimitedString64 AuthorizationCode { get; set; }

		[XmlElement("SUM")]
		public Decimal2 Sum { get; set; }

		[XmlElement("COMMISSION")]
		public Decimal2 Commission { get; set; }

		/// <summary>
		/// A field-by-field copy with no validation or conversion, so a null property stays null in
		/// the result.
		/// </summary>
		public AltaLia.Prro.Documents.Models.Receipt.PaySystemInfo ToViewModel()
		{
			return new AltaLia.Prro.Documents.Models.Receipt.PaySystemInfo
			{
				TaxNumber = TaxNumber,
				Name = Name,
				AcquirerNumber = AcquirerNumber,
				AcquirerName = AcquirerName,
				AcquirerTransactionId = AcquirerTransactionId,
				PosTransactionDateTime = PosTransactionDateTime,
				PosTransactionNumber = PosTransactionNumber,
				DeviceId = DeviceId,
				Details = Details,
				AuthorizationCode = AuthorizationCode,
				Sum = Sum,
				Commission = Commission
			};
		}
	}
}
