/*
 * Reads pages of KATOTTG entries over HTTP GET, either by level or by parent code, and
 * deserializes the JSON body into KATOTTGResponse. Both methods pass relative paths, so the
 * injected HttpClient must have a BaseAddress set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Models.KATOTTG;
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.HttpClient
{
    public class KATOTTGHttpClient
    {
        private readonly System.Net.Http.HttpClient _httpClient;

        public KATOTTGHttpClient(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<KATOTTGResponse> GetByTopLevel(Filter filter)
        {
            // Level is cast to int?, so a null Level gives an empty parameter, for example
            // level=&page=1&page_size=50.
            var httpResult = await _httpClient.GetAsync($"/api/katottg?level={(int?)filter.Level}&page={filter.Page}&page_size={filter.PageSize}");

            // A null response or a non-success status throws, and the response body text goes into
            // the message when there is one.
            if (httpResult == null || !httpResult.IsSuccessStatusCode)
                throw new Exception($"KATOTTG GetByTopLevel error {(httpResult == null ? null : await httpResult.Content.ReadAsStringAsync())}");

            var result = await httpResult.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<KATOTTGResponse>(result);
        }

        public async Task<KATOTTGResponse> GetByParentCode(Filter filter)
        {
            // Page and page size come first, and the parent code is appended as parent=.
            var httpResult = await _httpClient.GetAsync($"/api/katottg?page={filter.Page}&page_size={filter.PageSize}&parent={filter.ParentCode}");

            // A non-success status throws with the body text; the message reuses the GetByTopLevel
            // label.
            if (httpResult != null && !httpResult.IsSuccessStatusCode)
                throw new Exception($"KATOTTG GetByTopLevel error {await httpResult.Content.ReadAsStringAsync()}");

            var result = await httpResult.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<KATOTTGResponse>(result);
        }
    }
}
