/*
 * Keeps a process-wide list of codes, loaded through a caller's delegate, and checks values
 * against it; Initialize must run before UktzedCodes or IsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Utils
{
    public static class UktzedValidator
    {
        private static List<string> _uktzedCodes = null;

        public static List<string> UktzedCodes
        {
            get
            {
                if (_uktzedCodes == null)
                {
                    throw new ArgumentNullException("Use Initialize first");
                }
                
                return _uktzedCodes;
            }
        }

        public static void Initialize(Func<List<string>> loadUktzedCodesDelegate)
        {
            if (loadUktzedCodesDelegate == null)
            {
                throw new ArgumentNullException(nameof(loadUktzedCodesDelegate));
            }
            
            // A later call replaces the list, and a delegate that returns null leaves the class
            // uninitialized.
            _uktzedCodes = loadUktzedCodesDelegate.Invoke();
        }

        public static bool IsValid(string uktzed)
        {
            // Null or empty input counts as valid without reading the list; other input is matched
            // exactly, case-sensitively, and throws a NullReferenceException before Initialize.
            return string.IsNullOrEmpty(uktzed) || _uktzedCodes.Contains(uktzed);
        }
    }
}
