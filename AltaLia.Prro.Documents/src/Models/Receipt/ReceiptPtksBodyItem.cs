namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Payment-service details for a receipt line: recipient and bank data, payment purpose and
    /// basis, payer identity and payout type. Every value is free text except PayoutType.
    /// </summary>
    public class ReceiptPtksBodyItem : ReceiptBodyItem
    {
        /// <summary>
        /// Розрахунковий рахунок отримувача платежу
        /// </summary>
        public string RecipientNumber { get; set; }

        /// <summary>
        /// ІПН отрумувача платежу
        /// </summary>
        public string RecipientIpn { get; set; }

        /// <summary>
        /// МФО банку
        /// </summary>
        public string BankCode { get; set; }

        /// <summary>
        /// Назва банку
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// Номер реєстрації в банку
        /// </summary>
        public string BankRecipientNumber { get; set; }

        /// <summary>
        /// Детальний зміст платежу
        /// </summary>
        public string PayDetails { get; set; }

        /// <summary>
        /// Призначення платежу
        /// </summary>
        public string PayPurpose { get; set; }

        /// <summary>
        /// ПІБ платника
        /// </summary>
        public string PayerName { get; set; }

        /// <summary>
        /// ІПН платника
        /// </summary>
        public string PayerIpn { get; set; }

        /// <summary>
        /// Номер паспорта платника
        /// </summary>
        public string PayerPacrNumber { get; set; }

        /// <summary>
        /// Детаальна інформація про платника
        /// </summary>
        public string PayerDetails { get; set; }

        /// <summary>
        /// Підстава для здійснення платежу
        /// </summary>
        public string PayBasis { get; set; }

        /// <summary>
        /// Тип виплати
        /// </summary>
        public char PayoutType { get; set; }

        /// <summary>
        /// Copies the common line fields and all its own fields one to one, with no validation of
        /// account, bank code or tax numbers. Those values must already be in the form the fiscal
        /// document expects.
        /// </summary>
        public override Prro.Documents.Internal.Models.Receipt.ReceiptPtksBodyItem ToInternalModel()
        {
            // PayoutType is a char, so an unset value goes out as the default char, not as null.
            var item = ToInternalModel<Prro.Documents.Internal.Models.Receipt.ReceiptPtksBodyItem>();
            item.RecipientNumber = RecipientNumber;
            item.RecipientIpn = RecipientIpn;
            item.BankCode = BankCode;
            item.BankName = BankName;
            item.BankRecipientNumber = BankRecipientNumber;
            item.PayDetails = PayDetails;
            item.PayPurpose = PayPurpose;
            item.PayerName = PayerName;
            item.PayerIpn = PayerIpn;
            item.PayerPacrNumber = PayerPacrNumber;
            item.PayerDetails = PayerDetails;
            item.PayBasis = PayBasis;
            item.PayoutType = PayoutType;
            return item;
        }
    }
}
