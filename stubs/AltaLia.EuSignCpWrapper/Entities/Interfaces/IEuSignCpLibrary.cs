// Stand-in for the maker's signing-library wrapper, which can't be had here.
// IEuSignCpLibrary: the library object: reads a private key (file, bytes or key media), lists key
// media, and wraps/unwraps the tax office's transport containers.

using System.Collections.Generic;
using AltaLia.EuSignCpWrapper.Entities.Models;

namespace AltaLia.EuSignCpWrapper.Entities.Interfaces
{
    /// <summary>
    /// The signing library: key loading, key media and tax report containers.
    /// </summary>
    public interface IEuSignCpLibrary : IDigitalSignaturer
    {
        /// <summary>
        /// Switches off network access to the CA services. The stand-in never uses the network.
        /// </summary>
        void SetOffline(bool offline);

        /// <summary>
        /// Loads a PKCS#12 key file. Throws on a wrong password or a broken file.
        /// </summary>
        void ReadPrivateKey(string privateKeyPath, string password, CASettings ca);

        /// <summary>
        /// Loads a PKCS#12 key from bytes. Throws on a wrong password or broken data.
        /// </summary>
        void ReadPrivateKey(byte[] privateKey, string password, CASettings ca);

        /// <summary>
        /// Loads a key from key media chosen by media type name and device name.
        /// </summary>
        void ReadPrivateKey(string typeName, string deviceName, string password, CASettings ca);

        /// <summary>
        /// Loads a key from key media chosen by media type index and device index.
        /// </summary>
        void ReadPrivateKey(int typeIndex, int deviceIndex, string deviceName, string password, CASettings ca);

        /// <summary>
        /// Forgets the loaded key; safe to call when none is loaded.
        /// </summary>
        void UnloadPrivateKey();

        /// <summary>
        /// Lists the key media devices, one entry per device.
        /// </summary>
        List<KeyProvider> GetKeyProviders();

        /// <summary>
        /// Signs the document with the loaded key, encrypts it for the recipient's certificate and
        /// wraps it in a TRANSPORTABLE container.
        /// </summary>
        byte[] ProtectTaxReport(string email, byte[] recipientCertificate, string fileName, byte[] document);

        /// <summary>
        /// Opens a TRANSPORTABLE container addressed to the loaded key and checks its signature.
        /// </summary>
        TaxReceiptData UnProtectTaxReceipt(byte[] container);
    }
}
