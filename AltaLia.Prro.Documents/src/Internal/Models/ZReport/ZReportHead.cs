using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
  /// <summary>
  /// Заголовок Z-отчета
  /// </summary>
  [System.Serializable]
  public class ZReportHead
  {
    /// <summary>
    /// Унрикальный идентификатор документа
    /// </summary>
    [XmlElement("UID")]
    public Guid UniqueId { set; get; }

    /// <summary>
    /// Налоговый номер (ДРФО код или Код ЕРПОУ)
    /// </summary>
    [XmlElement("TIN")]
    public Types.DrfoCode Tin { set; get; }

    /// <summary>
    /// Номер плательщика НДС (ИПН)
    /// </summary>
    [XmlElement("IPN")]
    public Types.ZeroLeadingIpnCode Ipn { set; get; }

    /// <summary>
    /// Наименование организации/ФИО ФЛП
    /// </summary>
    [XmlElement("ORGNM")]
    public Types.LimitedString256 OrganizationName { set; get; }

    /// <summary>
    /// Наименование ТТ
    /// </summary>
    [XmlElement("POINTNM")]
    public Types.LimitedString256 PointName { set; get; }

    /// <summary>
    /// Адрес ТТ
    /// </summary>
    [XmlElement("POINTADDR")]
    public Types.LimitedString256 PointAddress { set; get; }

    /// <summary>
    /// Дата создания
    /// </summary>
    [XmlElement("ORDERDATE")]
    public Types.OrderDate Date { set; get; }

    /// <summary>
    /// Время создания
    /// </summary>
    [XmlElement("ORDERTIME")]
    public Types.OrderTime Time { set; get; }

    /// <summary>
    /// Номер смены
    /// </summary>
    [XmlElement("ORDERNUM")]
    public long OrderNumber { set; get; }

    /// <summary>
    /// Номер локального ПРРО
    /// </summary>
    [XmlElement("CASHDESKNUM")]
    public long LocalrroNumber { set; get; }

    /// <summary>
    /// Номер фискального ПРРО
    /// </summary>
    [XmlElement("CASHREGISTERNUM")]
    public long FiscalrroNumber { set; get; }

    /// <summary>
    /// Касир
    /// </summary>
    [XmlElement("CASHIER")]
    public Types.LimitedString128 CashierName { set; get; }

    /// <summary>
    /// Версия формата передачи данных
    /// </summary>
    [XmlElement("VER")]
    public int Version { set; get; }

    /// <summary>
    /// Фискальный номер документа
    /// </summary>
    [XmlElement("ORDERTAXNUM")]
    public Types.LimitedString128 FiscalNumber { set; get; }

    /// <summary>
    /// В оффлайн-режиме
    /// </summary>
    [XmlElement("OFFLINE")]
    public bool Offline { set; get; }

    /// <summary>
    /// Хеш предыдущего документа оффлайн
    /// </summary>
    [XmlElement("PREVDOCHASH")]
    public Types.LimitedString64 PreviousDocumentOfflineHash { set; get; }

    /// <summary>
    /// Отмененный документ
    /// </summary>
    [XmlElement("REVOKED")]
    public bool? Revoked { set; get; }

    /// <summary>
    /// Документ в тестовом режиме
    /// </summary>
    [XmlElement("TESTING")]
    public bool? TestMode { set; get; }

    /// <summary>
    /// Copies every header field one to one, including the nullable Revoked and TestMode, so a
    /// missing element stays null rather than becoming false.
    /// </summary>
    public Documents.Models.ZReport.ZReportHead ToViewModel()
     => new()
     {
       UniqueId = UniqueId,
       Tin = Tin,
       Ipn = Ipn,
       OrganizationName = OrganizationName,
       PointName = PointName,
       PointAddress = PointAddress,
       Date = Date,
       Time = Time,
       OrderNumber = OrderNumber,
       LocalrroNumber = LocalrroNumber,
       FiscalrroNumber = FiscalrroNumber,
       CashierName = CashierName,
       Version = Version,
       FiscalNumber = FiscalNumber,
       Offline = Offline,
       PreviousDocumentOfflineHash = PreviousDocumentOfflineHash,
       Revoked = Revoked,
       TestMode = TestMode,
     };
  }
}
