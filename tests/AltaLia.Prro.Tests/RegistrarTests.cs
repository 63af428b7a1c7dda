/*
 * Checks how the registrar is wired into a host, how login and key reading work, and the rules it
 * keeps before shift work. Most tests use TestHost, and the first also builds its own service
 * collection to show that AddSupport without settings reuses the configuration from AddPrroCore.
 * Login is tried with a key file path, key bytes, and a device found by name or by index. Business
 * units come from the server first and then from storage. The shift rules run in order, because
 * testing mode is accepted before the shift opens and refused after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.EuSignCpWrapper;
using AltaLia.Prro.Core;
using AltaLia.Prro.Core.Command;
using AltaLia.Prro.Core.Exceptions;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Example.Storage;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// Wiring into a host (J1, support sharing the core's settings), login and key info (J2), business units and registers (J3), the
    /// registrar's state (J4), cancelling and cash withdrawal (J8, J9), and the shift rules the
    /// registrar refuses.
    /// </summary>
    public class RegistrarTests
    {
        [Fact]
        public async Task Host_ResolvesTheLibrarysServices()
        {
            await using var host = await TestHost.Create();
            Assert.NotNull(host.Provider.GetRequiredService<IProgramRegistrar>());
            Assert.NotNull(host.Provider.GetRequiredService<ICommandService>());
            Assert.NotNull(host.Provider.GetRequiredService<IServiceDocumentBuilder>());
            Assert.NotNull(host.Provider.GetRequiredService<SupportService>());

            // support registered without settings of its own keeps the core's
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton<InMemoryStore>();
            // The settings set only the server address and a list holding one UKTZED code.
            services.AddPrroCore<InMemoryPrroStorage, InMemoryDocumentStorage>(config =>
            {
                config.ServerUrl = TestServer.Url;
                config.LoadUktzedDelegate = () => new List<string> { "2106909890" };
            });
            services.AddSupport<InMemorySupportStorage>();
            await using var provider = services.BuildServiceProvider();
            // The configuration resolved here carries the core's server address, although
            // AddSupport was given no settings.
            Assert.Equal(TestServer.Url, provider.GetRequiredService<PrroConfiguration>().ServerUrl);
            var registrar = provider.GetRequiredService<IProgramRegistrar>();
            // The provider built this way works for real calls: a login and a fetch of business
            // units from the server.
            Assert.True(registrar.Login(Path.Combine(TestServer.Keys, "cashier2.pfx"), "cashier2", null));
            Assert.NotEmpty((await registrar.GetBusinessUnitsFromServer()).BusinessUnits);
        }

        [Fact]
        public async Task Login_WithKeyFileBytesAndDevice_ReadsTheOwner()
        {
            await using var host = await TestHost.Create();
            var registrar = host.Registrar;
            var keyFile = Path.Combine(TestServer.Keys, "cashier1.pfx");

            // A wrong password makes Login return false instead of throwing.
            Assert.False(registrar.Login(keyFile, "wrong", null));
            Assert.True(registrar.Login(keyFile, "cashier1", null));
            Assert.Equal("Іваненко Іван Іванович", registrar.CashierName);
            registrar.Logout();

            // The bytes overload takes the password and a last argument, here 1 where the path
            // overload got null.
            Assert.True(registrar.Login(File.ReadAllBytes(Path.Combine(TestServer.Keys, "cashier2.pfx")), "cashier2", 1));
            Assert.Equal("Петренко Петро Петрович", registrar.CashierName);

            // With the key folder set to the test keys, a key file shows up as a device of a
            // hardware key provider, found here by its DeviceName.
            EuSignCpLibraryFactory.KeyFolder = TestServer.Keys;
            var provider = PrivateKeyUtils.GetHardwareKeyProviders().Single(p => p.DeviceName == "cashier1.pfx");
            Assert.True(registrar.Login(provider.TypeName, provider.DeviceName, "cashier1", null));
            Assert.Equal("Іваненко Іван Іванович", registrar.CashierName);
            // The same device is also accepted by its type and device indexes.
            Assert.True(registrar.Login(provider.TypeIndex, provider.DeviceIndex, provider.DeviceName, "cashier1", null));

            var info = PrivateKeyUtils.GetPrivateKeyInfo(keyFile, "cashier1");
            Assert.Equal("1234567890", info.Owner.SubjDRFOCode);
            // The serial read from the key file matches the one the registrar took at login.
            Assert.Equal(registrar.PrivateKeySerialNumber, info.Owner.Serial);
        }

        [Fact]
        public async Task BusinessUnits_ComeFromTheServerThenFromStorage()
        {
            await using var host = await TestHost.Create();
            var registrar = host.Registrar;
            Assert.True(registrar.Login(Path.Combine(TestServer.Keys, "cashier2.pfx"), "cashier2", null));

            var fromServer = await registrar.GetBusinessUnitsFromServer();
            var unit = Assert.Single(fromServer.BusinessUnits);
            Assert.Equal(1001, unit.TaxObjId);

            // Storage now returns the unit fetched from the server under the company test, and it
            // is found again by register fiscal number and key serial.
            var units = await registrar.GetBusinessUnits("test");
            Assert.Equal(unit.TaxObjId, Assert.Single(units).TaxObjId);
            var byNumber = await registrar.GetBusinessUnitsByFiscalNumber(4000000002, registrar.PrivateKeySerialNumber, "test");
            Assert.Equal(1001, byNumber.TaxObjId);

            var commands = host.Provider.GetRequiredService<ICommandService>();
            Assert.NotEqual(default, (await commands.GetServerState()).Timestamp);
            // A signer made from the cashier's key is set before the cashier list is asked for.
            var signer = EuSignCpLibraryFactory.Create();
            signer.ReadPrivateKey(Path.Combine(TestServer.Keys, "cashier2.pfx"), "cashier2", null);
            commands.Signaturer = signer;
            var cashiers = await commands.GetCashierList();
            Assert.Contains(cashiers.Operators, c => c.RegNum == "2345678901");
        }

        [Fact]
        public async Task Registrar_KeepsItsStateAndRefusesWhatTheShiftDoesNotAllow()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);

            Assert.Equal(register, registrar.CurrentRegistrarInfo.FiscalNumber);
            Assert.Equal(ShiftState.Closed, registrar.GetCurrentState().CurrentShiftState);
            // With the shift closed, a receipt is refused with ShiftStateException.
            await Assert.ThrowsAsync<ShiftStateException>(() => registrar.CreateReceipt(TestHost.Sale()));
            Assert.True(registrar.SetTestingMode(true));

            await registrar.OpenShift();
            Assert.True(registrar.IsTestingMode);
            // Once the shift is open, the mode cannot be changed: the call returns false and
            // IsTestingMode stays true.
            Assert.False(registrar.SetTestingMode(false));
            // Opening a shift that is already open throws.
            await Assert.ThrowsAnyAsync<Exception>(() => registrar.OpenShift());

            var unknownTax = TestHost.Sale();
            // A tax letter the register does not know is refused with ArgumentException.
            unknownTax.Products[0].TaxLetters = "В";
            await Assert.ThrowsAsync<ArgumentException>(() => registrar.CreateReceipt(unknownTax));

            await registrar.RefreshPrroState();
            // The two refused calls used no local number, so after the shift opening the next
            // number is 2.
            Assert.Equal(2, registrar.GetCurrentState().NextLocalNumber);
        }

        [Fact]
        public async Task CancelAndCashWithdrawal_AreFiscalisedAndStored()
        {
            await using var host = await TestHost.Create();
            var register = TestServer.NextRegister();
            var registrar = await host.Start(register);
            await registrar.OpenShift();

            var sale = await registrar.CreateReceipt(TestHost.Sale());
            var storno = await registrar.CancelReceiptByFiscalNumber(sale);
            Assert.NotEqual(sale, storno);
            // The storno undoes the sale's cash, so the balance is back at zero.
            Assert.Equal(0m, await registrar.GetCashCurrentValue());

            // Cash withdrawal takes the same receipt model as a sale, and its stored total is 150.
            var withdrawal = await registrar.CashWithdrawal(TestHost.Sale());
            var stored = await registrar.GetReceiptByFiscalNumber(register, withdrawal);
            Assert.Equal(150m, stored.Total.TotalSum);
        }
    }
}
