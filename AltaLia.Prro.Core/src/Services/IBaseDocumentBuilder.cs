using AltaLia.EuSignCpWrapper.Entities.Interfaces;

namespace AltaLia.Prro.Core.Services
{
    /// <summary>
    /// Login with a private key for the documents sent over the tax office's SOAP gate
    /// (implemented by BaseDocumentBuilder).
    /// </summary>
    public interface IBaseDocumentBuilder
    {
        /// <summary>
        /// The signing library with the loaded key; null until a login succeeds.
        /// </summary>
        IEuSignCpLibrary Signaturer { get; }

        /// <summary>
        /// Loads a private key given as bytes. Returns false on any failure.
        /// </summary>
        bool Login(byte[] privateKey, string password, int? casIndex);

        /// <summary>
        /// Loads a private key given by its file path. Returns false on any failure.
        /// </summary>
        bool Login(string privateKey, string password, int? casIndex);

        /// <summary>
        /// Unloads the key.
        /// </summary>
        void Logout();
    }
}
