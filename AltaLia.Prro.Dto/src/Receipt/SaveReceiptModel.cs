using AltaLia.Prro.Dto.Shift;

namespace AltaLia.Prro.Dto.Receipt
{
    /// <summary>
    /// What storage saves for one fiscalised document: the document, the shift it opened or
    /// closed (null otherwise) and the fiscal number of the receipt it cancels, if any.
    /// </summary>
    public class SaveReceiptModel
    {
        public SaveReceiptModel(ReceiptEntity receipt, ShiftEntity shift, string canceledReceiptFiscalNumber)
        {
            Receipt = receipt;
            Shift = shift;
            CanceledReceiptFiscalNumber = canceledReceiptFiscalNumber;
        }

        public ReceiptEntity Receipt { get; }
        public ShiftEntity Shift { get; }
        public string CanceledReceiptFiscalNumber { get; }
    }
}
