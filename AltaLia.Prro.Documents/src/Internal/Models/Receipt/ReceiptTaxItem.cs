using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;
using AltaLia.Prro.Documents.Interfaces;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Моделирует запись налоговой информации по товару/услуге чека</para>
    /// </summary>
    public class ReceiptTaxItem
        : IIndexedObject
    {
        /// <summary>
        /// Row number written as the ROWNUM attribute. ToViewModel does not copy it.
        /// </summary>
        [XmlAttribute("ROWNUM")]
        public int Index { get; set; }

        /// <summary>
        /// Тип налога
        /// </summary>
        [XmlElement("TYPE")]
        public uint Type { get; set; }

        /// <summary>
        /// Наименование вида налога/сбора
        /// </summary>
        [XmlElement("NAME")]
        public LimitedString64 Name { get; set; }

        /// <summary>
        ///  Буквенное обозначение вида налога/сбора
        /// </summary>
        [XmlElement("LETTER")]
        public String Letter { get; set; }

        /// <summary>
        /// Процентная ставка налога/сбора
        /// </summary>
        [XmlElement("PRC")]
        public Decimal2 Percent { get; set; }

        /// <summary>
        /// Признак налога/сбора
        /// </summary>
        [XmlElement("SIGN")]
        public bool Sign { get; set; }

        /// <summary>
        /// Сумма оборота для данного налога/сбора
        /// </summary>
        [XmlElement("TURNOVER")]
        public Decimal2 Turnover { get; set; }

        /// <summary>
        /// Сумма оборота с учетом скидки для данного налога/сбора
        /// </summary>
        [XmlElement("TURNOVERDISCOUNT")]
        public Decimal2 TurnoverDiscount { get; set; }

        /// <summary>
        /// Сумма, от которой рассчитывается налог/сбор
        /// </summary>
        [XmlElement("SOURCESUM")]
        public Decimal2 SourceSum { get; set; }

        /// <summary>
        ///  <para>Сумма налога/сбора</para>
        /// </summary>
        [XmlElement("SUM")]
        public Decimal2 Sum { get; set; }

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public ReceiptTaxItem()
            : base()
        { }
        /// <summary>
        /// Maps TurnoverDiscount, the TURNOVERDISCOUNT element, onto TurnoverDiscount in the view
        /// model. Sum, SourceSum and Percent are copied as read, so this method checks nothing
        /// about how the amounts relate to each other; for example, a Percent of 20.00 on a
        /// SourceSum of 100.00 does not force Sum to be 20.00.
        /// </summary>
        public Models.ReceiptTaxItem ToViewModel() => new()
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
