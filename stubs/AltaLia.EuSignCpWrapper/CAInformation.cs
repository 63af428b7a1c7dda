// Stand-in for the maker's signing-library wrapper, which can't be had here.
// CAInformation: the built-in list of known certificate authorities. The stand-in knows three test
// CAs; the test keys in stubs/keys are issued by "Test CA 1". Keys are read from PKCS#12 files that
// carry their own certificate, so the CA chosen for ReadPrivateKey is not needed to read a key.

using System.Collections.Generic;
using AltaLia.EuSignCpWrapper.Entities;

namespace AltaLia.EuSignCpWrapper
{
    /// <summary>
    /// The list of known certificate authorities.
    /// </summary>
    public sealed class CAInformation
    {
        private CAInformation()
        {
        }

        /// <summary>The single instance.</summary>
        public static CAInformation Instance { get; } = new CAInformation();

        /// <summary>Known CAs, with indexes 1 to 3.</summary>
        public IReadOnlyList<CASettings> Cas { get; } = new List<CASettings>
        {
            new CASettings { Index = 1, Name = "Test CA 1" },
            new CASettings { Index = 2, Name = "Test CA 2" },
            new CASettings { Index = 3, Name = "Test CA 3" }
        };
    }
}
