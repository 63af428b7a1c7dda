namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Receipt line for a pawnshop operation, which adds a Direction flag to the common line.
    /// </summary>
    public class ReceiptPawnshopBodyItem : ReceiptBodyItem
    {
        public bool Direction { get; set; }

        /// <summary>
        /// Sets Direction on a new internal pawnshop item.
        /// </summary>
        public Prro.Documents.Internal.Models.Receipt.ReceiptPawnshopBodyItem ToInternalModel()
        {
            return new Prro.Documents.Internal.Models.Receipt.ReceiptPawnshopBodyItem
            {
                Direction = Direction
            };
        }
    }
}
