/*
 * Registers the fiscal-registrar core and its support module in a dependency-injection container,
 * and adds the HTTP client step to the application pipeline. AddPrroCore and AddSupport both start
 * from built-in defaults and apply the caller's configure action. They then register code-page
 * encodings and the HTTP client, and finally register the configuration as a singleton next to
 * transient services and the storage implementations. AddPrroCore also pushes the configuration
 * into static helpers, so the private-key utilities need it to have run, and a later call replaces
 * that shared state. UsePrroCore is the matching step on the application builder.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Text;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Core.Command;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.EuSignCpWrapper;
using AltaLia.Prro.Soap;
using AltaLia.Prro.Core.HttpClient;
using Microsoft.AspNetCore.Builder;
using AltaLia.Prro.Documents.Utils;

namespace AltaLia.Prro.Core
{
    public static class Startup
    {
        /// <summary>
        /// Add Prro Core to application
        /// </summary>
        /// <typeparam name="TIPrroStorageImplementation">Database implementation for prro storage</typeparam>
        /// <typeparam name="TIDocumentStorageImplementation">Database implementation for document storage</typeparam>
        /// <param name="services"></param>
        /// <param name="configure">Additional configuration action</param>
        public static void AddPrroCore<TIPrroStorageImplementation, TIDocumentStorageImplementation>(this IServiceCollection services, Action<PrroConfiguration> configure = null)
            where TIPrroStorageImplementation : class, IPrroStorage
            where TIDocumentStorageImplementation : class, IDocumentStorage
        {
            var config = GetDefaultPrroConfiguration();
            // The caller's action changes the default object before anything reads it, so its
            // overrides reach the HTTP client, the static helpers and the gateway client below.
            configure?.Invoke(config);

            // Makes code-page encodings, which .NET Core does not provide by default, resolvable
            // through the Encoding class.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // This sets static state: PrivateKeyUtils reads the configuration on every call, so
            // key operations throw a NullReferenceException if AddPrroCore never ran.
            InitializeUtils(config);

            services.AddPrroHttpClient(config);

            // Registered as an instance, so every consumer resolves this same object.
            services.AddSingleton(config);


            services.AddTransient<ICommandService, CommandService>();

            // The storage types are transient, so each resolution creates a new instance.
            services.AddTransient<IPrroStorage, TIPrroStorageImplementation>();
            services.AddTransient<IDocumentStorage, TIDocumentStorageImplementation>();

            services.AddTransient<StorageService>();

            services.AddTransient<IProgramRegistrar, ProgramRegistrar>();
            services.AddTransient<ILoggerService, LoggerService>();

            // The factory reads GateServerUrl from the captured configuration at each resolution,
            // and each resolution builds a new SOAP client.
            services.AddTransient<GateSoap>(_ => new GateSoapClient(GateSoapClient.EndpointConfiguration.GateSoap, config.GateServerUrl));
            services.AddTransient<IServiceDocumentBuilder, ServiceDocumentBuilder>();
        }

        /// <summary>
        /// Add Prro Support to application
        /// </summary>
        /// <typeparam name="TIPrroSupportStorageImplementation">Database implementation for support storage</typeparam>
        /// <param name="services"></param>
        /// <param name="configure">Additional configuration action</param>
        public static void AddSupport<TIPrroSupportStorageImplementation>(this IServiceCollection services, Action<PrroConfiguration> configure = null)
            where TIPrroSupportStorageImplementation : class, ISupportStorage
        {
            // Without its own configure, support shares the configuration AddPrroCore registered.
            var config = configure == null
                ? services.LastOrDefault(s => s.ServiceType == typeof(PrroConfiguration))?.ImplementationInstance as PrroConfiguration
                  ?? GetDefaultPrroConfiguration()
                : GetDefaultPrroConfiguration();
            configure?.Invoke(config);

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // AddSupport does not call InitializeUtils, so the static helpers keep whatever
            // AddPrroCore set.
            services.AddPrroHttpClient(config);

            // When both AddPrroCore and AddSupport are called with their own configure, two
            // configuration singletons are registered and resolution returns the last one.
            services.AddSingleton(config);

            services.AddTransient<ISupportStorage, TIPrroSupportStorageImplementation>();

            services.AddTransient<SupportService>();
        }

        /// <summary>
        /// Use Prro Core in application
        /// </summary>
        /// <param name="app"></param>
        public static void UsePrroCore(this IApplicationBuilder app)
        {
            // This is the only pipeline step; the container registrations happen in AddPrroCore or
            // AddSupport.
            app.UsePrroHttpClient();
        }

        private static void ValidateConfiguration(PrroConfiguration config, IPrroStorage storage)
        {
            if (storage == null)
            {
                throw new ArgumentNullException("storage", "IPrroStorage must be provided");
            }

            if (string.IsNullOrWhiteSpace(config.ServerUrl))
            {
                throw new ArgumentNullException("ServerUrl", "ServerUrl must be provided");
            }
        }

        //Fill default configuration
        private static PrroConfiguration GetDefaultPrroConfiguration()
        {
            // Defaults are a 36-hour SingleOfflineMaxTime, a 168-hour (seven-day)
            // MonthlyOfflineMaxTime, 2000 SingleOfflineReceiptsMaxCount, storage under the
            // application's base directory, and GZip turned on.
            return new PrroConfiguration
            {
                ServerUrl = "http://fs.tax.gov.ua:8609",
                StorageRootPath = AppDomain.CurrentDomain.BaseDirectory,
                SingleOfflineMaxTime = TimeSpan.FromHours(36),
                SingleOfflineReceiptsMaxCount = 2000,
                MonthlyOfflineMaxTime = TimeSpan.FromHours(168),
                KATOTTGServerUrl = "https://directory.org.ua/",
                GateServerUrl = "http://soap.tax.gov.ua/WebSrvGate/gate.asmx",
                UseGZip = true
            };
        }

        private static void InitializeUtils(PrroConfiguration configuration)
        {
            PrivateKeyUtils.PrroConfiguration = configuration;
            // The delegate is passed on as configured; the defaults leave it unset, so it is null
            // unless configure assigned it.
            UktzedValidator.Initialize(configuration.LoadUktzedDelegate);
        }
    }
}
