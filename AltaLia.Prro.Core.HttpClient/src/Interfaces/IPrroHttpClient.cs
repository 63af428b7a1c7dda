using System.Threading.Tasks;

namespace AltaLia.Prro.Core.HttpClient.Interfaces
{
    /// <summary>
    /// Sends a command to the fiscal server and hands the answer back to the command.
    /// </summary>
    public interface IPrroHttpClient
    {
        /// <summary>
        /// Posts the command's bytes to the endpoint its CommandType selects and sets the answer on it.
        /// </summary>
        Task Process(IPrroCommand command);
    }
}
