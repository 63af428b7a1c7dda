/*
 * Checks two small helpers. A throwaway local web app answers GET on one path and POST on another,
 * so CasHttpClient.GetStatus can be probed with matching and mismatched methods. A host built by
 * TestHost.Create supplies the code list that UktzedValidator.IsValid checks against.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.HttpClient;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Documents.Utils;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// The small helpers: the CA server probe (CasHttpClient) by GET and by POST, and the UKTZED code
    /// check on the list a host loads through AddPrroCore.
    /// </summary>
    public class HelpersTests
    {
        [Fact]
        public async Task CasStatusByGetAndPost()
        {
            await using var cas = WebApplication.Create();
            // Port 0 lets the system pick a free port, and the bound address is read back once
            // StartAsync has run.
            cas.Urls.Add("http://127.0.0.1:0");
            cas.MapGet("/get", () => "up");
            cas.MapPost("/post", () => "up");
            await cas.StartAsync();
            // The scheme is cut off, so CasItem.Url holds host:port plus the path, and the passing
            // asserts expect GetStatus to work with that form.
            var address = cas.Urls.First().Substring("http://".Length);
            var client = new CasHttpClient(new HttpClient());

            Assert.True(await client.GetStatus(new CasItem { Url = address + "/get", MethodType = CasMethodType.Get }));
            Assert.True(await client.GetStatus(new CasItem { Url = address + "/post", MethodType = CasMethodType.Post }));
            // A GET sent to the POST-only path is not answered with success, so the probe reports
            // false.
            Assert.False(await client.GetStatus(new CasItem { Url = address + "/post", MethodType = CasMethodType.Get }));
            // The raw enum value 2 is passed as the method type, and the assert expects GetStatus
            // to report false for it.
            Assert.False(await client.GetStatus(new CasItem { Url = address + "/get", MethodType = (CasMethodType)2 }));
        }

        [Fact]
        public async Task UktzedValidOnlyWhenListedOrEmpty()
        {
            // The host is created only so that its setup loads the code list the validator reads.
            await using var host = await TestHost.Create();

            Assert.True(UktzedValidator.IsValid("2106909890"));
            // An empty code counts as valid, next to the listed code, while an unlisted code is
            // refused.
            Assert.True(UktzedValidator.IsValid(""));
            Assert.False(UktzedValidator.IsValid("2106909891"));
        }
    }
}
