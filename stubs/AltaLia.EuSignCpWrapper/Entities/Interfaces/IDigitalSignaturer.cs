// Stand-in for the maker's signing-library wrapper, which can't be had here.
// IDigitalSignaturer: what the rest of the code holds to sign data with the loaded key and to check
// signed data from any signer.

using AltaLia.EuSignCpWrapper.Entities.Enums;
using AltaLia.EuSignCpWrapper.Entities.Models;

namespace AltaLia.EuSignCpWrapper.Entities.Interfaces
{
    /// <summary>
    /// Signs with the loaded key and verifies signed data.
    /// </summary>
    public interface IDigitalSignaturer
    {
        /// <summary>
        /// The loaded key's owner and certificates; an empty info (Owner.Filled false, no
        /// certificates) when no key is loaded.
        /// </summary>
        PrivateKeyInfo PrivateKeyInfo { get; }

        /// <summary>
        /// Signs the data into an attached CMS (PKCS#7) container.
        /// </summary>
        byte[] Sign(byte[] data);

        /// <summary>
        /// Signs the data into a container of the given type.
        /// </summary>
        byte[] Sign(byte[] data, SignContainerType signContainerType);

        /// <summary>
        /// Checks an attached CMS container from any signer (signature only, no chain trust) and
        /// returns its content; throws on a broken or tampered container.
        /// </summary>
        VerifiedData Verify(byte[] signedData);
    }
}
