// Stand-in for the tax office's SOAP gate and the KATOTTG directory: wires both into the stand-in tax
// server (SOAP gate at /WebSrvGate/gate.asmx, KATOTTG at GET /api/katottg).

using System;
using System.IO;
using System.Text;
using AltaLia.EuSignCpWrapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SoapCore;

namespace TaxServer.Gate
{
    /// <summary>
    /// Registration of the gate and the KATOTTG directory in the server.
    /// </summary>
    public static class GateStandIn
    {
        /// <summary>Path of the SOAP gate.</summary>
        public const string GatePath = "/WebSrvGate/gate.asmx";

        /// <summary>
        /// Adds the gate, with the tax office's key TaxServer:KeysFolder (default: stubs/keys found
        /// upwards from the program's or the current folder) / taxoffice.pfx, and the KATOTTG
        /// directory (Data/katottg.json).
        /// </summary>
        public static IServiceCollection AddGateStandIn(this IServiceCollection services)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            services.AddSoapCore();
            services.AddSingleton(provider =>
            {
                var configuration = provider.GetRequiredService<IConfiguration>();
                var library = EuSignCpLibraryFactory.Create();
                library.ReadPrivateKey(Path.Combine(DocumentHandler.KeysFolder(configuration), "taxoffice.pfx"), "taxoffice", null);
                return new GateService(library);
            });
            services.AddSingleton(new KatottgDirectory(Path.Combine(AppContext.BaseDirectory, "Data", "katottg.json")));
            return services;
        }

        /// <summary>
        /// Serves the SOAP gate at <see cref="GatePath"/> and GET /api/katottg.
        /// </summary>
        public static WebApplication MapGateStandIn(this WebApplication app)
        {
            ((IEndpointRouteBuilder)app).UseSoapEndpoint<GateService>(GatePath, new SoapEncoderOptions(), SoapSerializer.DataContractSerializer);
            app.MapGet("/api/katottg", (HttpRequest request, KatottgDirectory directory) => directory.Query(request));
            return app;
        }
    }
}
