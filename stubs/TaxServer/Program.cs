// Stands in for the tax authority's fiscal server (POST /fs/cmd, /fs/doc, /fs/pck), with its SOAP
// gate and KATOTTG service from Gate/. Start: dotnet run --project stubs/TaxServer -- --urls http://127.0.0.1:5080

using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Utils;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TaxServer.Gate;

namespace TaxServer
{
    /// <summary>
    /// Builds and starts the server; every instance has its own state.
    /// </summary>
    public static class TaxServerHost
    {
        /// <summary>
        /// Builds the server from command-line style arguments (e.g. "--urls", url,
        /// "--TaxServer:KeysFolder", folder). The data file is dataFile, else Data/objects.json
        /// beside the program.
        /// </summary>
        public static WebApplication Build(string[] args, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var file = dataFile ?? Path.Combine(AppContext.BaseDirectory, "Data", "objects.json");
            builder.Services.AddSingleton(new FiscalState(file));
            builder.Services.AddSingleton<DocumentHandler>();
            builder.Services.AddSingleton<CommandHandler>();
            builder.Services.AddSingleton<PacketHandler>();
            builder.Services.AddGateStandIn();

            var app = builder.Build();
            var fiscalState = app.Services.GetRequiredService<FiscalState>();
            app.Use(async (context, next) =>
            {
                if (fiscalState.Unreachable)
                {
                    context.Abort();
                    return;
                }

                await next();
            });
            app.MapPost("/fs/cmd", context => Answer(context, app.Services.GetRequiredService<CommandHandler>().Handle, ErrorCode.InvalidQueryParameter, "application/json; charset=utf-8"));
            app.MapPost("/fs/doc", context => Answer(context, app.Services.GetRequiredService<DocumentHandler>().Handle, ErrorCode.DocumentValidationError, "application/octet-stream"));
            app.MapPost("/fs/pck", context => Answer(context, app.Services.GetRequiredService<PacketHandler>().Handle, ErrorCode.PackageValidationError, "text/plain; charset=utf-8"));
            app.MapGateStandIn();
            return app;
        }

        /// <summary>
        /// Builds and starts a server on the url (e.g. "http://127.0.0.1:0" for a free port; the
        /// bound address is then in app.Urls), with the server key from keysFolder (default:
        /// stubs/keys found upwards). Stop it with StopAsync to make it unreachable, or set
        /// <see cref="FiscalState.Unreachable"/> (app.Services.GetRequiredService&lt;FiscalState&gt;()).
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url, string keysFolder = null, string dataFile = null)
        {
            var args = keysFolder == null ? new[] { "--urls", url } : new[] { "--urls", url, "--TaxServer:KeysFolder", keysFolder };
            var app = Build(args, dataFile);
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Reads the (gzip'd when Content-Encoding says so) body, runs the handler and writes its
        /// answer with a Content-Length; a refusal is HTTP 400 with "{text} {code}".
        /// </summary>
        private static async Task Answer(HttpContext context, Func<byte[], byte[]> handler, ErrorCode fallback, string contentType)
        {
            var body = new MemoryStream();
            var input = context.Request.Headers.ContentEncoding.ToString().Contains("gzip")
                ? new GZipStream(context.Request.Body, CompressionMode.Decompress)
                : context.Request.Body;
            await input.CopyToAsync(body);

            byte[] answer;
            try
            {
                answer = handler(body.ToArray());
            }
            catch (Exception e)
            {
                var code = e is TaxError error ? error.Code : fallback;
                context.RequestServices.GetRequiredService<ILoggerFactory>().CreateLogger("TaxServer")
                    .LogWarning(e is TaxError ? null : e, "{Path} refused: {Message} {Code}", context.Request.Path, e.Message, (int)code);
                answer = $"{e.Message.Replace('\n', ' ')} {(int)code}".ToUtf8();
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                contentType = "text/plain; charset=utf-8";
            }

            context.Response.ContentType = contentType;
            context.Response.ContentLength = answer.Length;
            await context.Response.Body.WriteAsync(answer);
        }
    }

    /// <summary>
    /// The program: runs the server until stopped.
    /// </summary>
    public static class Program
    {
        /// <summary>Entry point.</summary>
        public static void Main(string[] args) => TaxServerHost.Build(args).Run();
    }
}
