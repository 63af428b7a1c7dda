namespace AltaLia.Prro.Core.Enums
{
    /// <summary>
    /// Form of payment. The value is the payment form code of a receipt's pay row; cash is code 0
    /// (StorageService.GetCashCurrentValue counts code 0 as cash in the drawer).
    /// </summary>
    public enum PaymentType
    {
        /// <summary>Cash.</summary>
        Cash = 0,

        /// <summary>Bank card.</summary>
        Card = 1,

        /// <summary>Prepayment.</summary>
        Prepayment = 2,

        /// <summary>Credit.</summary>
        Credit = 3
    }
}
