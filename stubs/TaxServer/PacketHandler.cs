// Stands in for the tax authority's fiscal server: /fs/pck, packets of offline documents (for each
// document a 4-byte little-endian length, then its signed bytes), taken whole or not at all.

using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.OfflinePackets;
using AltaLia.Prro.Documents.Utils;
using Newtonsoft.Json;

namespace TaxServer
{
    /// <summary>
    /// Registers offline packets.
    /// </summary>
    public class PacketHandler
    {
        private readonly FiscalState _state;
        private readonly DocumentHandler _documents;

        /// <summary>Creates the handler.</summary>
        public PacketHandler(FiscalState state, DocumentHandler documents)
        {
            _state = state;
            _documents = documents;
        }

        /// <summary>
        /// Checks and registers every document of the packet on a copy of the register, kept only
        /// when all went through. Answers "OK", or after a session's stop document the new
        /// reserved session as JSON {"OfflineSessionId":..,"OfflineSeed":..}. Documents already
        /// registered under the same ORDERNUM and fiscal number are skipped.
        /// </summary>
        public byte[] Handle(byte[] body)
        {
            var documents = ReadChunks(body).Select(_documents.Parse).ToList();
            var registers = documents.Select(d => d.Head.FiscalrroNumber).Distinct().ToList();
            if (registers.Count != 1)
            {
                throw new TaxError(ErrorCode.PackageValidationError, "Пакет має містити документи одного ПРРО");
            }

            lock (_state.Sync)
            {
                var register = _state.Register(registers[0]).Clone();
                var closed = false;
                foreach (var document in documents)
                {
                    _state.CheckAccess(register, document.Signer);
                    if (!register.Documents.Any(d => d.Head.OrderNumber == document.Head.OrderNumber && d.Info.NumFiscal == document.Head.FiscalNumber))
                    {
                        closed |= _documents.ApplyOffline(register, document);
                    }
                }

                _state.Registers[registers[0]] = register;
                var answer = closed
                    ? JsonConvert.SerializeObject(new OfflinePacketsResponse { OfflineSessionId = register.ReservedSessionId, OfflineSeed = register.ReservedSeed })
                    : "OK";
                return answer.ToUtf8();
            }
        }

        /// <summary>
        /// Reads the documents of a packet written by SendOfflinePacketsCommand.WriteChunks. Throws
        /// <see cref="InvalidDataException"/> when the lengths don't add up to the packet size.
        /// </summary>
        private static List<byte[]> ReadChunks(byte[] packet)
        {
            var result = new List<byte[]>();
            var offset = 0;

            while (offset < packet.Length)
            {
                if (packet.Length - offset < sizeof(int))
                    throw new InvalidDataException("Packet ends inside a length prefix");

                var length = BinaryPrimitives.ReadInt32LittleEndian(packet.AsSpan(offset, sizeof(int)));
                offset += sizeof(int);

                if (length < 0 || length > packet.Length - offset)
                    throw new InvalidDataException($"Invalid document length {length} at offset {offset - sizeof(int)}");

                result.Add(packet.AsSpan(offset, length).ToArray());
                offset += length;
            }

            return result;
        }
    }
}
