/*
 * Empty base class that every declaration body must derive from, as BaseTaxReport's type
 * constraint requires.
 */
namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [System.Serializable]
  public class TaxReportBody
  {
    public TaxReportBody()
    {
    }
  }
}
