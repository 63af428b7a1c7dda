// Stand-in for the maker's signing-library wrapper, which can't be had here.
// EuSignCpLibraryFactory: makes a new library instance. The real library loads native code, which
// on Android goes through a host-supplied load hook; the stand-in is plain .NET and never calls the
// hook. It also names the folder that serves as key media (see KeyFolder).

using System;
using System.IO;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;

namespace AltaLia.EuSignCpWrapper
{
    /// <summary>
    /// Creates signing library instances.
    /// </summary>
    public static class EuSignCpLibraryFactory
    {
        /// <summary>Environment variable naming the key media folder.</summary>
        public const string KeyFolderEnvironmentVariable = "PRRO_KEY_FOLDER";

        private static string _keyFolder;

        /// <summary>
        /// The folder whose *.pfx / *.p12 files are the devices of the "File key folder" key media.
        /// Set here, else the PRRO_KEY_FOLDER environment variable, else "keys" under the current
        /// directory.
        /// </summary>
        public static string KeyFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(_keyFolder))
                {
                    return _keyFolder;
                }

                var fromEnvironment = Environment.GetEnvironmentVariable(KeyFolderEnvironmentVariable);
                return string.IsNullOrEmpty(fromEnvironment)
                    ? Path.Combine(Directory.GetCurrentDirectory(), "keys")
                    : fromEnvironment;
            }
            set => _keyFolder = value;
        }

        /// <summary>
        /// Creates a new library instance with no key loaded.
        /// </summary>
        /// <param name="androidSpecificLoadLibrary">
        /// Hook that loads a native library by name on Android. The stand-in has no native code and
        /// never calls it; null is fine.
        /// </param>
        public static IEuSignCpLibrary Create(Action<string> androidSpecificLoadLibrary = null)
        {
            return new EuSignCpLibrary();
        }
    }
}
