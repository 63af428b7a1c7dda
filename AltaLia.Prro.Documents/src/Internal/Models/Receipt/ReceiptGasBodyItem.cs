using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Информация о чеке реализации бензина и ГСМ</para>
    /// </summary>
    public class ReceiptGasBodyItem
        : ReceiptBodyItem
    {
        /// <summary>
        /// Номер заказа ГСМ
        /// </summary>
        [XmlElement("FUELORDERNUM")]
        public LimitedString128 FuelOrderNumber { get; set; }

        /// <summary>
        /// Название единицы продажи.
        /// </summary>
        [XmlElement("FUELUNITNM")]
        public String FuelUnitName { get; set; }

        /// <summary>
        /// Номер резервуара.
        /// </summary>
        [XmlElement("FUELTANKNUM")]
        public LimitedString64 FuelTankNumber { get; set; }

        /// <summary>
        /// Номер топливораздаточной колонки.
        /// </summary>
        [XmlElement("FUELCOLUMNNUM")]
        public LimitedString64 FuelColumnNumber { get; set; }

        /// <summary>
        /// Номер раздаточного пистолета.
        /// </summary>
        [XmlElement("FUELFAUCETNUM")]
        public LimitedString64 FuelFaucetNumber { get; set; }

        /// <summary>
        /// Признак продажи бензина: True - продажа, False - возврат. 
        /// </summary>
        [XmlElement("FUELSALESIGN")]
        public bool FuelSalesSign { get; set; }

        /// <summary>
        /// Parameterless constructor required by XmlSerializer when it builds this item from the
        /// FUEL elements.
        /// </summary>
        public ReceiptGasBodyItem()
            : base()
        { }

        /// <summary>
        /// Overrides the base ToViewModel, so it runs through a ReceiptBodyItem reference too. The
        /// common row fields and the fuel fields are copied to the view model; FuelSalesSign keeps
        /// its meaning, true for a sale and false for a return.
        /// </summary>
        public override Models.ReceiptGasBodyItem ToViewModel()
        {
            var item = ToViewModel<Models.ReceiptGasBodyItem>();
            item.FuelOrderNumber = FuelOrderNumber;
            item.FuelUnitName = FuelUnitName;
            item.FuelTankNumber = FuelTankNumber;
            item.FuelColumnNumber = FuelColumnNumber;
            item.FuelFaucetNumber = FuelFaucetNumber;
            item.FuelSalesSign = FuelSalesSign;
            return item;
        }
    }
}
