using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AltaLia.Prro.Core;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Example.Storage;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TaxServer;
using Xunit;

// The library's offline watcher is static: tests run one at a time against one server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// The stand-in tax server of the test run, on a free loopback port, with extra registers so
    /// that every test works on a register of its own.
    /// </summary>
    internal static class TestServer
    {
        private static readonly Lazy<Task<WebApplication>> Server = new(Start);
        private static int _nextRegister;

        public static string Root { get; } = FindRoot();
        public static string Keys => Path.Combine(Root, "stubs", "keys");
        public static string Url { get; private set; }

        public static Task<WebApplication> App => Server.Value;

        /// <summary>The server's state (set Unreachable to cut the register off).</summary>
        public static FiscalState State => App.Result.Services.GetRequiredService<FiscalState>();

        /// <summary>A register of tax object 1001 that no other test uses.</summary>
        public static long NextRegister() => 4000000100 + Interlocked.Increment(ref _nextRegister);

        private static async Task<WebApplication> Start()
        {
            var data = JObject.Parse(File.ReadAllText(Path.Combine(Root, "stubs", "TaxServer", "Data", "objects.json")));
            var registers = (JArray)data["TaxObjects"][0]["TransactionsRegistrars"];
            for (var i = 1; i <= 40; i++)
            {
                registers.Add(new JObject { ["NumFiscal"] = 4000000100 + i, ["NumLocal"] = 100 + i, ["Name"] = $"Test {i}", ["Closed"] = false });
            }

            var dataFile = Path.Combine(Path.GetTempPath(), $"prro-objects-{Guid.NewGuid():N}.json");
            File.WriteAllText(dataFile, data.ToString());

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";
            return await TaxServerHost.StartAsync(Url, Keys, dataFile);
        }

        private static string FindRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "AltaLia.Prro.sln")))
            {
                directory = directory.Parent;
            }

            return directory.FullName;
        }
    }

    /// <summary>
    /// One host application: the library wired as a host wires it, with the example's in-memory
    /// storage (one store per host).
    /// </summary>
    internal sealed class TestHost : IAsyncDisposable
    {
        private TestHost(ServiceProvider provider)
        {
            Provider = provider;
            Registrar = provider.GetRequiredService<IProgramRegistrar>();
        }

        public ServiceProvider Provider { get; }
        public IProgramRegistrar Registrar { get; }

        public static readonly List<TaxDefinition> Taxes = new()
        {
            new TaxDefinition { Letter = 'А', Name = "ПДВ", Percent = 20, Type = TaxType.VAT },
            new TaxDefinition { Letter = 'Б', Name = "ПДВ", Percent = 7, Type = TaxType.VAT }
        };

        public static async Task<TestHost> Create()
        {
            await TestServer.App;
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton<InMemoryStore>();
            Action<Documents.Models.Configuration.PrroConfiguration> configure = config =>
            {
                config.ServerUrl = TestServer.Url;
                config.KATOTTGServerUrl = TestServer.Url;
                config.GateServerUrl = TestServer.Url + "/WebSrvGate/gate.asmx";
                config.LoadUktzedDelegate = () => new List<string> { "2106909890" };
            };
            services.AddPrroCore<InMemoryPrroStorage, InMemoryDocumentStorage>(configure);
            services.AddSupport<InMemorySupportStorage>(configure);
            var host = new TestHost(services.BuildServiceProvider());
            // A test before may have left the shared watcher offline.
            await OfflineModeWatcher.GetCurrentState();
            return host;
        }

        /// <summary>
        /// Logs in with a key of stubs/keys and initializes the given register.
        /// </summary>
        public async Task<IProgramRegistrar> Start(long register, string key = "cashier1", string companyId = "test")
        {
            Assert.True(Registrar.Login(Path.Combine(TestServer.Keys, key + ".pfx"), key, null));
            var unit = (await Registrar.GetBusinessUnits(companyId))
                .First(u => u.PrroInfos.Any(p => p.FiscalNumber == register));
            await Registrar.Initialize(new ProgramRegistrarInitParameters
            {
                BusinessUnit = unit,
                Information = unit.PrroInfos.First(p => p.FiscalNumber == register),
                TaxDefinitions = Taxes,
                CompanyId = companyId
            });
            return Registrar;
        }

        /// <summary>A sale of two goods of taxes А and Б, paid 100 in cash and 50 by card.</summary>
        public static CreateReceiptModel Sale() => new()
        {
            TotalAmount = 150m,
            Products = new List<FiscalProduct>
            {
                new() { Code = "1", Name = "Хліб", Price = 50m, Quantity = 2, TotalPrice = 100m, TotalPriceWithoutDiscount = 100m, TaxLetters = "А" },
                new() { Code = "2", Name = "Ліки", Price = 50m, Quantity = 1, TotalPrice = 50m, TotalPriceWithoutDiscount = 50m, TaxLetters = "Б" }
            },
            PaymentInfos = new List<FiscalPayment>
            {
                new() { Type = PaymentType.Cash, Name = "Готівка", Paid = 100m },
                new() { Type = PaymentType.Card, Name = "Картка", Paid = 50m }
            }
        };

        public async ValueTask DisposeAsync()
        {
            try
            {
                Registrar.Logout();
            }
            catch (Exception)
            {
                // not logged in
            }

            await Provider.DisposeAsync();
        }
    }
}
