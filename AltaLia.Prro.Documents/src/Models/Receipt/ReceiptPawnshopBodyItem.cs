namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Receipt line for a pawnshop operation, which adds a Direction flag to the common line.
    /// </summary>
    public class ReceiptPawnshopBodyItem : ReceiptBodyItem
    {
        public bool Direction { get; set; }

        /// <summary>
        /// Sets the common line fields and Direction on a new internal pawnshop item.
        /// </summary>
        public override Prro.Documents.Internal.Models.Receipt.ReceiptPawnshopBodyItem ToInternalModel()
        {
            var item = ToInternalModel<Prro.Documents.Internal.Models.Receipt.ReceiptPawnshopBodyItem>();
            item.Direction = Direction;
            return item;
        }
    }
}
