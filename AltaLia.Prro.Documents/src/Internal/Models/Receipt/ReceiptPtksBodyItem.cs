using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Информация о покупке услуг ПТКС</para>
    /// </summary>
    [Serializable]
    public class ReceiptPtksBodyItem
        : ReceiptBodyItem
    {
        /// <summary>
        /// Получатель средств
        /// </summary>
        [XmlElement("RECIPIENTNM")]
        public String RecipientNumber { get; set; }

        /// <summary>
        /// ІПН получателя средств(ов) 
        /// </summary>
        [XmlElement("RECIPIENTIPN")]
        public ZeroLeadingIpnCode RecipientIpn { get; set; }

        /// <summary>
        /// Код банка
        /// </summary>
        [XmlElement("BANKCD")]
        public LimitedString15 BankCode { get; set; }

        /// <summary>
        /// Название используемого банка
        /// </summary>
        [XmlElement("BANKNM")]
        public String BankName { get; set; }

        /// <summary>
        /// Идентификатор получателя на стороне банка – получателя средств
        /// </summary>
        [XmlElement("BANKRS")]
        public LimitedString64 BankRecipientNumber { get; set; }

        /// <summary>
        /// Детали платежа
        /// </summary>
        [XmlElement("PAYDETAILS")]
        public String PayDetails { get; set; }

        /// <summary>
        /// Назначение платежа
        /// </summary>
        [XmlElement("PAYPURPOSE")]
        public LimitedString128 PayPurpose { get; set; }

        /// <summary>
        /// Имя плательщика
        /// </summary>
        [XmlElement("PAYERNM")]
        public String PayerName { get; set; }

        /// <summary>
        /// ІПН плательщика
        /// </summary>
        [XmlElement("PAYERIPN")]
        public ZeroLeadingIpnCode PayerIpn { get; set; }

        /// <summary>
        /// Номер лицевого счета плательщика
        /// </summary>
        [XmlElement("PAYERPACTNUM")]
        public String PayerPacrNumber { get; set; }

        /// <summary>
        /// Детали платежа от плательщика
        /// </summary>
        [XmlElement("PAYDETAILSP")]
        public String PayerDetails { get; set; }

        /// <summary>
        /// Реквизиты документа – основания для выплаты
        /// </summary>
        [XmlElement("BASISPAY")]
        public String PayBasis { get; set; }

        /// <summary>
        /// Признак выплачиваемой пользователю суммы
        /// </summary>
        [XmlElement("PAYOUTTYPE")]
        public char PayoutType { get; set; }

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public ReceiptPtksBodyItem()
         : base()
        { }

        /// <summary>
        /// Overrides the base ToViewModel, so it runs through a ReceiptBodyItem reference too. It
        /// copies the common row fields and the payment fields as they are. PayoutType is a char
        /// and is copied unchanged. RecipientNumber holds the RECIPIENTNM element even though that
        /// element is the recipient's name.
        /// </summary>
        public override Models.ReceiptPtksBodyItem ToViewModel()
        {
            var item = ToViewModel<Models.ReceiptPtksBodyItem>();
            item.RecipientNumber = RecipientNumber;
            item.RecipientIpn = RecipientIpn;
            item.BankCode = BankCode;
            item.BankName = BankName;
            item.BankRecipientNumber = BankRecipientNumber;
            item.PayDetails = PayDetails;
            item.PayPurpose = PayPurpose;
            item.PayerName = PayerName;
            item.PayerIpn = PayerIpn;
            item.PayerPacrNumber = PayerPacrNumber;
            item.PayerDetails = PayerDetails;
            item.PayBasis = PayBasis;
            item.PayoutType = PayoutType;
            return item;
        }
    }
}
