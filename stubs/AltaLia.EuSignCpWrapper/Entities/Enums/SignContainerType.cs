// Stand-in for the maker's signing-library wrapper, which can't be had here.
// SignContainerType: the kind of signature container Sign produces. Only the attached CMS
// (PKCS#7) container the code asks for exists.

namespace AltaLia.EuSignCpWrapper.Entities.Enums
{
    /// <summary>
    /// The kind of signature container made by <c>IDigitalSignaturer.Sign</c>.
    /// </summary>
    public enum SignContainerType
    {
        /// <summary>CMS/PKCS#7 SignedData with the signed content inside (attached).</summary>
        Pkcs7InternalAttached = 0
    }
}
