/*
 * Copies shift totals into Z report sections and folds stored receipts into running totals.
 * FillZReportWithShiftTotals writes each section of a ZReportContent from the matching part of a
 * ShiftTotals object. FillCashReceipt and FillReceipt are meant to be called once per stored
 * XmlEntity: each deserializes the receipt XML and adds its amounts into a value passed by ref, so
 * the caller holds the running result between calls. The two halves share no state, and nothing
 * here runs them in any set order.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Models.Receipt;
using AltaLia.Prro.Documents.Internal.Types;
using AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Dto.SignedXml;
using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Core.Utils
{
    /// <summary>
    /// Every member is an extension or a ref accumulator, so the class holds no state of its own.
    /// </summary>
    public static class ZReportUtils
    {
        /// <summary>
        /// Overwrites the report sections from the shift totals; null totals are treated as empty,
        /// so only the body is replaced.
        /// </summary>
        public static void FillZReportWithShiftTotals(this ZReportContent report, ShiftTotals shiftTotals)
        {
            // Putting a fresh object in place of null lets the rest of the method read shiftTotals
            // properties without checking shiftTotals itself.
            if (shiftTotals == null)
            {
                shiftTotals = new ShiftTotals();
            }

            // The body is always replaced, but the other sections are set only when their source
            // exists, so earlier values otherwise stay.
            report.Body = new ZReportBody
            {
                ServiceInput = shiftTotals.ServiceInput,
                ServiceOutput = shiftTotals.ServiceOutput
            };

            // The section is rebuilt as a whole, so values already in
            // report.CashIssuanceOperations are replaced, not added to.
            if (shiftTotals.CashIssuance != null)
            {
                report.CashIssuanceOperations = new ZReportCashIssuanceOperations
                {
                    Sum = shiftTotals.CashIssuance.Sum,
                    OrdersCount = shiftTotals.CashIssuance.OrdersCount,
                    Commission = shiftTotals.CashIssuance.Commission
                };
            }

            // Some target names differ from the source, for example AcceptedInNationalCurrency
            // goes to AcceptedInNational and TransfersCount to TransferDocumentsCount. Taxes
            // starts as an empty list and nothing here fills it.
            if (shiftTotals.CurrencyConversion != null)
            {
                report.CurrencyExchangeOperations = new ZReportCurrencyExchangeOperations
                {
                    TotalInAdvance = shiftTotals.CurrencyConversion.TotalInAdvance,
                    AcceptedInNational = shiftTotals.CurrencyConversion.AcceptedInNationalCurrency,
                    CalculationDocumentsCount = shiftTotals.CurrencyConversion.CalculationDocumentsCount,
                    Commission = shiftTotals.CurrencyConversion.Commission,
                    CommissionInNational = shiftTotals.CurrencyConversion.CommissionInNationalCurrency,
                    IssuedInNational = shiftTotals.CurrencyConversion.IssuedInNationalCurrency,
                    TotalInAttach = shiftTotals.CurrencyConversion.TotalInAttach,
                    TotalSurrCollection = shiftTotals.CurrencyConversion.TotalSurrCollection,
                    TransferDocumentsCount = shiftTotals.CurrencyConversion.TransfersCount,
                    Details = new List<ZReportCurrencyExchangeOperationsDetail>(),
                    Taxes = new List<ZReportTax>()
                };

                // Details is iterated without a null check, so currency totals must carry a
                // details list, even an empty one.
                foreach (var d in shiftTotals.CurrencyConversion.Details)
                {
                    // Details map one to one in source order, with no merging by currency code;
                    // two source entries for the same currency give two report entries.
                    report.CurrencyExchangeOperations.Details.Add(new ZReportCurrencyExchangeOperationsDetail
                    {
                        CurrencyCode = d.CurrencyCode,
                        CurrencySymbolicCode = d.CurrencySymbolicCode,
                        SumBuyForeign = d.BuyForeignCurrencyTotalSum,
                        SumSellForeign = d.SellForeignCurrencyTotalSum,
                        SumBuyNational = d.BuyNationalCurrencyTotalSum,
                        SumSellNational = d.SellNationalCurrencyTotalSum,
                        SumStornoBuyForeign = d.StornoBuyForeignCurrencyTotalSum,
                        SumStornoSellForeign = d.StornoSellForeignCurrencyTotalSum,
                        SumStornoBuyNational = d.StornoBuyNationalCurrencyTotalSum,
                        SumStornoSellNational = d.StornoSellNationalCurrencyTotalSum,
                        SumConvertationInForeign = d.ConversionInForeignCurrency,
                        SumConvertationOutForeign = d.ConversionOutForeignCurrency,
                        Commission = d.Commission,
                        InAdvance = d.InAdvance,
                        InAttach = d.InAttach,
                        SurrCollection = d.SurrCollection,
                        SumStornoConvertationInForeign = d.StornoConversionInForeignCurrency,
                        SumStornoConvertationOutForeign = d.StornoConversionOutForeignCurrency,
                        StornoCommission = d.StornoCommission,
                    });
                }
            }

            // Sales and returns are copied the same way, with the payment form and tax lists left
            // null when their source lists are null.
            if (shiftTotals.Sales != null)
            {

                // Sales.TotalSum becomes Sum, and the source property PawnShopSumReceived, with
                // its different casing, feeds PawnshopSumReceived.
                report.Sales = new ZReportPay
                {
                    Sum = shiftTotals.Sales.TotalSum,
                    OrdersCount = shiftTotals.Sales.OrdersCount,
                    PawnshopSumIssued = shiftTotals.Sales.PawnshopSumIssued,
                    PawnshopSumReceived = shiftTotals.Sales.PawnShopSumReceived,
                    RoundSum = shiftTotals.Sales.RoundSum,
                    NoRoundSum = shiftTotals.Sales.NoRoundSum,
                    TotalCurrencySum = shiftTotals.Sales.TotalCurrencySum,
                    TotalCurrencyCommission = shiftTotals.Sales.TotalCurrencyCommission,
                    TotalCurrencyCost = shiftTotals.Sales.TotalCurrencyCost
                };

                // A new list is built on every call, so payment forms from an earlier fill are
                // dropped, not appended to.
                if (shiftTotals.Sales.PayForms != null)
                {
                    report.Sales.PayForms = new List<ZReportPayForm>();
                    foreach (var f in shiftTotals.Sales.PayForms)
                    {
                        report.Sales.PayForms.Add(new ZReportPayForm
                        {
                            Code = f.Code,
                            Name = f.Name,
                            Sum = f.Sum
                        });
                    }
                }

                // Tax entries are copied one per source item, with no merging by letter, unlike
                // FillReceipt.
                if (shiftTotals.Sales.Taxes != null)
                {
                    report.Sales.Taxes = new List<ZReportTax>();
                    foreach (var t in shiftTotals.Sales.Taxes)
                    {
                        report.Sales.Taxes.Add(new ZReportTax
                        {
                            Type = t.Type,
                            Letter = t.Letter,
                            Name = t.Name,
                            Percent = t.Percent,
                            Sign = t.Sign,
                            SourceSum = t.SourceSum,
                            Sum = t.Sum,
                            Turnover = t.Turnover,
                            TurnoverDiscount = t.TurnoverDiscount
                        });
                    }
                }
            }


            // Returns fill the Refunds section and mirror the sales mapping field for field.
            if (shiftTotals.Return != null)
            {
                // A new ZReportPay replaces any earlier Refunds section, the same way Sales is
                // replaced above.
                report.Refunds = new ZReportPay
                {
                    Sum = shiftTotals.Return.TotalSum,
                    OrdersCount = shiftTotals.Return.OrdersCount,
                    PawnshopSumIssued = shiftTotals.Return.PawnshopSumIssued,
                    PawnshopSumReceived = shiftTotals.Return.PawnShopSumReceived,
                    RoundSum = shiftTotals.Return.RoundSum,
                    NoRoundSum = shiftTotals.Return.NoRoundSum,
                    TotalCurrencySum = shiftTotals.Return.TotalCurrencySum,
                    TotalCurrencyCommission = shiftTotals.Return.TotalCurrencyCommission,
                    TotalCurrencyCost = shiftTotals.Return.TotalCurrencyCost
                };

                // As with sales, the refund payment forms list is rebuilt from scratch on each
                // call.
                if (shiftTotals.Return.PayForms != null)
                {
                    report.Refunds.PayForms = new List<ZReportPayForm>();
                    foreach (var f in shiftTotals.Return.PayForms)
                    {
                        report.Refunds.PayForms.Add(new ZReportPayForm
                        {
                            Code = f.Code,
                            Name = f.Name,
                            Sum = f.Sum
                        });
                    }
                }

                // Refund taxes are copied entry for entry, so their order and any repeated letters
                // stay as in the source.
                if (shiftTotals.Return.Taxes != null)
                {
                    report.Refunds.Taxes = new List<ZReportTax>();
                    foreach (var t in shiftTotals.Return.Taxes)
                    {
                        report.Refunds.Taxes.Add(new ZReportTax
                        {
                            Type = t.Type,
                            Letter = t.Letter,
                            Name = t.Name,
                            Percent = t.Percent,
                            Sign = t.Sign,
                            SourceSum = t.SourceSum,
                            Sum = t.Sum,
                            Turnover = t.Turnover,
                            TurnoverDiscount = t.TurnoverDiscount,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Adds one receipt's total to a running cash sum read from stored XML; a null total throws
        /// when unwrapped.
        /// </summary>
        public static void FillCashReceipt(ref decimal model, XmlEntity entity)
        {
            // A deserialization failure propagates to the caller, and model stays unchanged
            // because the addition has not run yet.
            var receipt = XmlConvertor.Deserialize<ReceiptBase>(entity.Xml);
            // Example: model 100.50 and a receipt TotalSum of 20.25 leave model at 120.75.
            model += receipt.Total.TotalSum;
        }

        /// <summary>
        /// Folds one stored receipt into running shift totals, creating the totals on first use;
        /// each call counts one order.
        /// </summary>
        public static void FillReceipt(ref ShiftTotalsDetails model, XmlEntity entity)
        {
            // The caller can start from null, and the model is created on the first receipt; if no
            // receipt is ever passed, the caller's model stays null.
            if (model == null)
            {
                model = new ShiftTotalsDetails();
            }

            // Tax and Pay are enumerated below without null checks, so the stored receipt must
            // carry both lists.
            var receipt = XmlConvertor.Deserialize<ReceiptBase>(entity.Xml);
            // Example: receipts with totals 10, 20 and 5 leave OrdersCount at 3 and TotalSum at
            // 35, whatever their document subtype.
            model.OrdersCount++;
            model.TotalSum += receipt.Total.TotalSum;
            model.RoundSum += receipt.Total.RoundSum;
            model.NoRoundSum += receipt.Total.NoRoundSum;

            // Taxes are merged by letter only; receipts with the same letter but a different rate
            // or name add into the first entry seen.
            foreach (var taxItem in receipt.Tax)
            {
                // The list is created only when a receipt has at least one tax, so if no receipt
                // carries taxes, Taxes stays null.
                if (model.Taxes == null)
                {
                    model.Taxes = new List<ShiftTotalsDetailsTax>();
                }

                // Letters are compared with ordinal equality here, unlike the case-insensitive
                // comparison in ReceiptTaxUtils.
                var modelTax =
                    model.Taxes
                        .FirstOrDefault(t => t.Letter == taxItem.Letter);
                // The first receipt with a given letter sets that entry's type, name, percent and
                // sign, with the type stored as an int.
                if (modelTax == null)
                {
                    model.Taxes.Add(new ShiftTotalsDetailsTax
                    {
                        Letter = taxItem.Letter,
                        Type = (int)taxItem.Type,
                        Name = taxItem.Name,
                        Percent = taxItem.Percent,
                        Sign = taxItem.Sign,
                        Turnover = taxItem.Turnover,
                        TurnoverDiscount = taxItem.TurnoverDiscount,
                        SourceSum = taxItem.SourceSum,
                        Sum = taxItem.Sum
                    });
                }
                else
                {
                    // Only amounts accumulate; the type, name, percent and sign of the first entry
                    // for that letter are kept.
                    modelTax.Turnover += taxItem.Turnover;
                    // Example: letter A with turnover 100 and sum 20, then turnover 50 and sum 10,
                    // gives turnover 150 and sum 30.
                    modelTax.TurnoverDiscount += taxItem.TurnoverDiscount;
                    modelTax.SourceSum += taxItem.SourceSum;
                    modelTax.Sum += taxItem.Sum;
                }
            }

            // Payment forms are folded after taxes. Each pay item either starts a new entry or
            // adds into a matching one.
            foreach (var payFormItem in receipt.Pay)
            {
                // As with taxes, the list exists only once some receipt has a payment item, so
                // PayForms can stay null even after several receipts.
                if (model.PayForms == null)
                {
                    model.PayForms = new List<ShiftTotalsDetailsPayForm>();
                }

                // Payment forms are merged only when both name and code match.
                var modelPayForm =
                    model.PayForms
                        .FirstOrDefault(t => t.Name == payFormItem.Name && t.Code == payFormItem.Code);
                // Example: a first card payment of 0 adds nothing. A later card payment of 30
                // creates the entry, and a following 0 adds into it and leaves 30.
                if (modelPayForm == null)
                {
                    // A new payment form is added only when its sum is nonzero; after that, zero
                    // sums still add into it.
                    if (payFormItem.Sum != 0)
                    {
                        // Code is stored as an int, so the lookup above compares the stored int
                        // code with the receipt's code.
                        model.PayForms.Add(new ShiftTotalsDetailsPayForm
                        {
                            Code = (int)payFormItem.Code,
                            Name = payFormItem.Name,
                            Sum = payFormItem.Sum
                        });
                    }
                }
                else
                {
                    // Sums add with their sign, so a negative item lowers the accumulated sum for
                    // that form.
                    modelPayForm.Sum += payFormItem.Sum;
                }
            }
        }
    }
}
