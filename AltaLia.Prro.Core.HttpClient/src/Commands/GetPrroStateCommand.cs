/*
 * Requests the state of the register given by FiscalNumberPrro, with signatureRequired true, and
 * reads the reply as PrroStateResponse. GetCommand copies the two offline values and sends
 * IncludeTaxObject as false.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.PrroState;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    /// <summary>
    /// Queries register state; a signaturer is required. The offline session values are forwarded only
    /// when set.
    /// </summary>
    public class GetPrroStateCommand
        : BaseCommand, ICommand<PrroStateResponse>, IPrroCommand
    {
        public ulong FiscalNumberPrro { get; set; }
        /// <summary>
        /// Null by default, so a request can go out with no offline session; Newtonsoft's default
        /// settings then write it as JSON null.
        /// </summary>
        public long? OfflineSessionId { get; set; } = null;
        public long? OfflineSeed { get; set; } = null;

        public GetPrroStateCommand(IDigitalSignaturer signature)
            : base(signature, signatureRequired: true)
        {
        }

        public PrroStateResponse GetAnswer()
            => GetAnswer<PrroStateResponse>();

        /// <summary>
        /// IncludeTaxObject is fixed to false here; callers cannot turn it on through this command.
        /// </summary>
        public byte[] GetCommand()
              => GetCommand(
                  new GetPrroStateInstance
                  {
                      FiscalNumberPrro = FiscalNumberPrro,
                      OfflineSessionId = OfflineSessionId,
                      OfflineSeed = OfflineSeed,
                      IncludeTaxObject = false
                  });
    }
}
