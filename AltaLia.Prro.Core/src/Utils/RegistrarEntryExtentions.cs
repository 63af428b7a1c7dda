/*
 * Extension methods over registrar entries: one rebuilds the creation timestamp from the header's
 * date and time, and the others compare two entries' content, dispatching on whether each header
 * marks a Z report.
 */
using System;
using System.Linq;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ZReport;


namespace AltaLia.Prro.Core.Utils
{
    public static class RegistrarEntryExtentions
    {
        public static DateTime GetOrderCreatedAt(this IRegistrarEntry entry)
        {
            // Only year, month and day from Date and hour, minute and second from Time are used,
            // so milliseconds are dropped and the Kind is Unspecified.
            return new DateTime(entry.Head.Date.Year, entry.Head.Date.Month,entry.Head.Date.Day, entry.Head.Time.Hour,  entry.Head.Time.Minute, entry.Head.Time.Second);
        }

        public static bool EqualsBody(this IRegistrarEntry x, IRegistrarEntry y)
        {
            // Both entries must be of the same kind, so a receipt compared with a Z report is
            // never equal; each cast throws if an entry's header flag disagrees with its runtime
            // type.
            if (!x.Head.IsZReport && !y.Head.IsZReport)
            {
                return ((ReceiptBase)x).EqualsBody((ReceiptBase)y);
            }
            if (x.Head.IsZReport && y.Head.IsZReport)
            {
                return ((ZReportContent)x).EqualsBody((ZReportContent)y);
            }

            return false;
        }

        public static bool EqualsBody(this ZReportContent x, ZReportContent y)
        {
            return x.Sales.Equals(y.Sales) &&
                   x.Refunds.Equals(y.Refunds) &&
                   x.Body.Equals(y.Body) &&
                   x.CashIssuanceOperations.Equals(y.CashIssuanceOperations);
        }

        public static bool EqualsBody(this ReceiptBase x, ReceiptBase y)
        {
            // Body, Tax and Pay are compared element by element in order, so the same items in
            // another order are not equal, and a null sequence throws; Ptks goes through static
            // Equals, so two nulls match.
            return x.Total.Equals(y.Total) &&
                   x.Body.SequenceEqual(y.Body) &&
                   x.Tax.SequenceEqual(y.Tax) &&
                   x.Pay.SequenceEqual(y.Pay) &&
                   Equals(x.Ptks, y.Ptks);
        }
    }
}
