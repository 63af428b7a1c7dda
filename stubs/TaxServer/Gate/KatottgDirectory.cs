// Stand-in for the KATOTTG directory service (codifier of administrative-territorial units):
// GET /api/katottg?level=&parent= over the entries of Data/katottg.json, answered as {results} (page and
// page_size are not read).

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
        /// Entries of the given level and/or under the given parent code, all in one page (the
        /// library asks for one page as large as the list).
        /// </summary>
        public IResult Query(HttpRequest request)
        {
            var level = (string)request.Query["level"];
            var parent = (string)request.Query["parent"];
            var results = _items
                .Where(i => string.IsNullOrEmpty(level) || i.Level == int.Parse(level))
                .Where(i => string.IsNullOrEmpty(parent) || i.Parent == parent)
                .ToList();
            return Results.Json(new { results });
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
