// Stand-in for the maker's signing-library wrapper, which can't be had here.
// KeyProvider: one key media device. The stand-in has one media type, "File key folder", whose
// devices are the PKCS#12 key files of one folder (see EuSignCpLibraryFactory.KeyFolder).

namespace AltaLia.EuSignCpWrapper.Entities.Models
{
    /// <summary>
    /// One key media device, with the arguments the device overloads of ReadPrivateKey take.
    /// </summary>
    public class KeyProvider
    {
        /// <summary>Index of the media type.</summary>
        public int TypeIndex { get; set; }

        /// <summary>Name of the media type.</summary>
        public string TypeName { get; set; }

        /// <summary>Index of the device within its media type.</summary>
        public int DeviceIndex { get; set; }

        /// <summary>Name of the device (the key file's name).</summary>
        public string DeviceName { get; set; }
    }
}
