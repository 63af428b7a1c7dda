using System.Collections.Generic;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrivateKey;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.Report;
using AltaLia.Prro.Dto.Shift;
using Newtonsoft.Json;

namespace AltaLia.Prro.Example.Storage
{
    /// <summary>
    /// The data of one host, in memory: what a database would hold for the storage classes.
    /// The library resolves its storage classes as transient services, so they keep nothing
    /// themselves and all read and write one store; register one per host:
    /// <c>services.AddSingleton&lt;InMemoryStore&gt;()</c>. Every access goes through
    /// <see cref="Lock"/>, because the library also calls storage from the offline watcher's
    /// thread. Entities are copied on the way in and out, as a database would, so changes the
    /// library makes to an entity it holds are not stored until it saves them.
    /// </summary>
    public class InMemoryStore
    {
        private readonly Dictionary<string, CompanyData> _companies = new Dictionary<string, CompanyData>();

        /// <summary>Taken around every read and write of the store.</summary>
        internal object Lock { get; } = new object();

        /// <summary>
        /// The data of one company (null: no company), created on first use. Call under <see cref="Lock"/>.
        /// </summary>
        internal CompanyData For(string companyId)
        {
            var key = companyId ?? string.Empty;
            if (!_companies.TryGetValue(key, out var data))
            {
                data = new CompanyData();
                _companies.Add(key, data);
            }

            return data;
        }

        /// <summary>The data of every company. Call under <see cref="Lock"/>.</summary>
        internal IEnumerable<CompanyData> Companies => _companies.Values;

        /// <summary>A copy of an entity, with everything it holds (null stays null).</summary>
        internal static T Copy<T>(T item) where T : class
        {
            return item == null ? null : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item));
        }
    }

    /// <summary>
    /// One company's tables.
    /// </summary>
    internal class CompanyData
    {
        /// <summary>Documents, in the order they were stored.</summary>
        public List<ReceiptEntity> Receipts { get; } = new List<ReceiptEntity>();

        /// <summary>Shifts, in the order they were first stored.</summary>
        public List<StoredShift> Shifts { get; } = new List<StoredShift>();

        /// <summary>Registrar states by registrar fiscal number.</summary>
        public Dictionary<long, PrroStateEntity> PrroStates { get; } = new Dictionary<long, PrroStateEntity>();

        /// <summary>Registrar infos by registrar fiscal number.</summary>
        public Dictionary<long, PrroInfoEntity> PrroInfos { get; } = new Dictionary<long, PrroInfoEntity>();

        /// <summary>Business units with the key serial number they were saved for.</summary>
        public List<(string Serial, BusinessUnitEntity Unit)> BusinessUnits { get; } = new List<(string, BusinessUnitEntity)>();

        /// <summary>Key records.</summary>
        public List<PrivateKeyEntity> PrivateKeys { get; } = new List<PrivateKeyEntity>();

        /// <summary>Tax forms sent over the SOAP gate.</summary>
        public List<Report> Reports { get; } = new List<Report>();

        /// <summary>The tax office's replies to the forms.</summary>
        public List<Ticket> Tickets { get; } = new List<Ticket>();
    }

    /// <summary>
    /// A shift with the registrar it belongs to (ShiftEntity itself does not name it).
    /// </summary>
    internal class StoredShift
    {
        public long PrroFiscalNumber { get; set; }

        public ShiftEntity Shift { get; set; }
    }
}
