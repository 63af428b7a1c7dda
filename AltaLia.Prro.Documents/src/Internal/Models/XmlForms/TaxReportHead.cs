/*
 * Header block shared by outgoing declarations and responses. Only the code type is generic, so
 * requests use XmlDocumentCode and responses ResponseDocumentCode, while every other element stays
 * the same.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [System.Serializable]
  public class TaxReportHead<TCodeType>
  {
    [XmlElement("TIN")]
    public DrfoCode TIN { set; get; }

    [XmlElement("C_DOC")]
    public TCodeType Code { set; get; }

    [XmlElement("C_DOC_SUB")]
    public XmlDocumentSubType SubType { set; get; }

    [XmlElement("C_DOC_VER")]
    public XmlDocumentVersion Version { set; get; }

    /// <summary>
    /// Despite its name, this value is written as the C_DOC_TYPE element.
    /// </summary>
    [XmlElement("C_DOC_TYPE")]
    public int DocumentNumberInPeriod { set; get; }

    [XmlElement("C_DOC_CNT")]
    public int DocumentCNT { set; get; }

    /// <summary>
    /// Region and district are kept as separate numeric elements and also feed the joined
    /// RecipientCode string below.
    /// </summary>
    [XmlElement("C_REG")]
    public LimitedPositiveInteger99 RegionCode { set; get; }

    [XmlElement("C_RAJ")]
    public LimitedPositiveInteger99 DistrictCode { set; get; }

    [XmlElement("PERIOD_MONTH")]
    public ReportingMonth ReportingMonth { set; get; }

    [XmlElement("PERIOD_TYPE")]
    public PeriodType PeriodType { set; get; }

    [XmlElement("PERIOD_YEAR")]
    public ReportingYear ReportingYear { set; get; }

    /// <summary>
    /// Built by joining the two-digit region and district codes into one four-digit string.
    /// </summary>
    [XmlElement("C_STI_ORIG")]
    public DpiCode RecipientCode { set; get; }

    [XmlElement("C_DOC_STAN")]
    public DocumentStan DocumentStan { set; get; }

    [XmlElement("LINKED_DOCS")]
    public LinkedDocuments LinkedDocuments { set; get; }

    [XmlElement("D_FILL")]
    public OrderDate CreatedDate { set; get; }

    /// <summary>
    /// Both forms shown set this to null, which leaves SOFTWARE out of the XML.
    /// </summary>
    [XmlElement("SOFTWARE")]
    public string SoftwareSignature { set; get; }
  }
}
