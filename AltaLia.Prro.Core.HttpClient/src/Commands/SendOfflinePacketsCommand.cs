using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Enums;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Utils;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    /// <summary>
    /// Sends a packet of already signed offline documents to /fs/pck. The packet itself is not
    /// signed: for each document, its length as a 4-byte little-endian int32, then its bytes
    /// (see <see cref="WriteChunks"/>). The answer is plain UTF-8 text: "OK" or a JSON
    /// OfflinePacketsResponse.
    /// </summary>
    public class SendOfflinePacketsCommand : BaseCommand, ICommand<string>, IPrroCommand
    {
        /// <summary>
        /// Most documents one packet holds.
        /// </summary>
        public const int MaxChunksCount = 100;

        /// <summary>
        /// Most bytes one packet holds (length prefixes included); a single larger document still
        /// goes alone in a packet.
        /// </summary>
        public const int MaxPacketSize = 10 * 1024 * 1024;

        private const int LengthSize = sizeof(int);

        private readonly List<byte[]> _chunks = new List<byte[]>();
        private int _size;

        /// <summary>
        /// Ids of the documents in the packet, in the order they were added.
        /// </summary>
        public List<string> ChunkIds { get; } = new List<string>();

        /// <summary>
        /// Creates an empty packet.
        /// </summary>
        public SendOfflinePacketsCommand(IDigitalSignaturer signature) : base(signature)
        {
            CommandType = PrroCommandType.XmlPacket;
        }

        /// <summary>
        /// Adds a signed document; returns false, adding nothing, when the packet is full. An empty
        /// packet always takes the document.
        /// </summary>
        public bool TryAddChunk(byte[] signedDocument, string id)
        {
            var size = LengthSize + signedDocument.Length;

            if (_chunks.Count > 0 && (_chunks.Count >= MaxChunksCount || _size + size > MaxPacketSize))
                return false;

            _chunks.Add(signedDocument);
            ChunkIds.Add(id);
            _size += size;

            return true;
        }

        /// <summary>
        /// The server's answer as UTF-8 text.
        /// </summary>
        public string GetAnswer()
            => Answer?.FromUtf8();

        /// <summary>
        /// The packet bytes (see <see cref="WriteChunks"/>).
        /// </summary>
        public byte[] GetCommand()
            => WriteChunks(_chunks);

        /// <summary>
        /// Writes a packet: for each document, its length as a 4-byte little-endian int32, then
        /// its bytes.
        /// </summary>
        public static byte[] WriteChunks(IEnumerable<byte[]> chunks)
        {
            using var ms = new MemoryStream();
            var length = new byte[LengthSize];

            foreach (var chunk in chunks)
            {
                BinaryPrimitives.WriteInt32LittleEndian(length, chunk.Length);
                ms.Write(length, 0, LengthSize);
                ms.Write(chunk, 0, chunk.Length);
            }

            return ms.ToArray();
        }
    }
}
