/*
 * Hashes the given bytes with SHA-256 and returns the digest as 64 lowercase hexadecimal
 * characters with no separators.
 */
using System;
using System.Security.Cryptography;

namespace AltaLia.Prro.Core.Utils
{
    public class HashUtils
    {
        public static string GenerateHash(byte[] signedInitiator)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(signedInitiator);

                return BitConverter.ToString(hash).ToLowerInvariant().Replace("-", "");
            }
        }
    }
}
