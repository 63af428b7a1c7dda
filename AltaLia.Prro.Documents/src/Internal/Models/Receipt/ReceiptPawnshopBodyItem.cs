using System;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Информация по операции ломбарда</para>
    /// </summary>
    [Serializable]
    public class ReceiptPawnshopBodyItem
        : ReceiptBodyItem
    {
        /// <summary>
        /// Направление операции:
        /// true - выдача суммы,
        /// false - получение суммы
        /// </summary>
        [XmlElement("PWNDIR")]
        public bool Direction { get; set; }

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public ReceiptPawnshopBodyItem()
            : base()
        { }

        /// <summary>
        /// The common row fields and Direction, with true for paying out a sum and false for
        /// receiving one.
        /// </summary>
        public override Models.ReceiptPawnshopBodyItem ToViewModel()
        {
            var item = ToViewModel<Models.ReceiptPawnshopBodyItem>();
            item.Direction = Direction;
            return item;
        }

    }
}
