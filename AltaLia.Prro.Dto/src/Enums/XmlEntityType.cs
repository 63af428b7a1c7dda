namespace AltaLia.Prro.Dto.Enums
{
    /// <summary>
    /// Kind of a stored document. The parts of the library name some kinds differently
    /// (a sale is a Receipt, a Payment, Sales or a CashReceipt); such names are aliases of one
    /// value, so that a kind written under one name is read under the others.
    /// </summary>
    public enum XmlEntityType
    {
        Other = 0,

        Receipt = 1,
        Payment = Receipt,
        Sales = Receipt,
        CashReceipt = Receipt,

        Refund = 2,
        ReturnPayment = Refund,
        CashDelivery = Refund,

        ServiceInput = 3,
        CashDeposit = ServiceInput,

        ServiceOutput = 4,

        CashWithdrawal = 5,

        ZReport = 6,
        ShiftZReport = ZReport,

        ShiftOpened = 7,
        StartCheckbox = ShiftOpened,

        ShiftClosed = 8,
        StopCheckbox = ShiftClosed,

        CancelPayment = 9,

        StartOfflineSession = 10,

        StopOfflineSession = 11,

        ReceiptService = 12,
        CurrencyConversion = 13,
        CorrectReceipt = 14,
        CashDeclarationReceipt = 15,
        CashDoubleControlReceipt = 16,
        CashBalanceRequest = 17,
        CashOutflowAmountReport = 18,
        ErrorPosRegister = 19,
        PaymentExpenses = 20
    }
}
