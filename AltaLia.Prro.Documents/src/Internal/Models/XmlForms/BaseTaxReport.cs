/*
 * Generic root of an outgoing declaration: a DECLAR element carrying a schema-location attribute,
 * a shared head, and a body whose type each form chooses.
 */
using AltaLia.Prro.Documents.Enums;
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [Serializable]
  [XmlRoot(ElementName = "DECLAR")]
  public class BaseTaxReport<BodyType> where BodyType : TaxReportBody
  {
    [XmlAttribute("noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
    public string NoNamespaceSchemaLocation;

    [XmlElement("DECLARHEAD")]
    public TaxReportHead<XmlDocumentCode> Head { set; get; }

    [XmlElement("DECLARBODY")]
    public BodyType Body { set; get; }

    /// <summary>
    /// Derived forms pass their own schema file name here. The parameterless constructor leaves the
    /// field null, and XmlSerializer then omits the attribute.
    /// </summary>
    public BaseTaxReport(string schemaLocation)
    {
      this.NoNamespaceSchemaLocation = schemaLocation;
    }

    public BaseTaxReport()
    {

    }
  }
}
