using AltaLia.Prro.Documents.Interfaces;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
  /// <summary>
  /// Налоги и сборы
  /// </summary>
  [System.Serializable]
  public class ZReportTax: IIndexedObject
  {
    /// <summary>
    /// Порядковый номер строки
    /// </summary>
    [XmlAttribute("ROWNUM")]
    public int Index { set; get; }

    /// <summary>
    /// Код вида налога
    /// </summary>
    [XmlElement("TYPE")]
    public Types.Decimal0 Type { set; get; }

    /// <summary>
    /// Наименование вида налога
    /// </summary>
    [XmlElement("NAME")]
    public Types.LimitedString64 Name { set; get; }

    /// <summary>
    /// Буквенная маркировка ставки
    /// </summary>
    [XmlElement("LETTER")]
    public string Letter { set; get; }

    /// <summary>
    /// Ставка налога
    /// </summary>
    [XmlElement("PRC")]
    public Types.Decimal2 Percent { set; get; }

    /// <summary>
    /// Признак целевого назначения налога
    /// </summary>
    [XmlElement("SIGN")]
    public bool Sign { set; get; }

    /// <summary>
    /// Товарооборот
    /// </summary>
    [XmlElement("TURNOVER")]
    public Types.Decimal2 Turnover { set; get; }

    /// <summary>
    /// Товарооборот по акции по скидкам
    /// </summary>
    [XmlElement("TURNOVERDISCOUNT")]
    public Types.Decimal2 TurnoverDiscount { set; get; }

    /// <summary>
    /// Сумма исходной суммы без учета сумм скидок
    /// </summary>
    [XmlElement("SOURCESUM")]
    public Types.Decimal2 SourceSum { set; get; }

    /// <summary>
    /// Сумма налога
    /// </summary>
    [XmlElement("SUM")]
    public Types.Decimal2 Sum { set; get; }

    /// <summary>
    /// Maps all tax fields except the ROWNUM index, which only matters for the XML row order.
    /// </summary>
    public Documents.Models.ZReport.ZReportTax ToViewModel()
     => new()
     {
       Type = Type,
       Name = Name,
       Letter = Letter,
       Percent = Percent,
       Sign = Sign,
       Turnover = Turnover,
       TurnoverDiscount = TurnoverDiscount,
       SourceSum = SourceSum,
       Sum = Sum
     };
  }
}
