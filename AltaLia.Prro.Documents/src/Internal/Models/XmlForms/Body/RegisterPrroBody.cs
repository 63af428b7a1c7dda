/*
 * Form body for the registration statement. It holds an action, company identity, one of two
 * location codes, unit and payment-system names, register identification, offline-mode and signer
 * choices, and the signer footer. Each XmlChoiceIdentifier member is paired with an XmlIgnore enum
 * property. On writing, that enum picks the element name; on reading, it records which name was
 * found. The KOATUU and KATOTTG setters accept only one of the two location codes.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms.Body
{
	/// <summary>
	/// Заява про реєстрацію програмного реєстратора розрахункових операцій
	/// </summary>
	[Serializable]
	public class RegisterPrroBody : TaxReportBody
	{
		private string _ipn;
		private string _koatuu;
		private string _katottg;

		/// <summary>
		/// Action defaults to 1 and is written under whichever of M011 to M015 ActionType selects.
		/// </summary>
		[XmlChoiceIdentifier("ActionType")]
		[XmlElement("M011")]
		[XmlElement("M012")]
		[XmlElement("M013")]
		[XmlElement("M014")]
		[XmlElement("M015")]
		public int Action = 1;

		[XmlIgnore]
		public CreatePrroFormActionType ActionType { get; set; }

		[XmlElement("HNAME")]
		public string CompanyName { get; set; }

		[XmlElement("HTIN")]
		public TaxNumber TaxNumber { get; set; }

		/// <summary>
		/// A plain pass-through to _ipn with no checks.
		/// </summary>
		[XmlElement("HNPDV")]
		public string Ipn
		{
			get => _ipn;
			set => _ipn = value;
		}

		[XmlElement("R03G1S")]
		public long? TaxationObjectIdentifier { get; set; }

		[XmlElement("HKOATUU")]
		public string KOATUU
		{
			get => _koatuu;
			// A non-null value is refused once KATOTTG holds non-whitespace text, while a null,
			// empty or whitespace-only KATOTTG does not block it. Example: KATOTTG = "  " then
			// KOATUU = "x" succeeds, but KATOTTG = "x" then KOATUU = "y" throws. Null is never
			// refused, so clear one code before setting the other.
			set
			{
				if (!string.IsNullOrWhiteSpace(_katottg) && value != null)
				{
					throw new ArgumentException("KOATUU already filled");
				}

				_koatuu = value;
			}
		}

		[XmlElement("HKATUUTG")]
		public string KATOTTG
		{
			get => _katottg;
			// The same rule as the KOATUU setter, checking _koatuu.
			set
			{
				if (!string.IsNullOrWhiteSpace(_koatuu) && value != null)
				{
					throw new ArgumentException("KATOTTG already filled");
				}

				_katottg = value;
			}
		}

		[XmlElement("R03G3S")]
		public AtLeastOneCharacter UnitName { get; set; }

		[XmlElement("R03G4S")]
		public AtLeastOneCharacter UnitAddress { get; set; }

		[XmlElement("R03G5S")]
		public AtLeastOneCharacter PaymentSystemName { get; set; }


		/// <summary>
		/// Initialized so that the choice element is present, with its name picked by
		/// PrroChoiceType. M051 to M053 below are picked the same way by PrroOfflineModeWorkType.
		/// </summary>
		[XmlChoiceIdentifier("PrroChoiceType")]
		[XmlElement("M041")]
		[XmlElement("M042")]
		[XmlElement("M043")]
		[XmlElement("M044")]
		public Choice PrroType { get; set; } = new Choice();

		[XmlIgnore]
		public PrroType PrroChoiceType { get; set; }

		[XmlElement("R04G11S")]
		public AtLeastOneCharacter PrroName { get; set; }

		[XmlElement("R04G12S")]
		public int PrroLocalNumber { get; set; }

		[XmlElement("R04G2S")]
		public long? PrroFiscalNumber { get; set; }


		[XmlChoiceIdentifier("PrroOfflineModeWorkType")]
		[XmlElement("M051")]
		[XmlElement("M052")]
		[XmlElement("M053")]
		public Choice PrroOfflineModeWork { get; set; } = new Choice();

		[XmlIgnore]
		public PrroOfflineModeWorkType PrroOfflineModeWorkType { get; set; }

		[XmlChoiceIdentifier("SignerChoiceType")]
		[XmlElement("M11")]
		[XmlElement("M12")]
		public Choice SignerType { get; set; } = new Choice();

		[XmlIgnore]
		public SignerType SignerChoiceType { get; set; }

		[XmlElement("HKBOS")]
		public TaxNumber TaxNumberFooter { get; set; }

		[XmlElement("HBOS")]
		public string SignerName { get; set; }

		[XmlElement("HFILL")]
		public OrderDate SigningDate { get; set; }
	}
}
