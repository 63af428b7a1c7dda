// Stand-in for the maker's signing-library wrapper, which can't be had here.
// PrivateKeyInfo: the loaded key's owner and its certificates (the PKCS#12 file's key certificate).

using System.Collections.Generic;

namespace AltaLia.EuSignCpWrapper.Entities.Models
{
    /// <summary>
    /// The loaded key's owner and certificates.
    /// </summary>
    public class PrivateKeyInfo
    {
        /// <summary>The key's owner; Filled is false when no key is loaded.</summary>
        public OwnerInfo Owner { get; set; } = new OwnerInfo();

        /// <summary>The key's certificates (never null).</summary>
        public List<CertificateInfo> Certificates { get; set; } = new List<CertificateInfo>();
    }
}
