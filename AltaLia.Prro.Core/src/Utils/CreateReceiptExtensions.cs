/*
 * Maps the caller's product and payment models onto receipt body and payment items, matches
 * receipt lines back to products, builds the tax-cabinet check link and computes per-letter tax
 * totals. CalculateTaxes works on a receipt whose Body is already filled, for example by
 * ToReceiptBody, and rebuilds receipt.Tax from scratch. In each line, the first letter selects the
 * main tax and an optional second letter selects the excise, while a Mixed definition supplies
 * both letters. Lines with the same letter are summed into one tax entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Exceptions;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.Receipt;

namespace AltaLia.Prro.Core.Utils
{
    /// <summary>
    /// Helper class for creating receipt
    /// </summary>
    public static class CreateReceiptExtensions
    {
        /// <summary>
        /// Convert FiscalProduct list to ReceiptBodyItem list
        /// </summary>
        public static List<ReceiptBodyItem> ToReceiptBody(this List<FiscalProduct> products)
        {
            // Order is kept, and each product becomes one line through ToReceiptBodyItem.
            return products.Select(ToReceiptBodyItem).ToList();
        }

        /// <summary>
        /// Compare ReceiptBodyItem to FiscalProduct
        /// </summary>
        public static bool CompareReceiptProduct(this ReceiptBodyItem receiptBodyItem, FiscalProduct fiscalProduct)
        {
            // Names match ignoring case in the current culture, and prices must be exactly equal.
            // Barcodes are compared case-sensitively only when both sides have one, so a barcode
            // missing on either side never blocks a match.
            return receiptBodyItem.Name.Equals(fiscalProduct.Name, StringComparison.CurrentCultureIgnoreCase)
                   && receiptBodyItem.Price == fiscalProduct.Price && (string.IsNullOrWhiteSpace(fiscalProduct.Barcode) ||
                   string.IsNullOrWhiteSpace(receiptBodyItem.Barcode) || receiptBodyItem.Barcode.Equals(fiscalProduct.Barcode));
        }

        /// <summary>
        /// Return Fiscal Cabinet link
        /// </summary>
        /// <param name="receipt">fiscal receipt</param>
        /// <returns></returns>
        public static string GetFiscalCabinetUrl(this ReceiptBase receipt)
        {
            // The cast throws InvalidCastException when Head is not a ReceiptHead.
            var receiptHeader = (ReceiptHead)receipt.Head;

            // Only sell and buy cheques and service-in or service-out documents get a link; every
            // other type yields an empty string.
            if ((receiptHeader.DocumentType == DocumentType.Cheque && (receiptHeader.DocumentSubType == CheckDocumentSubType.Sell || receiptHeader.DocumentSubType == CheckDocumentSubType.Buy)) || receiptHeader.DocumentType == DocumentType.ServiceOut || receiptHeader.DocumentType == DocumentType.ServiceIn)
            {
                // The date goes out as year-month-day and the time as hours and minutes only, so
                // seconds are dropped.
                string url = "https://cabinet.tax.gov.ua/cashregs/check?id=" + receipt.Head.FiscalNumber +
                        string.Format("&date={0:yyyy-MM-dd}", receipt.Head.Date) +
                        string.Format("&time={0:HH:mm}", receipt.Head.Time) +
                        string.Format("&fn={0}", receipt.Head.FiscalrroNumber);

                // Invariant culture keeps a dot separator whatever the thread culture, so a total
                // of 125.5 becomes 125.50.
                var sum = receipt.Total.TotalSum.ToString("0.00", CultureInfo.InvariantCulture);

                return url + "&sm=" + sum;
            }

            return string.Empty;
        }

        /// <summary>
        /// Convert FiscalPayment list to ReceiptPayItem list
        /// </summary>
        public static List<ReceiptPayItem> ToReceiptPay(this List<FiscalPayment> payments)
        {
            return payments.Select(ToReceiptPayItem).ToList();
        }

        /// <summary>
        /// Calculate receipt taxes
        /// </summary>
        /// <param name="receipt">Receipt</param>
        /// <param name="taxDefinitions">Avalaible tax definitions</param>
        public static void CalculateTaxes(this ReceiptBase receipt, Dictionary<char, TaxDefinition> taxDefinitions)
        {
            // Previous taxes are discarded so that repeated calls do not accumulate; a missing
            // body leaves an empty list.
            if (receipt.Tax != null)
            {
                receipt.Tax.Clear();
            }
            else
            {
                receipt.Tax = new List<ReceiptTaxItem>();
            }

            if (receipt.Body == null)
            {
                return;
            }

            foreach (var receiptBodyItem in receipt.Body)
            {
                // Lines with zero cost or no letters carry no tax and are skipped.
                if (receiptBodyItem.Cost == decimal.Zero || string.IsNullOrWhiteSpace(receiptBodyItem.Letters))
                    continue;

                decimal sumTax = default;
                decimal sumExciseTax = default;
                ReceiptTaxItem excise = null;
                // The taxable base is the partial payment when one is given, otherwise cost minus
                // discount; for example, cost 100 with discount 10 gives 90.
                decimal turnover = receiptBodyItem.PartPaySum ?? (receiptBodyItem.Cost - receiptBodyItem.DiscountSum);

                char letterTax = receiptBodyItem.Letters[0];
                char? letterExcise = receiptBodyItem.Letters.Length > 1 ? receiptBodyItem.Letters[1] : (char?)null;

                // Only the main letter is checked here; an unknown excise letter fails later with
                // a KeyNotFoundException from the indexer.
                if (!taxDefinitions.ContainsKey(letterTax))
                {
                    throw new ArgumentException($"Tax definitions do not contains the definition {letterTax}");
                }

                // A Mixed definition replaces the line's own letters with its LettersReference,
                // changing the body item itself. Any second letter the line had is dropped, and
                // LettersReference needs at least two characters.
                if (taxDefinitions[letterTax].Type == Core.Enums.TaxType.Mixed)
                {
                    receiptBodyItem.Letters = taxDefinitions[letterTax].LettersReference;
                    letterExcise = taxDefinitions[letterTax].LettersReference[1];
                    letterTax = taxDefinitions[letterTax].LettersReference[0];
                }

                if (letterExcise != null)
                {
                    var taxDefinition = taxDefinitions[letterExcise.Value];
                    excise = new ReceiptTaxItem
                    {
                        Type = (uint)taxDefinition.Type,
                        Name = ReceiptTaxUtils.GetTaxGroupNameByType(taxDefinition.Type),
                        Letter = taxDefinition.Letter.ToString(),
                        Percent = taxDefinition.Percent
                    };
                    // Tax included in the price is extracted as base times p/(100+p). For example,
                    // a base of 120 at 5 percent gives 120*5/105 = 5.714285..., before Round2 is
                    // applied.
                    sumExciseTax = turnover * excise.Percent / (100 + excise.Percent);

                    excise.Sum = RoundUtils.Round2(sumExciseTax);

                    // Turnover takes the line cost before discount, while SourceSum holds the
                    // taxable base actually used.
                    excise.Turnover = receiptBodyItem.Cost;
                    excise.SourceSum = turnover;
                }

                var taxDef = taxDefinitions[letterTax];
                var tax = new ReceiptTaxItem
                {
                    Type = (uint)taxDef.Type,
                    Name = ReceiptTaxUtils.GetTaxGroupNameByType(taxDef.Type),
                    Letter = taxDef.Letter.ToString(),
                    Percent = taxDef.Percent
                };
                // The main tax is taken from the base minus the unrounded excise. Continuing the
                // example, 120 - 5.714285... = 114.285714..., which at 20 percent gives
                // 114.285714*20/120 = 19.047619... before rounding. Without excise the whole base
                // is used.
                sumTax = (turnover - sumExciseTax) * tax.Percent / (100 + tax.Percent);

                tax.Sum = RoundUtils.Round2(sumTax);
                tax.Turnover = receiptBodyItem.Cost;
                tax.SourceSum = turnover;

                // Entries are merged by letter across both main and excise taxes. Sums are rounded
                // per line and then added, so a total can differ from rounding the summed raw
                // amount.
                var receiptTaxItem = receipt.Tax.FirstOrDefault(f => f.Letter == tax.Letter);
                if (receiptTaxItem == null)
                {
                    receipt.Tax.Add(tax);
                }
                else
                {
                    receiptTaxItem.Sum += tax.Sum;
                    receiptTaxItem.Turnover += tax.Turnover;
                    receiptTaxItem.SourceSum += tax.SourceSum;
                }

                if (excise != null)
                {
                    var exciseItem = receipt.Tax.FirstOrDefault(f => f.Letter == excise.Letter);


                    if (exciseItem == null)
                    {
                        receipt.Tax.Add(excise);
                    }
                    else
                    {
                        exciseItem.Sum += excise.Sum;
                        exciseItem.Turnover += excise.Turnover;
                        exciseItem.SourceSum += excise.SourceSum;
                    }
                }
            }
        }

        //Mapping FiscalPayment to ReceiptPayItem
        private static ReceiptPayItem ToReceiptPayItem(FiscalPayment payment)
        {
            // Code is the numeric enum value, and Remains falls back to zero when no change was
            // given.
            var result = new ReceiptPayItem
            {
                Code = (uint)payment.Type,
                Name = payment.Name,
                Sum = payment.TotalPay,
                Provided = payment.Paid,
                Remains = payment.PayOut.GetValueOrDefault()
            };

            // Only card payments carry payment-system details.
            if (payment.Type == PaymentType.Card)
            {
                result.PayInfo = new List<PaySystemInfo>
                {
                    new PaySystemInfo
                    {
                        // A missing POS date becomes the local current time at the moment of
                        // mapping, and a missing commission becomes zero. Sum here is the amount
                        // provided (Paid), not TotalPay.
                        Name = payment.PaymentSystemName,
                        AcquirerName = payment.BankName,
                        AcquirerTransactionId = payment.TransactionCode,
                        PosTransactionDateTime = payment.PosTransactionDate ?? DateTime.Now,
                        PosTransactionNumber = payment.PosTransactionNumber,
                        DeviceId = payment.TerminalName,
                        AcquirerNumber = payment.CardNumber,
                        Sum = payment.Paid,
                        AuthorizationCode = payment.AuthorizationCode,
                        Commission = payment.Commission.GetValueOrDefault()
                    }
                };
            }

            return result;
        }

        //Mapping FiscalProduct to ReceiptBodyItem
        private static ReceiptBodyItem ToReceiptBodyItem(FiscalProduct product)
        {
            // The discount is always in currency units. Cost is the price before discount, which
            // CalculateTaxes later reduces by DiscountSum, and a null ExciseLabels list stays
            // null.
            return new ReceiptBodyItem
            {
                Code = product.Code,
                Barcode = product.Barcode,
                Letters = product.TaxLetters,
                Name = product.Name,
                Amount = product.Quantity,
                Price = product.Price,
                Cost = product.TotalPriceWithoutDiscount,
                DiscountType = DiscountType.Grn,
                DiscountSum = product.Discount,
                Comment = product.Comment,
                Uktzed = product.UKTZED,
                PartPaySum = product.PartPaySum,
                ExciseLabels = product.ExciseLabels?.Select(ToReceiptBodyItemExciseLabel).ToList()
            };
        }

        //Map excise bar code to ReceiptBodyItemExciseLabel
        private static ReceiptBodyItemExciseLabel ToReceiptBodyItemExciseLabel(string excise)
        {
            return new ReceiptBodyItemExciseLabel
            {
                ExciseLabel = excise
            };
        }
    }
}
