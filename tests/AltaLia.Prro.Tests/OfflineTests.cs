/*
 * Drives the registrar through offline work against TestServer. SetUnreachable flips the server's
 * reachability and waits until OfflineModeWatcher reports it. While offline, the registrar gives
 * out dotted fiscal numbers whose first part is the offline session id, and WaitUploaded polls
 * storage until that session's queued documents are gone. Server reads the server-side register,
 * so the asserts compare what was accepted with the registrar's own state. TestServer.State is
 * static, so every test that cuts the server off restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.EuSignCpWrapper;
using AltaLia.Prro.Core;
using AltaLia.Prro.Core.Command;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Exceptions;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Exceptions;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.Receipt;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// Offline work through the registrar (J12): the server drops out and comes back, manual
    /// offline, a state without an offline counter, an uploaded session whose stored documents are
    /// gone, offline limits, a refused packet, and an offline Z report and shift close (also asked of
    /// the command service while it is online).
    /// </summary>
    public class OfflineTests
    {
        [Fact]
        public async Task ServerOutage_SellsOffline_ThenUploadsAndContinuesOnline()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            string[] offline;
            try
            {
                await SetUnreachable(true);
                // The watcher's switch alone moves the registrar into Offline before any receipt
                // is made.
                Assert.Equal(WorkMode.Offline, registrar.CurrentWorkMode);
                // Both sales fall into the same offline session.
                offline = new[] { await registrar.CreateReceipt(TestHost.Sale()), await registrar.CreateReceipt(TestHost.Sale()) };
            }
            finally
            {
                await SetUnreachable(false);
            }

            // The offline session id is the part of an offline fiscal number before its first dot.
            var session = long.Parse(offline[0].Split('.')[0]);
            // The start document took local number 1, so with their last dotted part cut off the
            // two sales read session.2 and session.3.
            Assert.Equal(new[] { $"{session}.2", $"{session}.3" }, offline.Select(n => n[..n.LastIndexOf('.')]));
            // The upload must finish first, because the order check below expects the offline
            // receipts to come before the online one on the server.
            await WaitUploaded(host, session);
            var online = await registrar.CreateReceipt(TestHost.Sale());

            Assert.Equal(WorkMode.Online, registrar.CurrentWorkMode);
            // Online fiscal numbers are plain integers, unlike the dotted offline ones.
            Assert.True(long.TryParse(online, out _));
            var server = Server(register);
            // The upload ended the offline session on the server.
            Assert.Null(server.Session);
            Assert.Equal(new[] { offline[0], offline[1], online }, server.Documents.Where(d => d.Is(DocumentType.Receipt)).Select(d => d.Info.NumFiscal));
            // After the upload, the server and the registrar agree on the next local number.
            Assert.Equal(server.NextLocalNum, registrar.GetCurrentState().NextLocalNumber);
        }

        [Fact]
        public async Task ServerOutageBeforeTheShift_OpensTheShiftOffline()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            string sale;
            try
            {
                // The watcher goes offline before any shift exists, so the shift opening itself is
                // made offline.
                await SetUnreachable(true);
                await registrar.OpenShift();
                sale = await registrar.CreateReceipt(TestHost.Sale());
            }
            finally
            {
                await SetUnreachable(false);
            }

            await WaitUploaded(host, long.Parse(sale.Split('.')[0]));
            Assert.Contains(Server(register).Documents, d => d.Info.NumFiscal == sale);
            // The shift that arrived with the session stays open on the server.
            Assert.Null(Server(register).Shifts.Last().ClosedAt);
        }

        [Fact]
        public async Task ManualOffline_QueuesUntilSwitchedOff_ManualStopClosesTheSession()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();

            // Manual offline keeps the registrar offline even though the server can be reached.
            await registrar.SetManualOfflineMode(true);
            Assert.Equal(WorkMode.ManualOffline, registrar.CurrentWorkMode);
            var sale = await registrar.CreateReceipt(TestHost.Sale());
            // The sale is held back, and the server still holds a single document.
            Assert.Single(Server(register).Documents);

            // Making the start document set the watcher offline; its next poll finds the server.
            Assert.False(await OfflineModeWatcher.GetCurrentState());
            // The poll alone does not leave manual mode; only SetManualOfflineMode(false) does.
            Assert.Equal(WorkMode.ManualOffline, registrar.CurrentWorkMode);
            await registrar.SetManualOfflineMode(false);
            Assert.Equal(WorkMode.Online, registrar.CurrentWorkMode);
            // Switching off uploads the queued sale, but the session stays open on the server
            // until a stop document is sent.
            Assert.Equal(sale, Server(register).Documents.Last().Info.NumFiscal);
            Assert.NotNull(Server(register).Session);

            var state = registrar.GetCurrentState();
            // The stop document takes both counters from the current state, and the offline one is
            // expected to be set after offline work.
            await registrar.ManualSendStopOfflineSession(state.NextLocalNumber, state.OfflineNextLocalNumber!.Value);
            Assert.Null(Server(register).Session);
            Assert.True(Server(register).Documents.Last().Is(DocumentType.StopOfflineSession));
            // the register goes on online in the session the server reserved next
            Assert.True(long.TryParse(await registrar.CreateReceipt(TestHost.Sale()), out _));
        }

        [Fact]
        public async Task StateWithoutAnOfflineCounter_NumbersOfflineDocumentsFromOne()
        {
            await using var host = await TestHost.Create();
            var registrar = await host.Start(TestServer.NextRegister());
            await registrar.OpenShift();
            await registrar.SetManualOfflineMode(true);
            // Clears the offline counter to cover a state that has none, so offline numbering has
            // to start again.
            registrar.GetCurrentState().OfflineNextLocalNumber = null;

            var sale = await registrar.CreateReceipt(TestHost.Sale());

            // the start document took 1
            Assert.Equal("2", sale.Split('.')[1]);
            // The counter is written back as one past the sale's local number.
            Assert.Equal(3, registrar.GetCurrentState().OfflineNextLocalNumber);
        }

        [Fact]
        public async Task UploadedSessionWithoutStoredDocuments_GoesOnWithoutAStopDocument()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            await registrar.SetManualOfflineMode(true);
            var sale = await registrar.CreateReceipt(TestHost.Sale());
            // The watcher sees the server again before manual offline is switched off, as in the
            // manual-offline test.
            await OfflineModeWatcher.GetCurrentState();
            await registrar.SetManualOfflineMode(false);
            var session = long.Parse(sale.Split('.')[0]);
            var storage = Storage(host);
            ReceiptEntity stored;
            // Deletes the session's stored receipts one by one, the last first, until the lookup
            // returns null.
            while ((stored = await storage.GetLastReceiptByOfflineSessionId(session)) != null)
            {
                await storage.DeleteReceipt(stored.FiscalNumber);
            }

            // With nothing stored for the uploaded session, the next receipt goes straight online
            // with no stop document before it.
            var online = await registrar.CreateReceipt(TestHost.Sale());

            Assert.True(long.TryParse(online, out _));
            Assert.Equal(online, Server(register).Documents.Last().Info.NumFiscal);
        }

        [Fact]
        public async Task ZReport_IsMadeOfflineWhenAskedWhileTheServiceIsOnline()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            // The command service is set up by hand: company id, the cashier's key as signer, the
            // business unit and the register's info, and then a state refresh.
            var library = EuSignCpLibraryFactory.Create();
            library.ReadPrivateKey(Path.Combine(TestServer.Keys, "cashier1.pfx"), "cashier1", null);
            var command = host.Provider.GetRequiredService<ICommandService>();
            command.SetCompanyId("test");
            command.Signaturer = library;
            command.BusinessUnit = registrar.CurrentBusinessUnit;
            command.PrroInfo = registrar.CurrentBusinessUnit.PrroInfos.Single(p => p.FiscalNumber == register);
            await command.RefreshPrroState();

            // ZReport is called with true while the server is reachable, and the asserts below
            // expect an offline report.
            var report = (await command.ZReport(true)).ZReportInitiator;

            Assert.True(report.Head.Offline);
            // The report's number starts with the session id the server had reserved, and the
            // server's shift records no Z report for it.
            Assert.StartsWith($"{Server(register).ReservedSessionId}.", report.Head.FiscalNumber);
            Assert.Null(Server(register).Shifts.Last().ZReportFiscalNumber);
        }

        [Fact]
        public async Task OfflineLimits_BlockTheRegisterOnlyWhenPassed()
        {
            await using var host = await TestHost.Create();
            var config = host.Provider.GetRequiredService<PrroConfiguration>();
            // At most six receipts in one offline session, and two minutes of offline time a
            // month.
            config.SingleOfflineReceiptsMaxCount = 6;
            config.MonthlyOfflineMaxTime = TimeSpan.FromMinutes(2);
            var registrar = await host.Start(TestServer.NextRegister());
            await registrar.OpenShift();
            string sale;
            try
            {
                await SetUnreachable(true);
                sale = await registrar.CreateReceipt(TestHost.Sale());
                // A one-second pause so that some offline time has passed before the checks.
                await Task.Delay(1000);
                for (var i = 0; i < 3; i++)
                {
                    // each check counts this session's minute once: far from the monthly limit
                    Assert.Equal(WorkMode.Offline, registrar.CurrentWorkMode);
                    // Called only for the checks it runs, and its result is dropped.
                    registrar.GetCurrentState();
                }

                await registrar.CreateReceipt(TestHost.Sale());
                await registrar.CreateReceipt(TestHost.Sale());
                // start and three sales: more than 6 - 3 documents
                await Assert.ThrowsAsync<OfflineNotSupportedException>(() => registrar.CreateReceipt(TestHost.Sale()));
                // Passing the limit leaves the register Blocked, not merely offline.
                Assert.Equal(WorkMode.Blocked, registrar.CurrentWorkMode);
            }
            finally
            {
                await SetUnreachable(false);
            }

            // After the server is restored, the session queued up to the limit still uploads in
            // full.
            await WaitUploaded(host, long.Parse(sale.Split('.')[0]));
        }

        [Fact]
        public async Task BrokenChain_PacketIsRefusedAndDocumentsStayQueued()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            var storage = Storage(host);
            string first;
            try
            {
                await SetUnreachable(true);
                first = await registrar.CreateReceipt(TestHost.Sale());
                // The first offline receipt is replaced in storage by a copy whose hash is
                // overwritten, and the next sale then follows the altered record.
                var stored = await storage.GetReceiptByFiscalNumber(register, first);
                await storage.DeleteReceipt(first);
                stored.Hash = new string('0', 64);
                await storage.SaveReceipt(new SaveReceiptModel(stored, null, null));
                await registrar.CreateReceipt(TestHost.Sale());
            }
            finally
            {
                await SetUnreachable(false);
            }

            // the watcher's upload of the session goes the same way
            var refused = await Assert.ThrowsAsync<PrroServerException>(registrar.GoToOnlineWithoutReceiptCreating);
            Assert.Equal(ErrorCode.PackageValidationError, refused.ErrorCode);
            // The start document and both sales stay queued, and the server keeps only the
            // document sent before going offline.
            Assert.Equal(3, await storage.GetDocumentsCountForOfflineSession(long.Parse(first.Split('.')[0])));
            Assert.Single(Server(register).Documents);
        }

        [Fact]
        public async Task OfflineZReportAndClose_AreUploadedWithTheSession()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();
            await registrar.CreateReceipt(TestHost.Sale());
            try
            {
                await SetUnreachable(true);
                // The second sale, and the shift close with its Z report, are made offline.
                await registrar.CreateReceipt(TestHost.Sale());
                await registrar.CloseShift();
            }
            finally
            {
                await SetUnreachable(false);
            }

            Assert.NotNull(registrar.CurrentShift.ClosedAt);
            var z = Assert.IsType<ZReportContent>(Assert.Single((await registrar.GetReceiptsByFilter(new FilterReceiptsModel
            {
                RegistrarFiscalNumbers = new() { register },
                DocumentTypes = new() { XmlEntityType.ZReport }
            })).RegistrarEntries));
            Assert.True(z.Head.Offline);
            // Both sales count in the offline Z report, 300 over two orders, which is 150 for each
            // TestHost.Sale.
            Assert.Equal(300m, z.Sales.Sum);
            Assert.Equal(2u, z.Sales.OrdersCount);
            // The Z report's number gives the offline session to wait for.
            await WaitUploaded(host, long.Parse(z.Head.FiscalNumber.Split('.')[0]));

            var shift = Server(register).Shifts.Last();
            Assert.Equal(z.Head.FiscalNumber, shift.ZReportFiscalNumber);
            Assert.NotNull(shift.ClosedAt);
            // A new shift opens once the closed one has been uploaded.
            Assert.True(await registrar.OpenShift() > 0);
        }

        /// <summary>The server's register (replaced by a copy whenever a packet goes through).</summary>
        private static TaxServer.Register Server(long register) => TestServer.State.Registers[register];

        /// <summary>Cuts the server off (or brings it back) and lets the offline watcher see it.</summary>
        private static async Task SetUnreachable(bool unreachable)
        {
            // Awaiting the watcher makes it report the new reachability before the test goes on,
            // and the assert fails fast if it did not.
            TestServer.State.Unreachable = unreachable;
            Assert.Equal(unreachable, await OfflineModeWatcher.GetCurrentState());
        }

        /// <summary>The host's registrar storage.</summary>
        private static IPrroStorage Storage(TestHost host)
        {
            var storage = host.Provider.GetRequiredService<IPrroStorage>();
            // Storage queries run per company, and these tests all use the company id test, as the
            // command service setup does.
            storage.SetCompanyId("test");
            return storage;
        }

        /// <summary>Waits until the host has sent every document of the offline session.</summary>
        private static async Task WaitUploaded(TestHost host, long session)
        {
            var storage = Storage(host);
            // Polls up to 100 times at 100 ms, about ten seconds, and then asserts the queue is
            // empty, so a stuck upload fails the test.
            for (var i = 0; i < 100 && await storage.GetDocumentsCountForOfflineSession(session) > 0; i++)
            {
                await Task.Delay(100);
            }

            Assert.Equal(0, await storage.GetDocumentsCountForOfflineSession(session));
        }
    }
}
