// Stand-in for the maker's signing-library wrapper, which can't be had here.
// TaxReceiptData: the result of UnProtectTaxReceipt: what a TRANSPORTABLE container held.

using AltaLia.EuSignCpWrapper.Entities.Models;

namespace AltaLia.EuSignCpWrapper.Entities
{
    /// <summary>
    /// The content of an opened TRANSPORTABLE container.
    /// </summary>
    public class TaxReceiptData
    {
        /// <summary>The signed document (the signature is checked).</summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Receipt number: the number after the last '.' of the file name (e.g. "x.KVT.1" gives 1),
        /// 0 when there is none.
        /// </summary>
        public int ReceiptNumber { get; set; }

        /// <summary>File name stored in the container.</summary>
        public string FileName { get; set; }

        /// <summary>The document signer's certificate.</summary>
        public CertificateInfo Signer { get; set; }
    }
}
