using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Описание содержательной части кассового (товарного/товарно-транспортного, контрольного) чека</para>
    /// </summary>
    [Serializable]
    public class ReceiptHead
    {
        /// <summary>
        ///  Тип документа  
        /// </summary>
        [XmlElement("DOCTYPE")]
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// Подтип фискального чека (для чеков с типом 0)
        /// </summary>
        [XmlElement("DOCSUBTYPE")]
        public CheckDocumentSubType DocumentSubType { get; set; }

        /// <summary>
        /// Уникальный идентификатор фискального чека. Глобальный уникальный идентификатор, созданный локальным ПРРО
        /// </summary>
        [XmlElement("UID")]
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Налоговый номер плательщика – физического лица.
        /// </summary>
        [XmlElement("TIN")]
        public DrfoCode Tin { get; set; }

        /// <summary>
        /// Индивидуальный номер плательщика – юридического лица
        /// </summary>
        [XmlElement("IPN")]
        public ZeroLeadingIpnCode Ipn { get; set; }

        /// <summary>
        /// Название организации – плательщика единого налога.
        /// </summary>
        [XmlElement("ORGNM")]
        public LimitedString256 OrganizationName { get; set; }

        /// <summary>
        /// Название точки
        /// </summary>
        [XmlElement("POINTNM")]
        public LimitedString256 PointName { get; set; }

        /// <summary>
        /// Юридический адрес местонахождения объекта (адрес ТКП может отличаться от юридического)
        /// </summary>
        [XmlElement("POINTADDR")]
        public LimitedString256 PointAddress { get; set; }   

        /// <summary>
        /// Дата фискализации чека
        /// </summary>
        [XmlElement("ORDERDATE")]
        public OrderDate Date { get; set; }

        /// <summary>
        /// Время фискализации чека
        /// </summary>
        [XmlElement("ORDERTIME")]
        public OrderTime Time { get; set; }

        /// <summary>
        /// Порядковый номер чека (фискальный номер)
        /// </summary>
        [XmlElement("ORDERNUM")]
        public Int64 OrderNumber { get; set; }

        /// <summary>
        /// Номер локального ПРРО 
        /// </summary>
        [XmlElement("CASHDESKNUM")]
        public Int64 LocalrroNumber { get; set; }

        /// <summary>
        /// Номер фискального сервера
        /// </summary>
        [XmlElement("CASHREGISTERNUM")]
        public Int64 FiscalrroNumber { get; set; }

        /// <summary>
        /// <para>Номер чека, по которому выполнена операция по возврату.</para>
        /// </summary>
        [XmlElement("ORDERRETNUM")]
        public LimitedString128 RefundNumber { get; set; }

        /// <summary>
        /// Номер чека, по которому выполнена операция по сторнированию.
        /// </summary>
        [XmlElement("ORDERSTORNUM")]
        public LimitedString128 StornoNumber { get; set; }

         /// <summary>
        /// Название вида операции
        /// <para>Например: Начисление бонусов</para>
        /// </summary>
        [XmlElement("OPERTYPENM")]
        public LimitedString128 OperationName { get; set; }

        /// <summary>
        /// Номер транспортного средства
        /// </summary>
        [XmlElement("VEHICLERN")]
        public LimitedString64 VehicleNumber { get; set; }

        /// <summary>
        /// Признак отмены последнего фискального чека
        /// </summary>
        [XmlElement("REVOKELASTONLINEDOC")]
        public bool? RevokeLastOnlineDocument { get; set; }

        /// <summary>
        /// <para>Имя кассира</para>
        /// </summary>
        [XmlElement("CASHIER")]
        public LimitedString128 CashierName { get; set; }

        /// <summary>
        /// URL лого
        /// </summary>
        [XmlElement("LOGOURL")]
        public LimitedString256 LogoUrl { get; set; }

        /// <summary>
        /// Комментарий.
        /// </summary>
        [XmlElement("COMMENT")]
        public String Comment { get; set; }

        /// <summary>
        /// <para>Значение версии формата обмена в численно-цифровом представлении </para>
        /// </summary>
        [XmlElement("VER")]
        public Int32 Version { get; set; }

        /// <summary>
        /// Фискальный номер
        /// </summary>
        [XmlElement("ORDERTAXNUM")]
        public LimitedString128 FiscalNumber { get; set; }

        /// <summary>
        /// True - чек фискализирован в офлайне,
        /// False - чек фискализирован в онлайне
        /// </summary>
        [XmlElement("OFFLINE")]
        public bool Offline { get; set; }
 
        /// <summary>
        /// Хеш предыдущего офлайн-документа
        /// </summary>
        [XmlElement("PREVDOCHASH")]
        public LimitedString64 PreviousDocumentOfflineHash { get; set; }

        /// <summary>
        /// True - возврат,
        /// False - нет возврата,
        /// null - нет информации
        /// </summary>
        [XmlElement("REVOKED")]
        public bool? Revoked { get; set; }

        /// <summary>
        /// True - сторнирование,
        /// False - нет сторнирования,
        /// null - нет информации
        /// </summary>
        [XmlElement("STORNED")]
        public bool? Storned { get; set; }

        /// <summary>
        /// True - чек сформирован в тестовом режиме,
        /// False - чек сформирован в основном режиме,
        /// null - нет информации
        /// </summary>
        [XmlElement("TESTING")]
        public bool? TestMode { get; set; }

        /// <summary>
        /// XmlSerializer creates the header through this parameterless constructor before filling
        /// the elements from the XML.
        /// </summary>
        public ReceiptHead()
           : base()
        { }

        /// <summary>
        /// Copies every header field one for one into the view model. The nullable flags
        /// RevokeLastOnlineDocument, Revoked, Storned and TestMode pass through as they are, so
        /// null ("no information") stays distinct from false. Date and Time stay two separate
        /// values here and are not combined. A property added to this class has to be added both
        /// here and to Models.ReceiptHead, or it is lost in the view model.
        /// </summary>
        public Models.ReceiptHead ToViewModel() => new()
        {
            DocumentType = DocumentType,
            DocumentSubType = DocumentSubType,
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
            RefundNumber = RefundNumber,
            StornoNumber = StornoNumber,
            OperationName = OperationName,
            VehicleNumber = VehicleNumber,
            RevokeLastOnlineDocument = RevokeLastOnlineDocument,
            CashierName = CashierName,
            LogoUrl = LogoUrl,
            Comment = Comment,
            Version = Version,
            FiscalNumber = FiscalNumber,
            Offline = Offline,
            PreviousDocumentOfflineHash = PreviousDocumentOfflineHash,
            Revoked = Revoked,
            Storned = Storned,
            TestMode = TestMode
        };
    }
}
