using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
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
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// The fiscal server commands: each command's request bytes (JSON names and fields, signed with
    /// the cashier's key where it must be), documents as signed windows-1251 XML, a TICKET signed by
    /// the server's key, the HTTP client's gzip and its server errors, and the offline packet layout.
    /// </summary>
    public class CommandTests
    {
        private static readonly IDigitalSignaturer Cashier = Key("cashier1");

        private static IDigitalSignaturer Key(string name)
        {
            var library = EuSignCpLibraryFactory.Create();
            library.ReadPrivateKey(Path.Combine(TestServer.Keys, name + ".pfx"), name, null);
            return library;
        }

        /// <summary>Each JSON command: its factory, the JSON it must send, whether it refuses to go unsigned.</summary>
        public static IEnumerable<object[]> JsonCommands() => new List<object[]>
        {
            new object[] { (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetServerStateCommand(s)), "{Command:'ServerState'}", false },
            new object[] { (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetAvailableBusinessUnitsByCertificateCommand(s)), "{Command:'Objects'}", true },
            new object[] { (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetCashierCommand(s)), "{Command:'Operators'}", false },
            new object[]
            {
                (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetPrroStateCommand(s) { FiscalNumberPrro = 4000000101, OfflineSessionId = 7, OfflineSeed = 8 }),
                "{Command:'TransactionsRegistrarState',NumFiscal:4000000101,OfflineSessionId:7,OfflineSeed:8,IncludeTaxObject:false}", true
            },
            new object[] { (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetLastShiftTotalsCommand(s) { FiscalNumberPrro = 4000000101 }), "{Command:'LastShiftTotals',NumFiscal:4000000101}", false },
            new object[]
            {
                (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetDocumentInfoByLocalNumberCommand(s) { FiscalNumberPrro = 4000000101, LocalNumber = 5 }),
                "{Command:'DocumentInfoByLocalNum',NumFiscal:4000000101,NumLocal:5}", false
            },
            new object[]
            {
                (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetDocumentsByShiftCommand(s) { FiscalNumberPrro = 4000000101, ShiftId = 3, OpenShiftFiscalNumber = "101.1.1" }),
                "{Command:'Documents',NumFiscal:4000000101,ShiftId:3,OpenShiftFiscalNum:'101.1.1'}", false
            },
            new object[]
            {
                (Func<IDigitalSignaturer, IPrroCommand>)(s => new GetShiftsInfoByPeriod(s) { FiscalNumberPrro = 4000000101, From = new DateTime(2024, 1, 1), To = new DateTime(2024, 2, 1) }),
                "{Command:'Shifts',NumFiscal:4000000101,From:'2024-01-01T00:00:00',To:'2024-02-01T00:00:00'}", true
            },
            new object[]
            {
                (Func<IDigitalSignaturer, IPrroCommand>)(s =>
                {
                    var command = new GetReceiptByFiscalNumberCommand(s, isZReport: true);
                    command.FindSettings.PrroFiscalNumber = 4000000101;
                    command.FindSettings.ReceiptFiscalNumber = "101.1.9";
                    return command;
                }),
                "{Command:'ZRepExt',RegistrarNumFiscal:4000000101,NumFiscal:'101.1.9',Type:" + (int)DocumentRequestType.XmlInserted + "}", false
            }
        };

        [Theory]
        [MemberData(nameof(JsonCommands))]
        public void JsonCommandSendsItsNameAndFieldsSignedByTheCashier(Func<IDigitalSignaturer, IPrroCommand> create, string expected, bool signatureRequired)
        {
            var signed = Cashier.Verify(create(Cashier).GetCommand());

            Assert.Equal(Cashier.PrivateKeyInfo.Certificates[0].Serial, signed.Signer.Serial);
            var json = JObject.Parse(signed.Data.FromUtf8());
            foreach (var field in JObject.Parse(expected).Properties())
            {
                Assert.Equal(field.Value.ToString(), json[field.Name]?.ToString());
            }

            Assert.True(Guid.TryParse((string)json["UID"], out _));
            if (signatureRequired)
            {
                Assert.Throws<ArgumentNullException>(() => create(null));
            }
            else
            {
                Assert.Equal((string)json["Command"], (string)JObject.Parse(create(null).GetCommand().FromUtf8())["Command"]);
            }
        }

        [Fact]
        public void DocumentCommandSendsSignedW1251XmlAndReadsTheServersTicket()
        {
            var command = new ReceiptCommand(Cashier) { Receipt = DocumentTests.Receipt() };
            var sent = Cashier.Verify(command.GetCommand());
            Assert.Equal(XmlConvertor.Serialize(command.Receipt.ToInternalModel()).ToW1251(), sent.Data);
            Assert.Contains("<NAME>Хліб</NAME>", sent.ToString());
            var report = new ZReportCommand(Cashier) { Report = new ZReportContent { Head = new ZReportHead { OrderNumber = 9 } } };
            Assert.Contains("<ORDERNUM>9</ORDERNUM>", Cashier.Verify(report.GetCommand()).ToString());

            var ticket = "<?xml version=\"1.0\" encoding=\"windows-1251\"?><TICKET><UID>" + Guid.Empty + "</UID><ORDERDATE>04012023</ORDERDATE>"
                         + "<ORDERTIME>111006</ORDERTIME><ORDERNUM>7</ORDERNUM><ORDERTAXNUM>123456789</ORDERTAXNUM><VER>1</VER></TICKET>";
            command.SetAnswer(Key("server").Sign(ticket.ToW1251()));
            var answer = command.GetAnswer();

            Assert.Equal("123456789", answer.OrderTaxNumber);
            Assert.Equal(7u, answer.OrderNumber);
            Assert.Equal(new DateTime(2023, 1, 4, 11, 10, 6), answer.OrderDateTime);
            Assert.Null(answer.ErrorCode);
        }

        [Theory]
        [InlineData("Зміна не відкрита 5", ErrorCode.ShiftNotOpened)]
        [InlineData("Сервер перевантажено", ErrorCode.Unknown)]
        public async Task ServerErrorTextBecomesPrroServerExceptionWithItsCode(string text, ErrorCode code)
        {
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
            var command = new GetServerStateCommand(null);

            await Client(handler).Process(command);

            Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0), command.GetAnswer().Timestamp);
            Assert.Equal("/fs/cmd", handler.Path);
            Assert.Equal("gzip", handler.ContentEncoding);
            Assert.Equal("ServerState", (string)JObject.Parse(Gunzip(handler.Body).FromUtf8())["Command"]);
        }

        [Fact]
        public async Task OfflinePacketCarriesItsDocumentsUntilFull()
        {
            var documents = new[] { Cashier.Sign("<CHECK>1</CHECK>".ToW1251()), Cashier.Sign("<CHECK>22</CHECK>".ToW1251()), Cashier.Sign("<ZREP>3</ZREP>".ToW1251()) };
            var command = new SendOfflinePacketsCommand(Cashier);
            Assert.All(documents, d => Assert.True(command.TryAddChunk(d, "id")));
            var handler = new Handler(_ => new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent("OK".ToUtf8()) });

            await Client(handler).Process(command);

            Assert.Equal("/fs/pck", handler.Path);
            Assert.Equal(documents, SendOfflinePacketsCommand.ReadChunks(Gunzip(handler.Body)));
            Assert.Equal("OK", command.GetAnswer());
            Assert.Throws<InvalidDataException>(() => SendOfflinePacketsCommand.ReadChunks(command.GetCommand()[..^1]));

            var full = new SendOfflinePacketsCommand(Cashier);
            Assert.Equal(SendOfflinePacketsCommand.MaxChunksCount, Enumerable.Range(0, 101).Count(i => full.TryAddChunk(new[] { (byte)i }, i.ToString())));
            var big = new SendOfflinePacketsCommand(Cashier);
            Assert.True(big.TryAddChunk(new byte[SendOfflinePacketsCommand.MaxPacketSize - sizeof(int)], "big"));
            Assert.False(big.TryAddChunk(new byte[1], "more"));
        }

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
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(data);
            }

            return output.ToArray();
        }

        private static byte[] Gunzip(byte[] data)
        {
            using var output = new MemoryStream();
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
