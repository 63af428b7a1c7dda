using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Core.Settings;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.XmlForms;
using AltaLia.Prro.Dto.Enums;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// Registration over the tax office's SOAP gate (IServiceDocumentBuilder): the default forms, a PRRO
    /// and a cashier registered (at a tax office of the list) and both receipts of each fetched back,
    /// the KATOTTG directory, and the login and reply-matching error paths.
    /// </summary>
    public class RegistrationTests
    {
        private static async Task<(TestHost Host, IServiceDocumentBuilder Builder)> LoggedIn(string key = "cashier1")
        {
            var host = await TestHost.Create();
            var builder = host.Provider.GetRequiredService<IServiceDocumentBuilder>();
            Assert.True(builder.Login(Path.Combine(TestServer.Keys, key + ".pfx"), key, null));
            builder.Initialize("test");
            return (host, builder);
        }

        [Fact]
        public async Task DefaultFormsCarryTheKeyOwner()
        {
            var (host, builder) = await LoggedIn();
            await using var _ = host;

            var prro = builder.GetDefaultRegisterPrroBody();
            var cashier = builder.GetDefaultRegisterCashierBody();

            Assert.Equal(("ТОВ Тестова Компанія", "1234567890", "Іваненко Іван Іванович"), (prro.CompanyName, prro.TaxNumber, prro.SignerName));
            Assert.Equal(("ТОВ Тестова Компанія", "1234567890", "Іваненко Іван Іванович"), (cashier.CompanyName, cashier.TaxNumber, cashier.SignerName));
        }

        [Fact]
        public async Task RegisteredPrroAndCashierGetBothReceiptsEach()
        {
            var (host, builder) = await LoggedIn();
            await using var _ = host;
            // The PRRO goes to a business unit the fiscal server lists for the key, in a place of the KATOTTG.
            Assert.True(host.Registrar.Login(Path.Combine(TestServer.Keys, "cashier1.pfx"), "cashier1", null));
            var prro = builder.GetDefaultRegisterPrroBody();
            prro.BusinessUnit = (await host.Registrar.GetBusinessUnitsFromServer()).BusinessUnits.First();
            prro.KATOTTG = (await builder.GetTopLevelKATOTTG()).First().Code;
            // The tax office as a host picks it from the list of tax offices.
            var office = DepartmentSettings.Instance.Regions.Single(r => r.Code == 26).Departments.Single(d => d.Code == 2659);
            prro.RegionCode = 26;
            prro.DistrictCode = office.DistrictCode;
            prro.CheckoutName = "Каса 1";
            prro.PrroLocalNumber = 1;
            var cashier = builder.GetDefaultRegisterCashierBody();
            // A district below 10: the tax office code C_STI_ORIG must still be 4 digits (1005).
            cashier.RegionCode = 10;
            cashier.DistrictCode = 5;
            cashier.CashierModels = new List<CashierModel>
            {
                new() { ResponsiblePersonName = "Петренко Петро Петрович", ResponsiblePersonTaxNumber = "2345678901", ResponsiblePersonPrivateKeyIdentifier = "10000003", ResponsiblePersonRole = ResponsiblePersonRole.Cashier }
            };

            Assert.True(await builder.RegisterPrro(prro));
            Assert.True(await builder.RegisterCashier(cashier));
            var tickets = await builder.GetTicketsFromTax();

            // Two reports, each with its receipt No. 1 (request) and No. 2 (response, accepted).
            var byReport = tickets.GroupBy(t => t.DocumentId).ToList();
            Assert.Equal(2, byReport.Count);
            foreach (var own in byReport)
            {
                Assert.Equal(new[] { DocumentTicketType.Request, DocumentTicketType.Response }, own.Select(t => t.Type).OrderBy(t => t));
                Assert.Contains("Документ прийнято", own.Single(t => t.Type == DocumentTicketType.Response).Response);
            }

            Assert.Empty(await builder.GetTicketsFromTax());
        }

        [Fact]
        public async Task KatottgTopLevelAndChildren()
        {
            var (host, builder) = await LoggedIn();
            await using var _ = host;

            var regions = await builder.GetTopLevelKATOTTG();
            var children = await builder.GetKATOTTGByParentCode(regions[0].Code);

            Assert.NotEmpty(regions);
            Assert.NotEmpty(children);
        }

        [Fact]
        public async Task RefusedSendWrongPasswordAndAReplyWithoutItsReport()
        {
            var (host, builder) = await LoggedIn("cashier2");
            await using var _ = host;
            await using var other = await TestHost.Create();
            var stranger = other.Provider.GetRequiredService<IServiceDocumentBuilder>();

            var cashier = builder.GetDefaultRegisterCashierBody();
            cashier.CashierModels = new List<CashierModel>();

            // Not logged in, the form goes unsigned and the gate refuses it.
            var refused = await Assert.ThrowsAnyAsync<System.Exception>(() => stranger.RegisterCashier(cashier));
            Assert.Equal("GATE_SEND_FAILED", refused.Message);
            Assert.False(stranger.Login(Path.Combine(TestServer.Keys, "cashier2.pfx"), "wrong", null));
            Assert.True(stranger.Login(Path.Combine(TestServer.Keys, "cashier2.pfx"), "cashier2", null));
            stranger.Initialize("test");
            Assert.True(await builder.RegisterCashier(cashier));

            var error = await Assert.ThrowsAnyAsync<System.Exception>(() => stranger.GetTicketsFromTax());
            Assert.Contains("Unable to find the document", error.Message);
        }
    }
}
