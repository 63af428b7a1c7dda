using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace AltaLia.Prro.Core.HttpClient
{
    public class CasHttpClient
    {
        private readonly System.Net.Http.HttpClient _httpClient;

        public CasHttpClient(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Probes a signing server and reports whether it answered with a success status. Only Post
        /// and Get method types send a request; any other type reports false.
        /// </summary>
        public async Task<bool> GetStatus(CasItem casItem)
        {
            HttpResponseMessage message = null;

            if (casItem.MethodType == CasMethodType.Post)
            {
                // The probe sends no body, so only the status code matters.
                message = await _httpClient.PostAsync("http://" + casItem.Url, null);
            }

            if (casItem.MethodType == CasMethodType.Get)
            {
                message = await _httpClient.GetAsync("http://" + casItem.Url);
            }

            using (message)
            {
                return message?.IsSuccessStatusCode ?? false;
            }
        }
    }
}
