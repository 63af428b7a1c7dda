/*
 * Checks restore and catch-up between hosts that share one test server. Each test takes a fresh
 * register number, starts it on one TestHost and makes documents there. It then inspects those
 * documents from a second host or through the server. Documents made on one host are compared with
 * what another host's storage holds after RestoreAllReceiptsFromServer, or after Start runs again.
 * Shift and Stored are the helpers the tests share for making and reading documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Documents.Exceptions;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.Receipt;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// Restoring a register's documents from the server into another host's empty storage (J15),
    /// the resync Initialize runs when storage is behind the server, fetching a receipt from the
    /// server (J16), and the periodic report over restored Z reports (J17, J18).
    /// </summary>
    public class RestoreTests
    {
        [Fact]
        public async Task RestoreAll_BringsShiftsOfAnotherDeviceIntoEmptyStorage()
        {
            // A new register number per test keeps this register's documents on the server apart
            // from those of other tests.
            var register = TestServer.NextRegister();
            List<ReceiptEntity> made;
            // The first host is disposed at the end of this block, so the second host's storage
            // holds nothing of this register and everything it ends up with must come from the
            // server.
            await using (var first = await TestHost.Create())
            {
                var registrar = await first.Start(register);
                // Shift 1 holds one more document than shift 2, the cash in, which gives the 5 and
                // 4 checked below.
                await Shift(registrar, 200m);
                await Shift(registrar, 0m);
                made = await Stored(first, register);
            }

            await using var second = await TestHost.Create();
            var restored = await second.Start(register);
            var progress = new List<(RestoreStatusType, int)>();
            // Every progress callback is recorded so the test can check both that the receipts
            // stage was reported and that the last report is Finish at 100.
            restored.RestoreReceiptStatus = p => progress.Add((p.StatusType, p.StatusProgress));
            await restored.RestoreAllReceiptsFromServer();

            var copies = await Stored(second, register);
            // Both lists come from Stored, sorted by OrderNumber, so the copies must match the
            // originals one to one and in the same order.
            Assert.Equal(made.Select(r => (r.FiscalNumber, r.Type, r.TotalSum)), copies.Select(r => (r.FiscalNumber, r.Type, r.TotalSum)));
            Assert.Equal(new[] { 5, 4 }, copies.GroupBy(r => r.ShiftId).Select(g => g.Count()));
            Assert.Equal((RestoreStatusType.Finish, 100), progress.Last());
            Assert.Contains(progress, p => p.Item1 == RestoreStatusType.RestoreReceipts);
            // The restored registrar takes its current shift from the restored documents: the
            // second shift, already closed.
            Assert.Equal(2, restored.CurrentShift.ShiftId);
            Assert.NotNull(restored.CurrentShift.ClosedAt);

            // The two Z reports (150 each, cash 100 and card 50 each, 200 put in on the first).
            var filter = new BaseFilterReceiptsModel { From = DateTime.Today, To = DateTime.Now.AddMinutes(1) };
            var report = await restored.GetPeriodicReport(filter);
            Assert.Equal(300m, report.Sales.Sum);
            Assert.Equal(2u, report.Sales.OrdersCount);
            // Pay forms come out cash first, then card, each summed over both Z reports: 100 + 100
            // and 50 + 50.
            Assert.Equal(new[] { 200m, 100m }, report.Sales.PayForms.Select(p => p.Sum));
            Assert.Equal(200m, report.Body.ServiceInput);
            // One total per Z report, in the same order as the stored Z reports.
            Assert.Equal(made.Where(r => r.Type == XmlEntityType.ZReport).Select(r => r.FiscalNumber), report.ZReportTotals.Select(t => t.ZReportFiscalNumber));

            // Before Initialize the report needs its register and company, and takes its head from the first Z report.
            var fresh = second.Provider.GetRequiredService<IProgramRegistrar>();
            // This registrar is resolved straight from the provider and never started. Because the
            // filter has neither a register nor a company, the report throws
            // ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => fresh.GetPeriodicReport(filter));
            // Filling in the register and the same company id that Stored uses lets the report
            // read the restored Z reports from storage without Start.
            filter.RegistrarFiscalNumbers = new() { register };
            filter.CompanyId = "test";
            var offline = await fresh.GetPeriodicReport(filter);
            Assert.Equal(register, offline.Head.FiscalPrroNumber);
            Assert.Equal(300m, offline.Sales.Sum);
        }

        [Fact]
        public async Task Initialize_CatchesUpWithDocumentsAnotherDeviceAddedToTheOpenShift()
        {
            var register = TestServer.NextRegister();
            await using var first = await TestHost.Create();
            var registrar = await first.Start(register);
            await registrar.OpenShift();
            var sale = await registrar.CreateReceipt(TestHost.Sale());
            // Logging out leaves the shift open with one sale, so the second device works inside
            // that same open shift.
            registrar.Logout();

            string other;
            await using (var second = await TestHost.Create())
            {
                var registrar2 = await second.Start(register);
                other = await registrar2.CreateReceipt(TestHost.Sale());
                // Cancelling by fiscal number reverses the first device's sale, which the first
                // host's storage has not yet seen.
                await registrar2.CancelReceiptByFiscalNumber(sale);
            }

            // The other device's sale (100 in cash) is caught up, and the first sale is cancelled.
            await first.Start(register);
            // The value Start returns is dropped; the lookups go through the registrar obtained
            // earlier from the same host.
            Assert.Equal(150m, (await registrar.GetReceiptByFiscalNumber(register, other)).Total.TotalSum);
            // Cash comes to 100 from the first sale, plus 100 from the other device's sale, minus
            // 100 for the cancellation, which leaves 100.
            Assert.Equal(100m, await registrar.GetCashCurrentValue());
            // The shift can still be closed after catching up; only a positive result is checked.
            Assert.True(await registrar.CloseShift() > 0);
        }

        [Fact]
        public async Task FromTax_GivesTheSignedReceipt_AndNullForAnythingElse()
        {
            var register = TestServer.NextRegister();
            await using var host = await TestHost.Create();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            var sale = await registrar.CreateReceipt(TestHost.Sale());
            await registrar.CloseShift();

            // Fetches the receipt from the server by its fiscal number: two goods, 150 in total.
            var receipt = await registrar.GetReceiptByFiscalNumberFromTax(sale);
            Assert.Equal(150m, receipt.Total.TotalSum);
            Assert.Equal(2, receipt.Body.Count);
            Assert.Equal(sale, receipt.Head.FiscalNumber);
            var zReport = (await Stored(host, register)).Single(r => r.Type == XmlEntityType.ZReport).FiscalNumber;
            // A Z report of this register gives null, just as a fiscal number the server has no
            // document for does.
            Assert.Null(await registrar.GetReceiptByFiscalNumberFromTax(zReport));
            Assert.Null(await registrar.GetReceiptByFiscalNumberFromTax("999999999"));
            // Passing 4000000999 as the second argument makes the server call fail, and this
            // surfaces as PrroServerException rather than null.
            await Assert.ThrowsAsync<PrroServerException>(() => registrar.GetReceiptByFiscalNumberFromTax(sale, 4000000999));
        }

        /// <summary>Opens a shift, sells, puts cash in when given, and closes it with its Z report.</summary>
        private static async Task Shift(IProgramRegistrar registrar, decimal cashIn)
        {
            await registrar.OpenShift();
            await registrar.CreateReceipt(TestHost.Sale());
            // Zero skips the cash in, so that shift holds one document fewer.
            if (cashIn > 0)
            {
                await registrar.CashIn(cashIn);
            }

            await registrar.CloseShift();
        }

        /// <summary>The host's stored documents of the register, in order.</summary>
        private static async Task<List<ReceiptEntity>> Stored(TestHost host, long register)
        {
            var storage = host.Provider.GetRequiredService<IPrroStorage>();
            // The company id must be set before querying; the report filter in the first test uses
            // the same "test" id.
            storage.SetCompanyId("test");
            // Sorting by OrderNumber lets lists from two hosts be compared position by position.
            return (await storage.GetReceiptsByFilter(new FilterReceiptsModel { RegistrarFiscalNumbers = new() { register } }))
                .OrderBy(r => r.OrderNumber).ToList();
        }
    }
}
