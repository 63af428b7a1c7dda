/*
 * Registers two typed HTTP clients: PrroHttpClient behind IPrroHttpClient, and KATOTTGHttpClient.
 * Each gets its base address from the configuration and a 60-second timeout.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.Configuration;

namespace AltaLia.Prro.Core.HttpClient
{
    public static class Startup
    {
        public static void AddPrroHttpClient(this IServiceCollection services, PrroConfiguration configuration)
        {
            services.AddHttpClient<IPrroHttpClient, PrroHttpClient>(client =>
            {
                client.DefaultRequestHeaders.Accept.Clear();
                // The URI is built when a client is created, not at registration, so a bad URL
                // fails then.
                client.BaseAddress = new Uri(configuration.ServerUrl);
                client.Timeout = TimeSpan.FromSeconds(60);
            });
            
            services.AddHttpClient<KATOTTGHttpClient>(client =>
            {
                client.BaseAddress = new Uri(configuration.KATOTTGServerUrl);
                client.Timeout = TimeSpan.FromSeconds(60);
            });
        }

        /// <summary>
        /// Does nothing, so calling it leaves the application pipeline unchanged.
        /// </summary>
        public static void UsePrroHttpClient(this IApplicationBuilder app)
        {
        }
    }
}
