/*
 * Runs a console walk-through of the library. It reads up to three optional arguments and builds a
 * dependency-injection container with the core services over the example's in-memory storages. It
 * then logs in with a key file and picks the first business unit and its first register. Next it
 * opens a shift, sells, refunds, deposits cash, prints an X report, closes the shift and reads
 * back the latest Z report. Each result goes to the console, and the exit code is 1 when login
 * fails and 0 at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Example.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace AltaLia.Prro.Example
{
    /// <summary>
    /// The example host: wires the library with its in-memory storage and drives one register
    /// through a shift against the stand-in tax server.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point: [tax server url] [key file] [key password].
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            // Arguments are taken by position, and any that are missing fall back to built-in
            // defaults, so passing only the url keeps the default key file and password. The
            // trailing slash is trimmed because the gate address below is built by appending a
            // path that itself starts with a slash; without the trim, a url ending in a slash
            // would produce a double slash.
            var serverUrl = args.Length > 0 ? args[0].TrimEnd('/') : "http://127.0.0.1:5080";
            var keyPath = args.Length > 1 ? args[1] : "stubs/keys/cashier1.pfx";
            var password = args.Length > 2 ? args[2] : "cashier1";

            var services = new ServiceCollection();
            services.AddLogging();
            // Registered as a singleton so the provider hands the same InMemoryStore to both
            // storage classes, which then share one set of data and one lock.
            services.AddSingleton<InMemoryStore>();
            services.AddPrroCore<InMemoryPrroStorage, InMemoryDocumentStorage>(config =>
            {
                config.ServerUrl = serverUrl;
                config.KATOTTGServerUrl = serverUrl;
                config.GateServerUrl = serverUrl + "/WebSrvGate/gate.asmx";
                // The delegate returns a fixed one-item list of codes instead of loading them from
                // anywhere.
                config.LoadUktzedDelegate = () => new List<string> { "2106909890" };
            });
            // await using disposes the provider when Main returns, including on the early return
            // after a failed login.
            await using var provider = services.BuildServiceProvider();

            var registrar = provider.GetRequiredService<IProgramRegistrar>();
            // The third argument is passed as null, and nothing after this check runs when Login
            // returns false.
            if (!registrar.Login(keyPath, password, null))
            {
                Console.WriteLine($"Login with {keyPath} failed");
                return 1;
            }

            Console.WriteLine($"Cashier: {registrar.CashierName}");
            var businessUnits = await registrar.GetBusinessUnits();
            foreach (var unit in businessUnits)
            {
                Console.WriteLine($"Business unit {unit.TaxObjId} {unit.Name}: registers " +
                                  string.Join(", ", unit.PrroInfos.Select(p => p.FiscalNumber)));
            }

            // First() throws when there is no business unit, and the First() on PrroInfos below
            // throws when the chosen unit lists no registers, so the example needs at least one of
            // each.
            var businessUnit = businessUnits.First();
            // The two tax definitions back the letters the products use below: А is VAT at 20
            // percent and Б is VAT at 7 percent.
            await registrar.Initialize(new ProgramRegistrarInitParameters
            {
                BusinessUnit = businessUnit,
                Information = businessUnit.PrroInfos.First(),
                TaxDefinitions = new List<TaxDefinition>
                {
                    new TaxDefinition { Letter = 'А', Name = "ПДВ", Percent = 20, Type = TaxType.VAT },
                    new TaxDefinition { Letter = 'Б', Name = "ПДВ", Percent = 7, Type = TaxType.VAT }
                },
                CompanyId = "example"
            });
            Console.WriteLine($"Register {registrar.CurrentRegistrarInfo.FiscalNumber}, mode {registrar.CurrentWorkMode}");

            Console.WriteLine($"Shift opened: {await registrar.OpenShift()}");

            // The amounts agree. 2 × 50 = 100 under letter А plus 1 × 50 = 50 under Б gives
            // TotalAmount 150, and the payments, 100 in cash and 50 by card, also sum to 150.
            var sale = new CreateReceiptModel
            {
                TotalAmount = 150m,
                Products = new List<FiscalProduct>
                {
                    new FiscalProduct { Code = "1", Name = "Хліб", Price = 50m, Quantity = 2, TotalPrice = 100m, TotalPriceWithoutDiscount = 100m, TaxLetters = "А" },
                    new FiscalProduct { Code = "2", Name = "Ліки", Price = 50m, Quantity = 1, TotalPrice = 50m, TotalPriceWithoutDiscount = 50m, TaxLetters = "Б" }
                },
                PaymentInfos = new List<FiscalPayment>
                {
                    new FiscalPayment { Type = PaymentType.Cash, Name = "Готівка", Paid = 100m },
                    new FiscalPayment { Type = PaymentType.Card, Name = "Картка", Paid = 50m }
                }
            };
            var saleNumber = await registrar.CreateReceipt(sale);
            Console.WriteLine($"Sale: {saleNumber}");

            // The refund refers to the sale by its fiscal number and returns only the second
            // product, so its TotalAmount and its single cash payment are both 50.
            var refund = new RefundReceiptModel
            {
                FiscalNumber = saleNumber,
                TotalAmount = 50m,
                Products = new List<FiscalProduct> { sale.Products[1] },
                PaymentInfos = new List<FiscalPayment> { new FiscalPayment { Type = PaymentType.Cash, Name = "Готівка", Paid = 50m } }
            };
            Console.WriteLine($"Refund: {await registrar.RefundReceipt(refund)}");
            Console.WriteLine($"Cash in: {await registrar.CashIn(200m, "Розмінна монета")}");
            Console.WriteLine($"Cash in drawer: {await registrar.GetCashCurrentValue()}");

            // The report is cast to ZReportContent, and each ?? 0 prints zero when a section or
            // the body is null.
            var xReport = (ZReportContent)await registrar.XReport();
            Console.WriteLine($"X report: sales {xReport.Sales?.Sum ?? 0} ({xReport.Sales?.OrdersCount ?? 0}), " +
                              $"refunds {xReport.Refunds?.Sum ?? 0} ({xReport.Refunds?.OrdersCount ?? 0}), " +
                              $"cash in {xReport.Body?.ServiceInput ?? 0}, cash out {xReport.Body?.ServiceOutput ?? 0}");

            Console.WriteLine($"Shift closed: {await registrar.CloseShift()}");
            // After closing, the Z report is looked up by the current register's fiscal number and
            // the ZReport type; Last() throws if no entries come back.
            var zReports = await registrar.GetReceiptsByFilter(new FilterReceiptsModel
            {
                RegistrarFiscalNumbers = new List<long> { registrar.CurrentRegistrarInfo.FiscalNumber },
                DocumentTypes = new List<XmlEntityType> { XmlEntityType.ZReport }
            });
            var zReport = (ZReportContent)zReports.RegistrarEntries.Last();
            Console.WriteLine($"Z report: {zReport.Head.FiscalNumber}, sales {zReport.Sales?.Sum ?? 0}, refunds {zReport.Refunds?.Sum ?? 0}");
            registrar.Logout();
            return 0;
        }
    }
}
