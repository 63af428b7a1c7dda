using System.Security.Cryptography;

namespace AltaLia.Prro.Documents.Utils
{
    /// <summary>
    /// CRC-32 (IEEE 802.3) as a <see cref="HashAlgorithm"/>, for the control number of offline
    /// fiscal numbers (BaseCommandService, SupportService). The CRC itself is computed by
    /// <see cref="System.IO.Hashing.Crc32"/>. <see cref="HashAlgorithm.Hash"/> holds its 4 bytes
    /// little-endian, as System.IO.Hashing gives them, so
    /// <c>BitConverter.ToUInt32(Hash, 0)</c> on a little-endian machine equals the CRC value.
    /// </summary>
    internal sealed class Crc32 : HashAlgorithm
    {
        private System.IO.Hashing.Crc32 _crc = new System.IO.Hashing.Crc32();

        /// <summary>Creates the algorithm with an empty state.</summary>
        public Crc32()
        {
            HashSizeValue = 32;
        }

        /// <summary>Resets the state for a new hash.</summary>
        public override void Initialize()
        {
            _crc = new System.IO.Hashing.Crc32();
        }

        /// <inheritdoc />
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            _crc.Append(new System.ReadOnlySpan<byte>(array, ibStart, cbSize));
        }

        /// <inheritdoc />
        protected override byte[] HashFinal()
        {
            return _crc.GetCurrentHash();
        }
    }
}
