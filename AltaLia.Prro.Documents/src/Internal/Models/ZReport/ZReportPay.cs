using System.Linq;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
  /// <summary>
  /// Итоговые суммы Z-отчета
  /// </summary>
  [System.Serializable]
  public class ZReportPay
  {
    /// <summary>
    /// Общая сумма
    /// </summary>
    [XmlElement("SUM")]
    public Types.Decimal2 Sum { set; get; }

    /// <summary>
    /// Сумма всех выданных товаров в гривнах
    /// </summary>
    [XmlElement("PWNSUMISSUED")]
    public Types.Decimal2 PawnshopSumIssued { set; get; }

    /// <summary>
    /// Сумма всех принятых товаров в гривнах
    /// </summary>
    [XmlElement("PWNSUMRECEIVED")]
    public Types.Decimal2 PawnshopSumReceived { set; get; }

    /// <summary>
    /// Сумма округления
    /// </summary>
    [XmlElement("RNDSUM")]
    public Types.Decimal2 RoundSum { set; get; }

    /// <summary>
    /// Сумма без округления
    /// </summary>
    [XmlElement("NORNDSUM")]
    public Types.Decimal2 NoRoundSum { set; get; }

    /// <summary>
    /// Количество чеков
    /// </summary>
    [XmlElement("ORDERSCNT")]
    public uint OrdersCount { set; get; }

    /// <summary>
    /// Количество операций с валютой
    /// </summary>
    [XmlElement("TOTALCURRENCYCOST")]
    public uint TotalCurrencyCost { set; get; }

    /// <summary>
    /// Сумма средств по операциям с валютой без учета комиссии
    /// </summary>
    [XmlElement("TOTALCURRENCYSUM")]
    public Types.Decimal2 TotalCurrencySum { set; get; }

    /// <summary>
    /// Сумма комиссии
    /// </summary>
    [XmlElement("TOTALCURRENCYCOMMISSION")]
    public Types.Decimal2 TotalCurrencyCommission { set; get; }

    /// <summary>
    /// Формы оплаты
    /// </summary>
    [XmlArray("PAYFORMS")]
    [XmlArrayItem(typeof(ZReportPayForm), ElementName = "ROW")]
    public IndexedList<ZReportPayForm> PayForms { set; get; }

    /// <summary>
    /// Налоги и сборы
    /// </summary>
    [XmlArray("TAXES", IsNullable = true)]
    [XmlArrayItem(typeof(ZReportTax), ElementName = "ROW")]
    public IndexedList<ZReportTax> Taxes { set; get; }

    /// <summary>
    /// PayForms and Taxes may be null after deserialization; the null-conditional keeps them null
    /// in the view model instead of throwing, and row indexes are dropped.
    /// </summary>
    public Documents.Models.ZReport.ZReportPay ToViewModel()
     => new()
     {
       Sum = Sum,
       PawnshopSumIssued = PawnshopSumIssued,
       PawnshopSumReceived = PawnshopSumReceived,
       RoundSum = RoundSum,
       NoRoundSum = NoRoundSum,
       OrdersCount = OrdersCount,
       TotalCurrencyCost = TotalCurrencyCost,
       TotalCurrencySum = TotalCurrencySum,
       TotalCurrencyCommission = TotalCurrencyCommission,
       PayForms = PayForms?.Select(x => x.ToViewModel()).ToList(),
       Taxes = Taxes?.Select(x => x.ToViewModel()).ToList()
     };

  }
}
