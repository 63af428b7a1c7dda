/*
 * Report over a period that gathers sales and refund sections, cash issuance, currency exchange
 * and fuel operations, a body, and totals per Z-report. The constructor creates each section and
 * list empty, including the tax and pay-form lists inside sales and refunds. As a result, code
 * that fills the report can add to them straight away without null checks.
 */
using AltaLia.Prro.Documents.Models.ZReport;
using System.Collections.Generic;

namespace AltaLia.Prro.Core.Models.PeriodicReport
{
    public class PeriodicReport
    {
        public PeriodicReportHead Head { get; set; }

        public ZReportPay Sales { get; set; }

        public ZReportPay Refunds { get; set; }


        public ZReportCashIssuanceOperations CashIssuanceOperations { get; set; }

        public ZReportCurrencyExchangeOperations CurrencyExchangeOperations { get; set; }

        public ZReportFuelOperations FuelOperations { get; set; }

        public ZReportBody Body { get; set; }

        public List<ZReportTotals> ZReportTotals { get; set; }

        public PeriodicReport()
        {
            Head = new PeriodicReportHead();
            Sales = new ZReportPay() { Taxes = new List<ZReportTax>(), PayForms = new List<ZReportPayForm>() };
            Refunds = new ZReportPay() { PayForms = new List<ZReportPayForm>(), Taxes = new List<ZReportTax>() };
            ZReportTotals = new List<ZReportTotals>();
            CashIssuanceOperations = new ZReportCashIssuanceOperations();
            Body = new ZReportBody();
            FuelOperations = new ZReportFuelOperations();
            CurrencyExchangeOperations = new ZReportCurrencyExchangeOperations();
        }
    }
}
