/*
 * Runs one online shift from start to end and checks the money in every report, then checks one
 * mapping step of the Z report on its own. The shift test makes a sale, a partial refund, a cash
 * in and a cash out. It reads the cash balance and the X report, closes the shift, and finds the
 * stored Z report through a filter. Every sum follows from TestHost.Sale totalling 150, of which
 * 100 is paid in cash.
 */
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Dto.Enums;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// A whole online shift through the registrar, against the stand-in server (J4-J11, J14, J15),
    /// and the Z report filled from the server's shift totals.
    /// </summary>
    public class OnlineShiftTests
    {
        [Fact]
        public async Task WholeShift_FiscalisesEachDocumentAndReportsItsTotals()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            Assert.Equal(WorkMode.Online, registrar.CurrentWorkMode);

            var shiftId = await registrar.OpenShift();
            Assert.Equal(shiftId, registrar.CurrentShift.ShiftId);
            Assert.Equal(ShiftState.Opened, registrar.GetCurrentState().CurrentShiftState);

            var sale = await registrar.CreateReceipt(TestHost.Sale());
            // Refunds the sale's products after the first, paying 50 back through its first
            // payment line only.
            var refund = await registrar.RefundReceipt(new RefundReceiptModel
            {
                FiscalNumber = sale,
                TotalAmount = 50m,
                Products = TestHost.Sale().Products.Skip(1).ToList(),
                PaymentInfos = TestHost.Sale().PaymentInfos.Take(1).Select(p => { p.Paid = 50m; return p; }).ToList()
            });
            var cashIn = await registrar.CashIn(200m, "Розмінна монета");
            var cashOut = await registrar.CashOut(30m);
            var numbers = new[] { sale, refund, cashIn, cashOut };
            // Each document gets its own positive integer fiscal number.
            Assert.Equal(numbers.Length, numbers.Distinct().Count());
            Assert.All(numbers, n => Assert.True(long.Parse(n) > 0));

            // 100 cash of the sale - 50 cash refund + 200 in - 30 out
            Assert.Equal(220m, await registrar.GetCashCurrentValue());

            // The X report keeps sales at 150 in one order and counts the 50 refund separately,
            // beside the service input and output.
            var x = (ZReportContent)await registrar.XReport();
            Assert.Equal(150m, x.Sales.Sum);
            Assert.Equal(1u, x.Sales.OrdersCount);
            Assert.Equal(50m, x.Refunds.Sum);
            Assert.Equal(200m, x.Body.ServiceInput);
            Assert.Equal(30m, x.Body.ServiceOutput);

            // The stored sale holds its two product lines and two tax lines.
            var stored = await registrar.GetReceiptByFiscalNumber(register, sale);
            Assert.Equal(150m, stored.Total.TotalSum);
            Assert.Equal(2, stored.Body.Count);
            Assert.Equal(2, stored.Tax.Count);

            Assert.True(await registrar.CloseShift() > 0);
            Assert.NotNull(registrar.CurrentShift.ClosedAt);
            Assert.Equal(ShiftState.Closed, registrar.GetCurrentState().CurrentShiftState);
            // Closing the shift leaves the cash balance at 220.
            Assert.Equal(220m, await registrar.GetCashCurrentValue());

            var zReports = await registrar.GetReceiptsByFilter(new FilterReceiptsModel
            {
                RegistrarFiscalNumbers = new() { register },
                DocumentTypes = new() { XmlEntityType.ZReport }
            });
            var z = Assert.IsType<ZReportContent>(Assert.Single(zReports.RegistrarEntries));
            Assert.Equal(150m, z.Sales.Sum);
            Assert.Equal(50m, z.Refunds.Sum);
        }

        [Fact]
        public void ShiftTotalsOfCurrencyExchange_FillTheZReportsDetails()
        {
            var report = new ZReportContent();

            // Only the conversion details are set, and the report is expected to copy
            // ConversionOutForeignCurrency and its storno into one detail's Convertation fields.
            report.FillZReportWithShiftTotals(new ShiftTotals
            {
                CurrencyConversion = new ShiftTotalsCurrencyConversion
                {
                    Details = new() { new() { CurrencyCode = 840, ConversionOutForeignCurrency = 100m, StornoConversionOutForeignCurrency = 10m } }
                }
            });

            var detail = Assert.Single(report.CurrencyExchangeOperations.Details);
            Assert.Equal((100m, 10m), (detail.SumConvertationOutForeign, detail.SumStornoConvertationOutForeign));
        }
    }
}
