// Stand-in for the maker's signing-library wrapper, which can't be had here.
// EuSignCpLibrary: the library object, built on .NET's own cryptography:
// - a key is a PKCS#12 file (path or bytes) with a password; the certificate that holds the private
//   key is the key's certificate;
// - Sign makes an attached CMS SignedData (SHA-256, signer's certificate included, no signing time,
//   so signing the same data twice gives the same bytes with RSA keys);
// - Verify checks the signatures of a CMS SignedData from any signer (no chain trust) and returns
//   its content;
// - key media: one media type, "File key folder" (type index 0), whose devices are the *.pfx / *.p12
//   files of EuSignCpLibraryFactory.KeyFolder, sorted by file name (device index = position);
// - ProtectTaxReport signs the document, encrypts the signed bytes for the recipient certificate
//   (CMS EnvelopedData, AES-256-CBC, RSA key transport, recipient by issuer and serial number) and
//   wraps them in a transport container laid out as:
//       ASCII "TRANSPORTABLE" 0x00
//       file name, UTF-8, 0x00
//       sender e-mail, UTF-8, 0x00
//       the DER EnvelopedData, to the end
//   UnProtectTaxReceipt reverses this with the loaded key.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using AltaLia.EuSignCpWrapper.Entities;
using AltaLia.EuSignCpWrapper.Entities.Enums;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.EuSignCpWrapper.Entities.Models;

namespace AltaLia.EuSignCpWrapper
{
    /// <summary>
    /// The signing library over PKCS#12 keys and CMS.
    /// </summary>
    internal sealed class EuSignCpLibrary : IEuSignCpLibrary
    {
        /// <summary>Name of the only key media type.</summary>
        internal const string FileKeyFolderTypeName = "File key folder";

        private const string Sha256Oid = "2.16.840.1.101.3.4.2.1";
        private const string Aes256CbcOid = "2.16.840.1.101.3.4.1.42";

        private static readonly byte[] TransportHeader = Encoding.ASCII.GetBytes("TRANSPORTABLE\0");

        private X509Certificate2 _certificate;

        /// <inheritdoc />
        public PrivateKeyInfo PrivateKeyInfo { get; private set; } = new PrivateKeyInfo();

        /// <inheritdoc />
        public void SetOffline(bool offline)
        {
        }

        /// <inheritdoc />
        public void ReadPrivateKey(string privateKeyPath, string password, CASettings ca)
        {
            ReadPrivateKey(File.ReadAllBytes(privateKeyPath), password, ca);
        }

        /// <inheritdoc />
        public void ReadPrivateKey(byte[] privateKey, string password, CASettings ca)
        {
            if (privateKey == null)
            {
                throw new ArgumentNullException(nameof(privateKey));
            }

            var certificates = X509CertificateLoader.LoadPkcs12Collection(privateKey, password, X509KeyStorageFlags.EphemeralKeySet);
            var certificate = certificates.FirstOrDefault(c => c.HasPrivateKey)
                              ?? throw new CryptographicException("The key file holds no private key.");

            var info = CertificateInfo.FromCertificate(certificate);
            _certificate = certificate;
            PrivateKeyInfo = new PrivateKeyInfo
            {
                Owner = new OwnerInfo
                {
                    Filled = true,
                    Serial = info.Serial,
                    SubjOrg = info.SubjOrg,
                    SubjFullName = info.SubjFullName,
                    SubjDRFOCode = info.SubjDRFOCode
                },
                Certificates = new List<CertificateInfo> { info }
            };
        }

        /// <inheritdoc />
        public void ReadPrivateKey(string typeName, string deviceName, string password, CASettings ca)
        {
            CheckKeyMediaType(string.Equals(typeName, FileKeyFolderTypeName, StringComparison.OrdinalIgnoreCase), typeName);
            var device = GetDevices().FirstOrDefault(d => string.Equals(Path.GetFileName(d), deviceName, StringComparison.OrdinalIgnoreCase))
                         ?? throw new FileNotFoundException($"Key device '{deviceName}' not found in {EuSignCpLibraryFactory.KeyFolder}");
            ReadPrivateKey(device, password, ca);
        }

        /// <inheritdoc />
        public void ReadPrivateKey(int typeIndex, int deviceIndex, string deviceName, string password, CASettings ca)
        {
            CheckKeyMediaType(typeIndex == 0, typeIndex.ToString());
            var devices = GetDevices();
            if (deviceIndex < 0 || deviceIndex >= devices.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(deviceIndex), $"No key device {deviceIndex} in {EuSignCpLibraryFactory.KeyFolder}");
            }

            ReadPrivateKey(devices[deviceIndex], password, ca);
        }

        /// <inheritdoc />
        public void UnloadPrivateKey()
        {
            _certificate = null;
            PrivateKeyInfo = new PrivateKeyInfo();
        }

        /// <inheritdoc />
        public List<KeyProvider> GetKeyProviders()
        {
            return GetDevices()
                .Select((device, index) => new KeyProvider
                {
                    TypeIndex = 0,
                    TypeName = FileKeyFolderTypeName,
                    DeviceIndex = index,
                    DeviceName = Path.GetFileName(device)
                })
                .ToList();
        }

