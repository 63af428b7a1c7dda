using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
  /// <summary>
  /// Форма оплаты (топливо)
  /// </summary>
  [System.Serializable]
  public class ZReportFuelPayForm : ZReportPayForm
  {
    /// <summary>
    /// Количество топлива (в литрах)
    /// </summary>
    [XmlElement("AMOUNT")]
    public Types.Decimal2 Amount { set; get; }

    /// <summary>
    /// The inherited code, name and sum of the pay form and the amount are carried over; the ROWNUM
    /// index is not.
    /// </summary>
    public new Documents.Models.ZReport.ZReportFuelPayForm ToViewModel()
     => new()
     {
       Code = Code,
       Name = Name,
       Sum = Sum,
       Amount = Amount
     };
  }
}
