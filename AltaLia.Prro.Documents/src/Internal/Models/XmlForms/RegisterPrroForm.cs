/*
 * Builds the PRRO-registration declaration from a CreatePrroForm. The head is filled the same way
 * as in the cashier form, and the body is copied field by field, with unit details taken from the
 * nested BusinessUnit.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Models.XmlForms.Body;
using AltaLia.Prro.Documents.Models.XmlForms;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [System.Serializable]
  [XmlRoot(ElementName = "DECLAR")]
  public class RegisterPrroForm : BaseTaxReport<RegisterPrroBody>
  {
    /// <summary>
    /// Parameterless constructor for XmlSerializer, still stamping the schema location.
    /// </summary>
    public RegisterPrroForm() : base("F1316604.XSD")
    {

    }

    /// <summary>
    /// createPrroForm and its BusinessUnit must be non-null; a null BusinessUnit throws when the
    /// body reads TaxObjId.
    /// </summary>
    public RegisterPrroForm(CreatePrroForm createPrroForm) : base("F1316604.XSD")
    {
      // Code depends on the signer exactly as in the cashier form. LinkedDocuments and
      // SoftwareSignature are set to null, so neither element is written.
      Head = new TaxReportHead<XmlDocumentCode>()
      {
        TIN = createPrroForm.TaxNumber,
        CreatedDate = createPrroForm.CreatedDate,
        Code = createPrroForm.SignerType == SignerType.Org ? XmlDocumentCode.FirstCode : XmlDocumentCode.SecondCode,
        LinkedDocuments = null,
        SoftwareSignature = null,
        SubType = XmlDocumentSubType.RegisterPRRO,
        DocumentNumberInPeriod = createPrroForm.DocumentNumberInPeriod,
        Version = XmlDocumentVersion.RegisterPrro,
        DocumentCNT = createPrroForm.DocumentCNT,
        PeriodType = createPrroForm.PeriodType,
        ReportingMonth = createPrroForm.ReportingDate,
        ReportingYear = createPrroForm.ReportingDate,
        DocumentStan = createPrroForm.DocumentStan,
        RegionCode = createPrroForm.RegionCode,
        DistrictCode = createPrroForm.DistrictCode,
        RecipientCode = $"{createPrroForm.RegionCode:00}{createPrroForm.DistrictCode:00}",
      };

      // Unlike the cashier form, SignerType goes straight into SignerChoiceType with no mapping to
      // a subscriber type.
      Body = new RegisterPrroBody
      {
        ActionType = createPrroForm.Action,
        CompanyName = createPrroForm.CompanyName,
        PrroChoiceType = createPrroForm.PrroType,
        PrroName = createPrroForm.CheckoutName,
        PrroOfflineModeWorkType = createPrroForm.PrroOfflineModeWorkType,
        SigningDate = createPrroForm.SigningDate,
        SignerName = createPrroForm.SignerName,
        PaymentSystemName = createPrroForm.PaymentSystemName,
        SignerChoiceType = createPrroForm.SignerType,
        TaxationObjectIdentifier = createPrroForm.BusinessUnit.TaxObjId,
        TaxNumber = createPrroForm.TaxNumber,
        TaxNumberFooter = createPrroForm.TaxNumberFooter,
        UnitAddress = createPrroForm.BusinessUnit.Address,
        UnitName = createPrroForm.BusinessUnit.Name,
        PrroLocalNumber = createPrroForm.PrroLocalNumber,
        KOATUU = createPrroForm.KOATUU,
        PrroFiscalNumber = createPrroForm.PrroFiscalNumber,
        KATOTTG = createPrroForm.KATOTTG,
        Ipn = createPrroForm.Ipn
      };
    }
  }
}
