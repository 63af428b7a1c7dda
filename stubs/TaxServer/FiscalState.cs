// Stands in for the tax authority's fiscal server: its in-memory state (tax objects, registers,
// shifts, documents, offline sessions), seeded from Data/objects.json. One instance per server.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Documents.Models.ServerResponse.CashierList;
using AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore;
using Newtonsoft.Json;

namespace TaxServer
{
    /// <summary>
    /// An error answered as HTTP 400 with the text "{message} {code}".
    /// </summary>
    public class TaxError : Exception
    {
        /// <summary>The numeric code ending the answer's first line.</summary>
        public ErrorCode Code { get; }

        /// <summary>Creates the error.</summary>
        public TaxError(ErrorCode code, string message) : base(message) => Code = code;
    }

    /// <summary>
    /// The data file: tax objects with their registers ("TransactionsRegistrars"), and the
    /// operators (cashier keys) allowed on them.
    /// </summary>
    public class ObjectsFile
    {
        /// <summary>Tax objects in the shape the "Objects" command answers.</summary>
        public List<BusinessUnit> TaxObjects { get; set; } = new List<BusinessUnit>();

        /// <summary>Cashier keys and the tax objects they may work on.</summary>
        public List<OperatorEntry> Operators { get; set; } = new List<OperatorEntry>();
    }

    /// <summary>
    /// A cashier key: its DRFO code (RegNum) or certificate serial (SubjectKeyId) identifies the
    /// signer of a request.
    /// </summary>
    public class OperatorEntry : Cashier
    {
        /// <summary>TaxObjId of the tax objects the cashier may work on.</summary>
        public List<long> TaxObjIds { get; set; } = new List<long>();

