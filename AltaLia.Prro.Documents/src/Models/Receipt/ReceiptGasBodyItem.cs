namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Fuel station details for a receipt line: order, pump group, tank, column and nozzle. The
    /// numbers are kept as strings and passed on unparsed.
    /// </summary>
    public class ReceiptGasBodyItem : ReceiptBodyItem
    {
        /// <summary>
        /// Номер заказа на заправку
        /// </summary>
        public string FuelOrderNumber { get; set; }
        /// <summary>
        /// Название группы ТРК из справочника «Система автоматизации АЗС»
        /// </summary>
        public string FuelUnitName { get; set; }
        /// <summary>
        /// Номер резервуара
        /// </summary>
        public string FuelTankNumber { get; set; }
        /// <summary>
        /// Номер колонки АЗС
        /// </summary>
        public string FuelColumnNumber { get; set; }
        /// <summary>
        /// Номер рукава ТРК, через которую осуществлялась продажа
        /// </summary>
        public string FuelFaucetNumber { get; set; }
        /// <summary>
        /// Признак проданной транзакции (false – продажа; true – наливы в кабинете менеджера на АЗС)
        /// </summary>
        public bool FuelSalesSign { get; set; }

        /// <summary>
        /// Copies the common line fields and all six fuel properties into the internal fuel item.
        /// FuelSalesSign false means an ordinary sale.
        /// </summary>
        public override Prro.Documents.Internal.Models.Receipt.ReceiptGasBodyItem ToInternalModel()
        {
            var item = ToInternalModel<Prro.Documents.Internal.Models.Receipt.ReceiptGasBodyItem>();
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
