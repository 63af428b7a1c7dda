/*
 * Builds the list of regions with their tax offices from a JSON resource embedded in this
 * assembly, once per process when reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;


namespace AltaLia.Prro.Core.Settings
{
    public class DepartmentSettings
    {
        public List<Region> Regions { get; private set; }

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the constructor once even under concurrent first
        /// access to Instance; the public constructor can still build separate copies.
        /// </summary>
        private static readonly Lazy<DepartmentSettings> _instance = new Lazy<DepartmentSettings>(() => new DepartmentSettings());

        public static DepartmentSettings Instance => _instance.Value;

        public DepartmentSettings()
        {
            var assembly = Assembly.GetExecutingAssembly();

            var settingsJson = string.Empty;

            foreach (var resourceName in assembly.GetManifestResourceNames())
            {
                // Every resource whose name contains RegionSettings is read in turn, and the last
                // one read is the one deserialized.
                if (resourceName.Contains("RegionSettings"))
                {
                    using (StreamReader stream = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
                    {
                        settingsJson = stream.ReadToEnd();
                    }
                }
            }
            Regions = JsonConvert.DeserializeObject<List<Region>>(settingsJson);
        }
    }
}
