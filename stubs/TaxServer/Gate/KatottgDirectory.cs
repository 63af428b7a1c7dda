// Stand-in for the KATOTTG directory service (codifier of administrative-territorial units):
// GET /api/katottg?level=&page=&page_size=&parent= over the entries of Data/katottg.json, answered in a
// paged list {count, next, previous, results}.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace TaxServer.Gate
{
    /// <summary>
    /// The directory's entries and its one query.
    /// </summary>
    public class KatottgDirectory
    {
        private readonly List<KatottgItem> _items;

        /// <summary>
        /// Reads the entries from a JSON file ({"items": [...]}).
        /// </summary>
        public KatottgDirectory(string dataFile)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            _items = JsonSerializer.Deserialize<KatottgData>(File.ReadAllText(dataFile), options).Items;
        }

        /// <summary>
        /// Entries of the given level and/or under the given parent code, one page of them.
        /// </summary>
        public IResult Query(HttpRequest request)
        {
            var query = request.Query;
            var level = (string)query["level"];
            var parent = (string)query["parent"];
            var page = int.TryParse(query["page"], out var p) ? p : 1;
            var pageSize = int.TryParse(query["page_size"], out var s) ? s : 100;
            if (!string.IsNullOrEmpty(level) && !int.TryParse(level, out _) || page < 1 || pageSize < 1)
            {
                return Results.BadRequest(new { detail = "Invalid query." });
            }

            var found = _items
                .Where(i => string.IsNullOrEmpty(level) || i.Level == int.Parse(level))
                .Where(i => string.IsNullOrEmpty(parent) || i.Parent == parent)
                .ToList();
            var skip = (long)(page - 1) * pageSize;
            if (page > 1 && skip >= found.Count)
            {
                return Results.NotFound(new { detail = "Invalid page." });
            }

            var results = found.Skip((int)skip).Take(pageSize).ToList();
            return Results.Json(new
            {
                count = found.Count,
                next = skip + pageSize < found.Count ? PageUrl(request, page + 1) : null,
                previous = page > 1 ? PageUrl(request, page - 1) : null,
                results
            });
        }

        private static string PageUrl(HttpRequest request, int page)
        {
            var query = request.Query.ToDictionary(q => q.Key, q => q.Key == "page" ? page.ToString() : q.Value.ToString());
            query["page"] = page.ToString();
            return $"{request.Scheme}://{request.Host}{request.Path}?" + string.Join("&", query.Select(q => $"{q.Key}={Uri.EscapeDataString(q.Value)}"));
        }

        private class KatottgData
        {
            public List<KatottgItem> Items { get; set; }
        }

        /// <summary>
        /// One entry of the directory.
        /// </summary>
        public class KatottgItem
        {
            /// <summary>KATOTTG code, e.g. UA05000000000010236.</summary>
            public string Code { get; set; }

            /// <summary>Name.</summary>
            public string Name { get; set; }

            /// <summary>Level: 1 region, 2 district, 3 community, 4 settlement, 5 city district.</summary>
            public int Level { get; set; }

            /// <summary>Code of the entry one level up, null at the top.</summary>
            public string Parent { get; set; }

            /// <summary>Category letter (O region, K special city, P district, H community, M city, B city district).</summary>
            public string Category { get; set; }
        }
    }
}
