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
    /// Only Amount is carried over; the inherited code, name and sum of the pay form are not copied
    /// into the fuel view model.
    /// </summary>
    public Documents.Models.ZReport.ZReportFuelPayForm ToViewModel()
     => new()
     {
       Amount = Amount
     };
  }
}
