/*
 * Reply counterpart of BaseTaxReport, with the same DECLAR root and head layout. It uses
 * ResponseDocumentCode for C_DOC, has its own body type, and carries no schema-location attribute.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [Serializable]
  [XmlRoot(ElementName = "DECLAR")]
  public class TaxResponse
  {
    [XmlElement("DECLARHEAD")]
    public TaxReportHead<ResponseDocumentCode> Head { set; get; }

    [XmlElement("DECLARBODY")]
    public Body.TaxResponseBody Body { set; get; }
  }
}
