/*
 * Loads a signing key into a new EuSign library instance and keeps that instance as the active
 * signer, together with a tax encryption certificate read from disk. Both Login overloads take the
 * same path: read the certificate from RecipientCertificates under the current directory, create
 * an offline library, look up the optional CA by index, read the private key, and publish the
 * library only if the key's owner info is filled. Any exception during login is swallowed and
 * reported as false. Logout unloads the key and clears both the signer and the logged-in flag.
 */
using AltaLia.EuSignCpWrapper.Entities;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Soap;
using System.IO;
using System.Linq;
using AltaLia.EuSignCpWrapper;
using AltaLia.EuSignCpWrapper.Entities.Models;

namespace AltaLia.Prro.Core.Services
{
    public class BaseDocumentBuilder : IBaseDocumentBuilder
    {
        public IEuSignCpLibrary Signaturer { get; private set; }

        protected readonly GateSoap SoapClient;
        private readonly PrroConfiguration _prroConfiguration;
        protected const int RepeatCount = 3;
        private bool _loggedIn;

        /// <summary>
        /// Raw bytes of the certificate file; they are set on each login attempt before the key is
        /// read, so they stay set even when that attempt then fails.
        /// </summary>
        protected byte[] RecipientCertificate;

        public BaseDocumentBuilder(PrroConfiguration prroConfiguration, GateSoap soapClient)
        {
            _prroConfiguration = prroConfiguration;
            SoapClient = soapClient;
        }

        public bool Login(byte[] privateKey, string password, int? casIndex)
        {
            try
            {
                var recipientCertPath = Path.Combine(Directory.GetCurrentDirectory(), "RecipientCertificates",
                    "taxEncryptionCertificate.cer");

                if (!File.Exists(recipientCertPath))
                {
                    throw new FileNotFoundException($"File {recipientCertPath} not found");
                }

                RecipientCertificate = File.ReadAllBytes(recipientCertPath);
                var library = GetEuSignCpSignaturer();
                // A CA index with no matching entry yields null, the same as passing no index at
                // all.
                var ca = casIndex.HasValue ? CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value) : null;
                library.ReadPrivateKey(privateKey, password, ca);

                return SetEuSignCpSignaturer(library);
            }
            catch (System.Exception)
            {
                // Any failure, including a missing certificate file, ends here as false, and an
                // earlier Signaturer is left in place.
                return false;
            }
        }

        public bool Login(string privateKey, string password, int? casIndex)
        {
            try
            {
                var recipientCertPath = Path.Combine(Directory.GetCurrentDirectory(), "RecipientCertificates",
                    "taxEncryptionCertificate.cer");

                if (!File.Exists(recipientCertPath))
                {
                    throw new FileNotFoundException($"File {recipientCertPath} not found");
                }

                RecipientCertificate = File.ReadAllBytes(recipientCertPath);
                var library = GetEuSignCpSignaturer();
                var ca = casIndex.HasValue ? CAInformation.Instance.Cas.FirstOrDefault(f => f.Index == casIndex.Value) : null;
                library.ReadPrivateKey(privateKey, password, ca);

                return SetEuSignCpSignaturer(library);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void Logout()
        {
            // The null-conditional call makes Logout harmless before any successful login.
            Signaturer?.UnloadPrivateKey();

            Signaturer = null;
            _loggedIn = false;
        }

        private IEuSignCpLibrary GetEuSignCpSignaturer()
        {
            var library = EuSignCpLibraryFactory.Create(_prroConfiguration.AndroidSpecificLoadLibrary);
            // Offline mode is set on every new instance before a key is read into it.
            library.SetOffline(true);
            return library;
        }

        private bool SetEuSignCpSignaturer(IEuSignCpLibrary library)
        {
            // Owner.Filled alone decides success; when it is false the new library is dropped and
            // any earlier signer stays.
            var loggedIn = library.PrivateKeyInfo.Owner.Filled;
            if (loggedIn)
            {
                Signaturer = library;
                _loggedIn = true;
            }

            return loggedIn;
        }
    }
}
