// Stand-in for the maker's signing-library wrapper, which can't be had here.
// OwnerInfo: the loaded key's owner, taken from the subject of the key's certificate.

namespace AltaLia.EuSignCpWrapper.Entities.Models
{
    /// <summary>
    /// The owner of the loaded key.
    /// </summary>
    public class OwnerInfo
    {
        /// <summary>True once a key has been read.</summary>
        public bool Filled { get; set; }

        /// <summary>The key certificate's serial number, hexadecimal.</summary>
        public string Serial { get; set; }

        /// <summary>Subject organisation (O).</summary>
        public string SubjOrg { get; set; }

        /// <summary>Subject full name (CN).</summary>
        public string SubjFullName { get; set; }

        /// <summary>Subject DRFO tax code: the subject serialNumber attribute (2.5.4.5).</summary>
        public string SubjDRFOCode { get; set; }
    }
}