        /// <summary>True when the signer's certificate is this cashier's.</summary>
        public bool Matches(CertificateInfo signer) => signer != null
            && (RegNum != null && RegNum == signer.SubjDRFOCode
                || SubjectKeyId != null && string.Equals(SubjectKeyId, signer.Serial, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The open (or last) offline session of a register.
    /// </summary>
    public class OfflineSession
    {
        /// <summary>Session id, the first part of its offline fiscal numbers.</summary>
        public long Id { get; set; }

        /// <summary>Seed of the control numbers.</summary>
        public long Seed { get; set; }

        /// <summary>Offline local number the next document must carry.</summary>
        public long NextLocalNum { get; set; }

        /// <summary>sha256 (lowercase hex) of the last received document's signed bytes.</summary>
        public string LastHash { get; set; }

        /// <summary>Time of the first document.</summary>
        public DateTime First { get; set; }

        /// <summary>Time of the last document.</summary>
        public DateTime Last { get; set; }
    }

    /// <summary>
    /// A registered document: its signed bytes as received, the parsed document, and its listing.
    /// </summary>
    public class FiscalDocument
    {
        /// <summary>The signed document as received (what CheckExt/ZRepExt give back).</summary>
        public byte[] Signed { get; set; }

        /// <summary>The signed TICKET answered to it (online documents).</summary>
        public byte[] Ticket { get; set; }

        /// <summary>The parsed CHECK or ZREP.</summary>
        public IRegistrarEntry Entry { get; set; }

        /// <summary>ORDERDATE, ORDERTIME and CHECKTOTAL/SUM (or null) as the client feeds them to the control number.</summary>
        public string[] ControlParts { get; set; }

        /// <summary>The signer's certificate (null when unsigned).</summary>
        public CertificateInfo Signer { get; set; }

        /// <summary>Id of the shift the document belongs to (0: none).</summary>
        public long ShiftId { get; set; }

        /// <summary>The document as the Documents command lists it.</summary>
        public Document Info { get; set; }

        /// <summary>The document's head.</summary>
        public IRegistrarEntryHead Head => Entry.Head;

        /// <summary>The CHECK head, null for a ZREP.</summary>
        public ReceiptHead Check => Head as ReceiptHead;

        /// <summary>ORDERDATE and ORDERTIME as one time.</summary>
        public DateTime Time => Head.Date.Date + Head.Time.TimeOfDay;

        /// <summary>True for a CHECK of the given DOCTYPE.</summary>
        public bool Is(DocumentType type) => Check != null && Check.DocumentType == type;

        /// <summary>A copy whose listing may change without touching this one.</summary>
        public FiscalDocument Clone()
        {
            var copy = (FiscalDocument)MemberwiseClone();
            copy.Info = FiscalState.Copy(Info);
            return copy;
        }
    }

    /// <summary>
    /// One register: numbering, shifts, documents and offline sessions.
    /// </summary>
    public class Register
    {
        /// <summary>The tax object it belongs to.</summary>
        public BusinessUnit TaxObject { get; set; }

        /// <summary>Fiscal and local number, name.</summary>
        public PrroInfo Info { get; set; }

        /// <summary>ORDERNUM the next document must carry.</summary>
        public long NextLocalNum { get; set; } = 1;

        /// <summary>Every shift, in order; ShiftId is the position + 1.</summary>
        public List<ShiftInfo> Shifts { get; set; } = new List<ShiftInfo>();

        /// <summary>Every registered document, in order of ORDERNUM.</summary>
        public List<FiscalDocument> Documents { get; set; } = new List<FiscalDocument>();

        /// <summary>The reserved (not yet used) offline session.</summary>
        public long ReservedSessionId { get; set; }

        /// <summary>Seed of the reserved offline session.</summary>
        public long ReservedSeed { get; set; }

        /// <summary>The offline session in progress (start received, stop not yet), or null.</summary>
        public OfflineSession Session { get; set; }

        /// <summary>Minutes of the closed offline sessions.</summary>
        public long OfflineMinutes { get; set; }

        /// <summary>The open shift, or null.</summary>
        public ShiftInfo OpenShift => Shifts.LastOrDefault(s => s.ClosedAt == null);

        /// <summary>A copy to work on; swapped in when a whole packet went through.</summary>
        public Register Clone()
        {
            var copy = (Register)MemberwiseClone();
            copy.Shifts = Shifts.Select(FiscalState.Copy).ToList();
            copy.Documents = Documents.Select(d => d.Clone()).ToList();
            copy.Session = FiscalState.Copy(Session);
            return copy;
        }
    }

    /// <summary>
    /// The whole server state. All access goes under <see cref="Sync"/>.
    /// </summary>
    public class FiscalState
    {
        private readonly Random _random = new Random();

        /// <summary>Lock for every request.</summary>
        public object Sync { get; } = new object();

        /// <summary>When true, every request's connection is dropped (the server looks unreachable).</summary>
        public bool Unreachable { get; set; }

        /// <summary>Tax objects and operators from the data file.</summary>
        public ObjectsFile Objects { get; }

        /// <summary>Registers by fiscal number.</summary>
        public Dictionary<long, Register> Registers { get; } = new Dictionary<long, Register>();

        /// <summary>The next online fiscal number.</summary>
        public long NextFiscalNumber { get; set; } = 1000000001;

        /// <summary>The next offline session id.</summary>
        public long NextSessionId { get; set; } = 1;

        /// <summary>Loads the data file and reserves an offline session for each register.</summary>
        public FiscalState(string dataFile)
        {
            Objects = JsonConvert.DeserializeObject<ObjectsFile>(File.ReadAllText(dataFile));
            foreach (var unit in Objects.TaxObjects)
            {
                foreach (var info in unit.PrroInformations)
                {
                    Registers[info.FiscalNumber] = new Register { TaxObject = unit, Info = info };
                    Reserve(Registers[info.FiscalNumber]);
                }
            }
        }

        /// <summary>Deep copy through JSON.</summary>
        public static T Copy<T>(T value) => value == null ? value : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        /// <summary>Reserves a new offline session for the register.</summary>
        public void Reserve(Register register)
        {
            register.ReservedSessionId = NextSessionId++;
            register.ReservedSeed = _random.NextInt64(1, long.MaxValue);
        }

        /// <summary>The register, or error 1.</summary>
        public Register Register(long fiscalNumber) => Registers.TryGetValue(fiscalNumber, out var register)
            ? register
            : throw new TaxError(ErrorCode.TransactionsRegistrarAbsent, $"ПРРО з фіскальним номером {fiscalNumber} не зареєстровано");

        /// <summary>The operators matching the signer.</summary>
        public List<OperatorEntry> OperatorsOf(CertificateInfo signer) => Objects.Operators.Where(o => o.Matches(signer)).ToList();

        /// <summary>The tax objects the signer may work on.</summary>
        public List<BusinessUnit> TaxObjectsOf(CertificateInfo signer)
        {
            var ids = OperatorsOf(signer).SelectMany(o => o.TaxObjIds).ToHashSet();
            return Objects.TaxObjects.Where(t => ids.Contains(t.TaxObjId)).ToList();
        }

        /// <summary>Error 2 when a signed request's signer may not work on the register.</summary>
        public void CheckAccess(Register register, CertificateInfo signer)
        {
            if (signer != null && !TaxObjectsOf(signer).Contains(register.TaxObject))
            {
                throw new TaxError(ErrorCode.OperatorAccessToTransactionsRegistrarNotGranted,
                    $"Касиру {signer.SubjFullName} не надано доступ до ПРРО {register.Info.FiscalNumber}");
            }
        }
    }
}
