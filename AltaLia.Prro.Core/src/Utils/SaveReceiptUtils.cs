/*
 * Maps a receipt to the XmlEntityType used when saving it. The head's document type is checked
 * first, and eight document types map directly. All other document types fall through to a switch
 * on the subtype, which covers ten check subtypes.
 */
using System;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Dto.Enums;

namespace AltaLia.Prro.Core.Utils
{
    public static class SaveReceiptUtils
    {
        public static XmlEntityType GetReceiptType(this ReceiptBase receipt)
        {
            // A null receipt is not an error here; it yields Other.
            if (receipt == null)
            {
                return XmlEntityType.Other;
            }

            // The direct cast throws InvalidCastException when Head is some other head type.
            var head = (ReceiptHead)receipt.Head;

            switch (head.DocumentType)
            {
                case DocumentType.CashBalanceRequest:
                    return XmlEntityType.CashBalanceRequest;
                case DocumentType.CashOutflowAmountReport:
                    return XmlEntityType.CashOutflowAmountReport;
                // The names differ here: TaxServiceCheck is saved as ErrorPosRegister.
                case DocumentType.TaxServiceCheck:
                    return XmlEntityType.ErrorPosRegister;
                case DocumentType.PaymentExpenses:
                    return XmlEntityType.PaymentExpenses;
                case DocumentType.OpenShift:
                    return XmlEntityType.ShiftOpened;
                // StopCheckbox is saved as ShiftClosed.
                case DocumentType.StopCheckbox:
                    return XmlEntityType.ShiftClosed;
                case DocumentType.StartOfflineSession:
                    return XmlEntityType.StartOfflineSession;
                case DocumentType.StopOfflineSession:
                    return XmlEntityType.StopOfflineSession;
                // Any document type not listed above, including ordinary checks, is classified by
                // its subtype instead.
                default:
                    // Subtypes outside those listed raise an ArgumentException that names the
                    // receipt parameter.
                    return head.DocumentSubType switch
                    {
                        CheckDocumentSubType.Receipt => XmlEntityType.CashReceipt,
                        CheckDocumentSubType.Delivery => XmlEntityType.CashDelivery,
                        CheckDocumentSubType.CashIn => XmlEntityType.ServiceInput,
                        CheckDocumentSubType.CashOut => XmlEntityType.ServiceOutput,
                        CheckDocumentSubType.CashWithdrawal => XmlEntityType.CashWithdrawal,
                        CheckDocumentSubType.StornoBody => XmlEntityType.CancelPayment,
                        CheckDocumentSubType.Conversion => XmlEntityType.CurrencyConversion,
                        CheckDocumentSubType.Corrective => XmlEntityType.CorrectReceipt,
                        CheckDocumentSubType.Declaration => XmlEntityType.CashDeclarationReceipt,
                        CheckDocumentSubType.DoubleControl => XmlEntityType.CashDoubleControlReceipt,
                        _ => throw new ArgumentException("Unknown receipt type", nameof(receipt))
                    };
            }
        }
    }
}
