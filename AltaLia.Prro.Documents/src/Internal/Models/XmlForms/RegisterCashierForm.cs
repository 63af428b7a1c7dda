/*
 * Builds the cashier-registration declaration from a CreateCashierForm. The constructor fills the
 * shared head and a body whose per-person columns are parallel lists of table cells, one cell per
 * cashier model. Roles become text labels through GetRoleNameByType, which rejects any role
 * outside its three cases.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Models.XmlForms.Body;
using AltaLia.Prro.Documents.Models.XmlForms;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [Serializable]
  [XmlRoot(ElementName = "DECLAR")]
  public class RegisterCashierForm : BaseTaxReport<RegisterCashierBody>
  {
    /// <summary>
    /// Parameterless constructor for XmlSerializer; it still sets the schema location.
    /// </summary>
    public RegisterCashierForm() : base("F1391802.XSD")
    {

    }

    /// <summary>
    /// Org signers get FirstCode in the head and the agent subscriber type in the body; every other
    /// signer gets SecondCode and Taxpayer. createCashierForm and its CashierModels must not be
    /// null.
    /// </summary>
    public RegisterCashierForm(CreateCashierForm createCashierForm) : base("F1391802.XSD")
    {
      // ReportingDate fills both month and year, each type taking its own part; the recipient code
      // joins the two-digit region and district codes as text.
      Head = new TaxReportHead<XmlDocumentCode>
      {
        TIN = createCashierForm.TaxNumber,
        Code = createCashierForm.SignerType == SignerType.Org ? XmlDocumentCode.FirstCode : XmlDocumentCode.SecondCode,
        SubType = XmlDocumentSubType.RegisterCashier,
        CreatedDate = createCashierForm.CreatedDate,
        DistrictCode = createCashierForm.DistrictCode,
        DocumentCNT = createCashierForm.DocumentCNT,
        DocumentNumberInPeriod = createCashierForm.DocumentNumberInPeriod,
        DocumentStan = createCashierForm.DocumentStan,
        PeriodType = createCashierForm.PeriodType,
        RegionCode = createCashierForm.RegionCode,
        ReportingMonth = createCashierForm.ReportingDate,
        ReportingYear = createCashierForm.ReportingDate,
        Version = XmlDocumentVersion.RegisterCashier,
        SoftwareSignature = null,
        RecipientCode = $"{createCashierForm.RegionCode:00}{createCashierForm.DistrictCode:00}"
      };

      // Each of the four ResponsiblePerson lists walks CashierModels in the same order, so the
      // cell at position i in every list belongs to the same person; two models give two cells per
      // list. Cell indexes stay at zero here. ToList runs the role mapping during construction, so
      // a bad role throws from this constructor.
      Body = new RegisterCashierBody
      {
        CompanyName = createCashierForm.CompanyName,
        CreatedDate = createCashierForm.CreatedDate,
        DocumentNumber = createCashierForm.DocumentNumber,
        TaxNumber = createCashierForm.TaxNumber,
        TaxNumberFooter = createCashierForm.TaxNumberFooter,
        ResponsiblePersonName = createCashierForm.CashierModels.Select(item => new TableCell<string>(item.ResponsiblePersonName)).ToList(),
        ResponsiblePersonPrivateKeyIdentifier = createCashierForm.CashierModels.Select(item => new TableCell<string>(item.ResponsiblePersonPrivateKeyIdentifier)).ToList(),
        ResponsiblePersonRole = createCashierForm.CashierModels.Select(item => new TableCell<string>(GetRoleNameByType(item.ResponsiblePersonRole))).ToList(),
        ResponsiblePersonTaxNumber = createCashierForm.CashierModels.Select(item => new TableCell<string>(item.ResponsiblePersonTaxNumber)).ToList(),
        SignerChoiceType = createCashierForm.SignerType == SignerType.Org ? SubscriberType.AgentTaxService : SubscriberType.Taxpayer,
        SignerName = createCashierForm.SignerName,
        SigningDate = createCashierForm.SigningDate
      };
    }

    private string GetRoleNameByType(ResponsiblePersonRole role)
    {
      switch (role)
      {
        case ResponsiblePersonRole.Cashier:
          return "Касир";

        case ResponsiblePersonRole.ChiefCashier:
          return "Старший касир";

        case ResponsiblePersonRole.Stoppage:
          return "Припинення роботи";
      }

      // Reached for any enum value not matched above, including undefined numeric casts, and
      // throws a plain Exception with a user-facing message.
      throw new Exception("Невідома роль користувача виберіть: 'Касир/Старший касир/Приинення роботи'");
    }
  }
}
