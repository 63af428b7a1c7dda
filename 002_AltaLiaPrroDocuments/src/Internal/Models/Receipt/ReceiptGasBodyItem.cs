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
        /// Declared with new, so it runs only when the static type is ReceiptGasBodyItem; through a
        /// ReceiptBodyItem reference the base method runs instead. Only the fuel fields are copied
        /// to the view model; FuelSalesSign keeps its meaning, true for a sale and false for a
        /// return.
        /// </summary>
        public new Models.ReceiptGasBodyItem ToViewModel() => new()
        {
            FuelOrderNumber = FuelOrderNumber,
            FuelUnitName = FuelUnitName,
            FuelTankNumber = FuelTankNumber,
            FuelColumnNumber = FuelColumnNumber,
            FuelFaucetNumber = FuelFaucetNumber,
            FuelSalesSign = FuelSalesSign
        };
    }
}
