/*
 * Builds a shift whose documents stay on the host because they were made while the server was
 * unreachable, then drives SupportService over them. The first test loads them, edits one sale,
 * deletes and re-adds another, and recomputes the Z report. It then re-signs the chain with
 * numbers captured while the shift was online and checks that the server received it in order. The
 * second test clears the not-uploaded documents. OfflineShift and StartSupport set up each test,
 * and the helper always puts the static server state back online.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Models.Support;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.PrroInfo;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// The support service (J17) on the not-uploaded documents an offline shift leaves behind:
    /// loading them, editing, adding and deleting receipts with the Z report following,
    /// re-signing the chain and uploading it to the stand-in server; deleting them from storage.
    /// </summary>
    public class SupportTests
    {
        [Fact]
        public async Task OfflineShift_IsEditedResignedAndAcceptedByTheServer()
        {
            await using var host = await TestHost.Create();
            var (register, resign) = await OfflineShift(host);
            var support = await StartSupport(host, register);
            var loaded = support.GetReceipts();
            // The shift open went online, so only the offline session start and what followed it
            // stay in support storage.
            Assert.Equal(new[] { XmlEntityType.StartOfflineSession, XmlEntityType.Sales, XmlEntityType.Sales, XmlEntityType.CashDeposit, XmlEntityType.ShiftZReport, XmlEntityType.ShiftClosed },
                loaded.Select(r => r.Type));
            var sales = loaded.Where(r => r.Type == XmlEntityType.Sales).ToList();

            // The first sale loses its second good; the second is deleted and a new sale added.
            var edited = (ReceiptBase)sales[0].ToRegistrarEntry();
            edited.Body.RemoveAt(1);
            edited.Tax.RemoveAt(1);
            edited.Total.TotalSum = 100m;
            // UpdateReceipt replaces the stored sale with the same fiscal number and shift id, as
            // the total of 100 on the next line shows.
            Assert.True(await support.UpdateReceipt(new CreateSupportReceiptModel { Xml = XmlConvertor.Serialize(edited.ToInternalModel()), ShiftId = sales[0].ShiftId }));
            Assert.Equal(100m, support.GetReceipts().Single(r => r.FiscalNumber == sales[0].FiscalNumber).TotalSum);
            await support.DeleteReceipt(sales[1].FiscalNumber);
            // The deleted sale is reused as the new one; clearing its fiscal number lets
            // CreateReceipt store it as a new document.
            var added = (ReceiptBase)sales[1].ToRegistrarEntry();
            added.Head.FiscalNumber = null;
            await support.CreateReceipt(new CreateSupportReceiptModel { Xml = XmlConvertor.Serialize(added.ToInternalModel()), ShiftId = sales[1].ShiftId });
            // Recomputes the shift's Z report from its current receipts: sales of 100 + 150 = 250
            // over two orders, and the 100 cash in as service input.
            await support.UpdateZReportIfNeeded(sales[0].ShiftId);

            var z = (ZReportContent)support.GetReceipts().Single(r => r.Type == XmlEntityType.ShiftZReport).ToRegistrarEntry();
            Assert.Equal(250m, z.Sales.Sum);
            Assert.Equal(2u, z.Sales.OrdersCount);
            Assert.Equal(100m, z.Body.ServiceInput);
            // Nothing was taken out, so service output stays zero.
            Assert.Equal(0m, z.Body.ServiceOutput);

            // Re-signs the chain with the numbers captured online and uploads it; afterwards every
            // loaded document is marked uploaded.
            Assert.True(await support.UpdateReceiptNumber(resign));

            var uploaded = support.GetReceipts();
            Assert.All(uploaded, r => Assert.True(r.Uploaded));
            // Order number 1 is the online shift open, so the six re-signed documents take 2 to 7.
            Assert.Equal(new long[] { 2, 3, 4, 5, 6, 7 }, uploaded.Select(r => r.OrderNumber));
            var server = TestServer.State.Registers[register];
            // The server's first document is that open, hence Skip(1); the rest must match the
            // uploaded fiscal numbers in order.
            Assert.Equal(uploaded.Select(r => r.FiscalNumber), server.Documents.Skip(1).Select(d => d.Info.NumFiscal));
            // uploaded[4] is the Z report, fifth in the loaded order, and it becomes the server
            // shift's Z report.
            Assert.Equal(uploaded[4].FiscalNumber, server.Shifts.Single().ZReportFiscalNumber);
            var left = await host.Provider.GetRequiredService<ISupportStorage>().GetNotUploadedReceiptsByPrroFiscalNumber(register);
            // The deleted sale stays in support storage as not uploaded, and it is the only such
            // document left.
            Assert.Equal(sales[1].FiscalNumber, Assert.Single(left).FiscalNumber);
        }

        [Fact]
        public async Task DeleteNotUploadedReceipts_EmptiesThem()
        {
            await using var host = await TestHost.Create();
            var (register, _) = await OfflineShift(host);
            var support = await StartSupport(host, register);
            Assert.NotEmpty(support.GetReceipts());

            await support.DeleteNotUploadedReceipts();

            Assert.Empty(await host.Provider.GetRequiredService<ISupportStorage>().GetNotUploadedReceiptsByPrroFiscalNumber(register));
            Assert.Empty((await StartSupport(host, register)).GetReceipts());
        }

        /// <summary>
        /// A shift opened online, then two sales, a cash in and the close made while the server is
        /// unreachable; the registrar is disposed before the server returns, so nothing is
        /// uploaded. Gives the register and the numbers to re-sign its offline documents with.
        /// </summary>
        private static async Task<(long Register, ResignReceiptsModel Resign)> OfflineShift(TestHost host)
        {
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            // State is read right after the online open, before any offline document moves the
            // local number or the offline session.
            var state = registrar.GetCurrentState();
            var resign = new ResignReceiptsModel
            {
                NextLocalNumber = (int)state.NextLocalNumber,
                OfflineSessionId = state.OfflineSessionId.Value,
                OfflineSeed = state.OfflineSeed.Value,
                OfflineNextLocalNumber = 1
            };
            try
            {
                TestServer.State.Unreachable = true;
                // Each switch is followed by a call to OfflineModeWatcher.GetCurrentState, so the
                // new reachability is observed before the next step.
                await OfflineModeWatcher.GetCurrentState();
                await registrar.CreateReceipt(TestHost.Sale());
                await registrar.CreateReceipt(TestHost.Sale());
                await registrar.CashIn(100m);
                await registrar.CloseShift();
                ((IDisposable)registrar).Dispose();
            }
            finally
            {
                // Runs even when a step above throws, because State is static and would otherwise
                // leave every later test offline.
                TestServer.State.Unreachable = false;
                await OfflineModeWatcher.GetCurrentState();
            }

            return (register, resign);
        }

        private static async Task<SupportService> StartSupport(TestHost host, long register)
        {
            var support = host.Provider.GetRequiredService<SupportService>();
            // Login must succeed before Initialize; it uses the cashier1 key file and password
            // from the test keys.
            Assert.True(support.Login(Path.Combine(TestServer.Keys, "cashier1.pfx"), "cashier1", null));
            // Only the register's fiscal number is given; GetReceipts then returns that register's
            // not-uploaded documents, which is empty after DeleteNotUploadedReceipts.
            await support.Initialize(new SupportInitParameters { PrroInformation = new PrroInfoEntity { FiscalNumber = register } });
            return support;
        }
    }
}
