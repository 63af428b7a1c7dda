using AltaLia.Prro.Documents.Interfaces;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
  /// <summary>
  /// Форма оплаты
  /// </summary>
  [System.Serializable]
  public class ZReportPayForm: IIndexedObject
  {
    /// <summary>
    /// Порядковый номер строки
    /// </summary>
    [XmlAttribute("ROWNUM")]
    public int Index { set; get; }

    /// <summary>
    /// Код формы оплаты
    /// </summary>
    [XmlElement("PAYFORMCD")]
    public Types.Decimal0 Code { set; get; }

    /// <summary>
    /// Форма оплаты
    /// </summary>
    [XmlElement("PAYFORMNM")]
    public string Name { set; get; }

    /// <summary>
    /// Сумма оплаты указанной формой оплаты
    /// </summary>
    [XmlElement("SUM")]
    public Types.Decimal2 Sum { set; get; }

    /// <summary>
    /// The ROWNUM index is not copied; the view model keeps only code, name and sum.
    /// </summary>
    public Documents.Models.ZReport.ZReportPayForm ToViewModel()
     => new()
     {
       Code = Code,
       Name = Name,
       Sum = Sum
     };
  }
}
