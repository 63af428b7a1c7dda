// Stand-in for the maker's signing-library wrapper, which can't be had here.
// CertificateInfo: what the code reads about one certificate, taken from an X.509 certificate:
// subject CN (common and full name), O (organisation), serialNumber 2.5.4.5 (DRFO tax code),
// the certificate's serial number and validity, and a key usage code (3 = signing).

using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace AltaLia.EuSignCpWrapper.Entities.Models
{
    /// <summary>
    /// One certificate of a key, or the signer's certificate of verified data.
    /// </summary>
    public class CertificateInfo
    {
        /// <summary>Key usage code of a signing certificate (digital signature / non-repudiation).</summary>
        public const int KeyUsageDigitalSignature = 3;

        /// <summary>Key usage code of an encryption-only certificate (key encipherment / agreement).</summary>
        public const int KeyUsageKeyAgreement = 16;

        /// <summary>
        /// 3 when the certificate may sign (its KeyUsage has digitalSignature or nonRepudiation, or
        /// it has no KeyUsage extension), 16 when it may only encrypt, 0 otherwise.
        /// </summary>
        public int KeyUsageType { get; set; }

        /// <summary>The certificate's serial number, hexadecimal.</summary>
        public string Serial { get; set; }

        /// <summary>Subject common name (CN).</summary>
        public string SubjCN { get; set; }

        /// <summary>Subject full name: the subject CN.</summary>
        public string SubjFullName { get; set; }

        /// <summary>Subject organisation (O).</summary>
        public string SubjOrg { get; set; }

        /// <summary>Subject DRFO tax code: the subject serialNumber attribute (2.5.4.5).</summary>
        public string SubjDRFOCode { get; set; }

        /// <summary>Start of validity (NotBefore, local time).</summary>
        public DateTime CertBeginTime { get; set; }

        /// <summary>The certificate itself, DER.</summary>
        public byte[] RawData { get; set; }

        internal static CertificateInfo FromCertificate(X509Certificate2 certificate)
        {
            var commonName = GetSubjectAttribute(certificate, "2.5.4.3");
            return new CertificateInfo
            {
                KeyUsageType = GetKeyUsageType(certificate),
                Serial = certificate.SerialNumber,
                SubjCN = commonName,
                SubjFullName = commonName,
                SubjOrg = GetSubjectAttribute(certificate, "2.5.4.10"),
                SubjDRFOCode = GetSubjectAttribute(certificate, "2.5.4.5"),
                CertBeginTime = certificate.NotBefore,
                RawData = certificate.RawData
            };
        }

        internal static string GetSubjectAttribute(X509Certificate2 certificate, string oid)
        {
            return certificate.SubjectName.EnumerateRelativeDistinguishedNames()
                .Where(r => !r.HasMultipleElements && r.GetSingleElementType().Value == oid)
                .Select(r => r.GetSingleElementValue())
                .FirstOrDefault();
        }

        private static int GetKeyUsageType(X509Certificate2 certificate)
        {
            var keyUsage = certificate.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault();
            if (keyUsage == null
                || keyUsage.KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature)
                || keyUsage.KeyUsages.HasFlag(X509KeyUsageFlags.NonRepudiation))
            {
                return KeyUsageDigitalSignature;
            }

            return keyUsage.KeyUsages.HasFlag(X509KeyUsageFlags.KeyEncipherment)
                   || keyUsage.KeyUsages.HasFlag(X509KeyUsageFlags.KeyAgreement)
                ? KeyUsageKeyAgreement
                : 0;
        }
    }
}
