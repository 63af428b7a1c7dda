// Stand-in for the maker's signing-library wrapper, which can't be had here.
// VerifiedData: the result of Verify: the signed content and its signer's certificate.

using System.Text;
using AltaLia.EuSignCpWrapper.Entities.Models;

namespace AltaLia.EuSignCpWrapper.Entities
{
    /// <summary>
    /// Content of a verified signed container.
    /// </summary>
    public class VerifiedData
    {
        static VerifiedData()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>The signed content.</summary>
        public byte[] Data { get; set; }

        /// <summary>The (first) signer's certificate.</summary>
        public CertificateInfo Signer { get; set; }

        /// <summary>The content as windows-1251 text.</summary>
        public override string ToString()
        {
            return Data == null ? null : Encoding.GetEncoding(1251).GetString(Data);
        }
    }
}