        /// <inheritdoc />
        public byte[] Sign(byte[] data)
        {
            return Sign(data, SignContainerType.Pkcs7InternalAttached);
        }

        /// <inheritdoc />
        public byte[] Sign(byte[] data, SignContainerType signContainerType)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var certificate = _certificate ?? throw new InvalidOperationException("No private key is loaded.");
            var signedCms = new SignedCms(new ContentInfo(data), detached: false);
            var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certificate)
            {
                IncludeOption = X509IncludeOption.EndCertOnly,
                DigestAlgorithm = new Oid(Sha256Oid)
            };
            signedCms.ComputeSignature(signer, silent: true);
            return signedCms.Encode();
        }

        /// <inheritdoc />
        public VerifiedData Verify(byte[] signedData)
        {
            if (signedData == null)
            {
                throw new ArgumentNullException(nameof(signedData));
            }

            var signedCms = new SignedCms();
            signedCms.Decode(signedData);
            signedCms.CheckSignature(verifySignatureOnly: true);

            var signerCertificate = signedCms.SignerInfos[0].Certificate;
            return new VerifiedData
            {
                Data = signedCms.ContentInfo.Content,
                Signer = signerCertificate == null ? null : CertificateInfo.FromCertificate(signerCertificate)
            };
        }

        /// <inheritdoc />
        public byte[] ProtectTaxReport(string email, byte[] recipientCertificate, string fileName, byte[] document)
        {
            var signed = Sign(document);

            var recipient = X509CertificateLoader.LoadCertificate(recipientCertificate);
            var envelope = new EnvelopedCms(new ContentInfo(signed), new AlgorithmIdentifier(new Oid(Aes256CbcOid)));
            envelope.Encrypt(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, recipient));

            using (var stream = new MemoryStream())
            {
                stream.Write(TransportHeader, 0, TransportHeader.Length);
                WriteField(stream, fileName);
                WriteField(stream, email);
                var enveloped = envelope.Encode();
                stream.Write(enveloped, 0, enveloped.Length);
                return stream.ToArray();
            }
        }

        /// <inheritdoc />
        public TaxReceiptData UnProtectTaxReceipt(byte[] container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (!container.AsSpan().StartsWith(TransportHeader))
            {
                throw new CryptographicException("The data is not a TRANSPORTABLE container.");
            }

            var position = TransportHeader.Length;
            var fileName = ReadField(container, ref position);
            ReadField(container, ref position); // the sender's e-mail

            var certificate = _certificate ?? throw new InvalidOperationException("No private key is loaded.");
            var envelope = new EnvelopedCms();
            envelope.Decode(container.AsSpan(position));
            var recipientInfo = envelope.RecipientInfos.Cast<RecipientInfo>().FirstOrDefault(r => IsAddressedTo(r, certificate))
                                ?? throw new CryptographicException("The container is not addressed to the loaded key.");
            using (var privateKey = certificate.GetRSAPrivateKey())
            {
                envelope.Decrypt(recipientInfo, privateKey);
            }

            var verified = Verify(envelope.ContentInfo.Content);
            var extension = fileName.Contains('.') ? fileName.Substring(fileName.LastIndexOf('.') + 1) : string.Empty;
            return new TaxReceiptData
            {
                Data = verified.Data,
                ReceiptNumber = int.TryParse(extension, out var receiptNumber) ? receiptNumber : 0,
                FileName = fileName,
                Signer = verified.Signer
            };
        }

        private static void CheckKeyMediaType(bool known, string type)
        {
            if (!known)
            {
                throw new ArgumentException($"Unknown key media type '{type}'; the only one is '{FileKeyFolderTypeName}' (index 0).");
            }
        }

        private static List<string> GetDevices()
        {
            var folder = EuSignCpLibraryFactory.KeyFolder;
            if (!Directory.Exists(folder))
            {
                return new List<string>();
            }

            return Directory.EnumerateFiles(folder)
                .Where(f => f.EndsWith(".pfx", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".p12", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        private static bool IsAddressedTo(RecipientInfo recipientInfo, X509Certificate2 certificate)
        {
            return recipientInfo.RecipientIdentifier.Value is X509IssuerSerial issuerSerial
                   && string.Equals(issuerSerial.SerialNumber, certificate.SerialNumber, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(issuerSerial.IssuerName, certificate.Issuer, StringComparison.Ordinal);
        }

        private static void WriteField(Stream stream, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            stream.Write(bytes, 0, bytes.Length);
            stream.WriteByte(0);
        }

        private static string ReadField(byte[] container, ref int position)
        {
            var end = Array.IndexOf(container, (byte)0, position);
            if (end < 0)
            {
                throw new CryptographicException("The TRANSPORTABLE container is broken.");
            }

            var value = Encoding.UTF8.GetString(container, position, end - position);
            position = end + 1;
            return value;
        }
    }
}
