/*
 * These tests drive the command classes and the HTTP client without a network. Commands are signed
 * with a cashier key read from the test key folder. The client is built through dependency
 * injection, with its primary handler replaced by the recording Handler, which answers every
 * request with a fixed response. Each test then checks one of three things: the signed JSON
 * payload, the exception raised from an error answer, or the gzip packing of the request and the
 * unpacking of the answer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AltaLia.EuSignCpWrapper;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient;
using AltaLia.Prro.Core.HttpClient.Commands;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Exceptions;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Utils;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// The fiscal server commands: a command that must be signed (its JSON fields, signed with the
    /// cashier's key, refused without one), the HTTP client's gzip and its server errors.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// Shared by every test in the class. The signing test compares the signer's serial with
        /// this key's first certificate.
        /// </summary>
        private static readonly IDigitalSignaturer Cashier = Key("cashier1");

        /// <summary>
        /// Creates a new library, loads &lt;name&gt;.pfx from TestServer.Keys into it and returns
        /// it as the signer. The same name is also passed as ReadPrivateKey's second argument.
        /// </summary>
        private static IDigitalSignaturer Key(string name)
        {
            var library = EuSignCpLibraryFactory.Create();
            library.ReadPrivateKey(Path.Combine(TestServer.Keys, name + ".pfx"), name, null);
            return library;
        }

        [Fact]
        public void RegisterStateCommandSendsItsFieldsSignedByTheCashierAndRefusesToGoUnsigned()
        {
            // Verify gives back the signed payload with its signer, and both the JSON check and
            // the serial check below use it.
            var signed = Cashier.Verify(new GetPrroStateCommand(Cashier) { FiscalNumberPrro = 4000000101, OfflineSessionId = 7, OfflineSeed = 8 }.GetCommand());

            Assert.Equal(Cashier.PrivateKeyInfo.Certificates[0].Serial, signed.Signer.Serial);
            var json = JObject.Parse(signed.Data.FromUtf8());
            var expected = JObject.Parse("{Command:'TransactionsRegistrarState',NumFiscal:4000000101,OfflineSessionId:7,OfflineSeed:8,IncludeTaxObject:false}");
            // Only the expected fields are compared, each by its string form, so extra fields such
            // as UID do not fail the test. A field that is missing gives null and fails.
            Assert.All(expected.Properties(), field => Assert.Equal(field.Value.ToString(), json[field.Name]?.ToString()));
            // The test does not fix UID, so it checks only that UID parses as a GUID.
            Assert.True(Guid.TryParse((string)json["UID"], out _));
            Assert.Throws<ArgumentNullException>(() => new GetPrroStateCommand(null));
        }

        [Theory]
        [InlineData("Зміна не відкрита 5", ErrorCode.ShiftNotOpened)]
        [InlineData("Сервер перевантажено", ErrorCode.Unknown)]
        public async Task ServerErrorTextBecomesPrroServerExceptionWithItsCode(string text, ErrorCode code)
        {
            // Every request gets a 400 whose body is the error text in UTF-8. The theory expects
            // the first text to map to ShiftNotOpened and an unrecognised text to map to Unknown,
            // with the whole text kept as the message.
            var handler = new Handler(_ => new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new ByteArrayContent(text.ToUtf8()) });

            var error = await Assert.ThrowsAsync<PrroServerException>(() => Client(handler).Process(new GetPrroStateCommand(Cashier)));

            Assert.Equal(400, error.HttpStatusCode);
            Assert.Equal(code, error.ErrorCode);
            Assert.Equal(text, error.Message);
        }

        [Fact]
        public async Task GzipRequestAndGzipAnswerAreUnpacked()
        {
            var handler = new Handler(_ =>
            {
                var content = new ByteArrayContent(Gzip("{\"Timestamp\":\"2024-05-01T12:00:00\"}".ToUtf8()));
                content.Headers.ContentEncoding.Add("gzip");
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = content };
            });
            // Built with null in place of a signer. It is still expected to go through the client
            // and send a JSON body whose Command is ServerState.
            var command = new GetServerStateCommand(null);

            await Client(handler).Process(command);

            Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0), command.GetAnswer().Timestamp);
            // The client is expected to post to /fs/cmd and mark the body as gzip. Handler.Body
            // holds the packed bytes as sent, so they are unpacked before the JSON is parsed.
            Assert.Equal("/fs/cmd", handler.Path);
            Assert.Equal("gzip", handler.ContentEncoding);
            Assert.Equal("ServerState", (string)JObject.Parse(Gunzip(handler.Body).FromUtf8())["Command"]);
        }

        /// <summary>
        /// Registers the configuration both as a singleton and through AddPrroHttpClient, then
        /// makes every HttpClient use the given handler. The handler answers before any connection
        /// is made, so the local server URLs are never contacted. UseGZip turns on the packing that
        /// the gzip test checks.
        /// </summary>
        private static IPrroHttpClient Client(HttpMessageHandler handler)
        {
            var services = new ServiceCollection();
            var configuration = new PrroConfiguration { ServerUrl = "http://127.0.0.1:9", KATOTTGServerUrl = "http://127.0.0.1:9", UseGZip = true };
            services.AddSingleton(configuration);
            services.AddPrroHttpClient(configuration);
            services.ConfigureHttpClientDefaults(b => b.ConfigurePrimaryHttpMessageHandler(() => handler));
            return services.BuildServiceProvider().GetRequiredService<IPrroHttpClient>();
        }

        private static byte[] Gzip(byte[] data)
        {
            using var output = new MemoryStream();
            // The GZipStream must be disposed before ToArray so that its last block and trailer
            // reach output. ToArray still works on the MemoryStream it closes.
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(data);
            }

            return output.ToArray();
        }

        private static byte[] Gunzip(byte[] data)
        {
            using var output = new MemoryStream();
            // Reads the whole decompressed body into memory. Bytes that are not gzip make the read
            // throw, which fails the test.
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                gzip.CopyTo(output);
            }

            return output.ToArray();
        }

        /// <summary>Answers every request with the given response and keeps what was sent.</summary>
        private sealed class Handler : HttpMessageHandler
        {
            private readonly Func<HttpRequestMessage, HttpResponseMessage> _answer;

            public Handler(Func<HttpRequestMessage, HttpResponseMessage> answer) => _answer = answer;

            public string Path { get; private set; }
            public string ContentEncoding { get; private set; }
            public byte[] Body { get; private set; }

            /// <summary>
            /// Keeps only the last request, because each call overwrites Path, ContentEncoding and
            /// Body. The body is read before answering, so it holds the bytes as sent, packed when
            /// gzip is on.
            /// </summary>
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Path = request.RequestUri.AbsolutePath;
                ContentEncoding = string.Join(",", request.Content.Headers.ContentEncoding);
                Body = await request.Content.ReadAsByteArrayAsync(cancellationToken);
                return _answer(request);
            }
        }
    }
}
