/*
 * Reads a signing key only long enough to return its PrivateKeyInfo, and lists hardware key
 * providers, through the signing library. Every method builds a library instance from the static
 * PrroConfiguration that Startup.AddPrroCore sets, so these calls need that setup to have run
 * first. The four GetPrivateKeyInfo overloads differ only in where the key comes from: a file
 * path, raw bytes, a device given by type and name, or a device chosen by indexes. Each overload
 * unloads the key before returning.
 */
using AltaLia.EuSignCpWrapper;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Documents.Models.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Core.Utils
{
    public class PrivateKeyUtils
    {
        internal static PrroConfiguration PrroConfiguration { get; set; }

        public static PrivateKeyInfo GetPrivateKeyInfo(string privateKeyPath, string password, int? caIndex = null)
        {
            var euSignCpLibrary = EuSignCpLibraryFactory.Create(PrroConfiguration.AndroidSpecificLoadLibrary);
            // With an index, a CA with that index must exist, because First throws
            // InvalidOperationException otherwise; without an index, null is passed on.
            var ca = caIndex.HasValue
                ? CAInformation.Instance.Cas.First(f => f.Index == caIndex.GetValueOrDefault() && caIndex.HasValue)
                : null;
            euSignCpLibrary.ReadPrivateKey(privateKeyPath, password, ca);

            // The info is read before the key is unloaded on the next line.
            var privateKeyInfo = euSignCpLibrary.PrivateKeyInfo;
            euSignCpLibrary.UnloadPrivateKey();
            return privateKeyInfo;
        }

        public static PrivateKeyInfo GetPrivateKeyInfo(byte[] privateKey, string password, int? caIndex = null)
        {
            var euSignCpLibrary = EuSignCpLibraryFactory.Create(PrroConfiguration.AndroidSpecificLoadLibrary);
            var ca = caIndex.HasValue
                ? CAInformation.Instance.Cas.First(f => f.Index == caIndex.GetValueOrDefault() && caIndex.HasValue)
                : null;
            euSignCpLibrary.ReadPrivateKey(privateKey, password, ca);

            var privateKeyInfo = euSignCpLibrary.PrivateKeyInfo;
            euSignCpLibrary.UnloadPrivateKey();
            return privateKeyInfo;
        }

        public static PrivateKeyInfo GetPrivateKeyInfo(string typeName, string deviceName, string password, int? caIndex = null)
        {
            var euSignCpLibrary = EuSignCpLibraryFactory.Create(PrroConfiguration.AndroidSpecificLoadLibrary);
            var ca = caIndex.HasValue
                ? CAInformation.Instance.Cas.First(f => f.Index == caIndex.GetValueOrDefault() && caIndex.HasValue)
                : null;
            euSignCpLibrary.ReadPrivateKey(typeName, deviceName, password, ca);

            var privateKeyInfo = euSignCpLibrary.PrivateKeyInfo;
            euSignCpLibrary.UnloadPrivateKey();
            return privateKeyInfo;
        }

        public static PrivateKeyInfo GetPrivateKeyInfo(int typeIndex, int deviceIndex, string deviceName, string password, int? caIndex = null)
        {
            var euSignCpLibrary = EuSignCpLibraryFactory.Create(PrroConfiguration.AndroidSpecificLoadLibrary);
            var ca = caIndex.HasValue
                ? CAInformation.Instance.Cas.First(f => f.Index == caIndex.GetValueOrDefault() && caIndex.HasValue)
                : null;
            euSignCpLibrary.ReadPrivateKey(typeIndex, deviceIndex, deviceName, password, ca);

            var privateKeyInfo = euSignCpLibrary.PrivateKeyInfo;
            euSignCpLibrary.UnloadPrivateKey();
            return privateKeyInfo;
        }

        public static List<KeyProvider> GetHardwareKeyProviders()
        {
            var euSignCpLibrary = EuSignCpLibraryFactory.Create(PrroConfiguration.AndroidSpecificLoadLibrary);
            var result = euSignCpLibrary.GetKeyProviders();
            // The same unload step the key readers use, called here although no key was read.
            euSignCpLibrary.UnloadPrivateKey();
            return result;
        }
    }
}
