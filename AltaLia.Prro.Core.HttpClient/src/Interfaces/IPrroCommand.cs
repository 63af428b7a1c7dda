using AltaLia.Prro.Core.HttpClient.Enums;

namespace AltaLia.Prro.Core.HttpClient.Interfaces
{
    /// <summary>
    /// A request to the fiscal server: its kind, its bytes, and a place for the raw answer.
    /// </summary>
    public interface IPrroCommand
    {
        /// <summary>
        /// Kind of the command; it selects the server endpoint.
        /// </summary>
        PrroCommandType CommandType { get; }

        /// <summary>
        /// Request body bytes (signed when the command has a signaturer).
        /// </summary>
        byte[] GetCommand();

        /// <summary>
        /// Stores the raw (decompressed) answer of the server.
        /// </summary>
        void SetAnswer(byte[] answer);
    }
}
