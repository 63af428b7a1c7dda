using System;
using System.Linq;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;
using AltaLia.Prro.Documents.Interfaces;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Моделирует запись цепи платежей чека</para>
    /// </summary>
    [Serializable]
    public class ReceiptPayItem
        : IIndexedObject
    {
        /// <summary>
        /// Row number written as the ROWNUM attribute of the pay row element, not as a child
        /// element. It is not copied by ToViewModel, so the view model has no row order.
        /// </summary>
        [XmlAttribute("ROWNUM")]
        public Int32 Index { get; set; }

        /// <summary>
        /// <para>Код формы оплаты</para>
        /// </summary>
        [XmlElement("PAYFORMCD")]
        public uint Code { get; set; }

        /// <summary>
        /// <para>Название формы оплаты</para>
        /// </summary>
        [XmlElement("PAYFORMNM")]
        public LimitedString128 Name { get; set; }

        /// <summary>
        /// <para>Сумма поступившей оплаты одной формы</para>
        /// </summary>
        [XmlElement("SUM")]
        public Decimal2 Sum { get; set; }

        /// <summary>
        /// Сумма, полученная от покупателя
        /// </summary>
        [XmlElement("PROVIDED")]
        public Decimal2 Provided { get; set; }

        /// <summary>
        /// Сумма сдачи
        /// </summary>
        [XmlElement("REMAINS")]
        public Decimal2 Remains { get; set; }

        /// <summary>
        /// Нормализованный список реквизитов денежного перевода
        /// </summary>
        [XmlArray(ElementName = "PAYSYS")]
        [XmlArrayItem(typeof(PaySystemInfo), ElementName = "ROW")]
        public IndexedList<PaySystemInfo> PayInfo { get; set; }

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public ReceiptPayItem()
            : base()
        { }


        /// <summary>
        /// When there is no PAYSYS element, PayInfo stays null and so does the view model list, not
        /// an empty one. Each PaySystemInfo row is mapped in list order.
        /// </summary>
        public Models.ReceiptPayItem ToViewModel() => new()
        {
            Code = Code,
            Name = Name,
            Sum = Sum,
            Provided = Provided,
            Remains = Remains,
            PayInfo = PayInfo?.Select(x => x.ToViewModel())?.ToList()  
        };
    }
}
