/*
 * Requests the totals of the last shift of the register given by FiscalNumberPrro, with
 * signatureRequired false, and reads the reply as LastShiftTotalsResponse.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class GetLastShiftTotalsCommand
          : BaseCommand, ICommand<LastShiftTotalsResponse>, IPrroCommand
    {
        /// <summary>
        /// Copied into GetLastShiftTotalsInstance and sent as NumFiscal; if it is not set before
        /// GetCommand, it stays at its default of 0.
        /// </summary>
        public ulong FiscalNumberPrro { get; set; }
        public GetLastShiftTotalsCommand(IDigitalSignaturer signature)
            : base(signature, signatureRequired: false)
        {
        }

        public LastShiftTotalsResponse GetAnswer()
            => GetAnswer<LastShiftTotalsResponse>();

        public byte[] GetCommand()
        => GetCommand(
            new GetLastShiftTotalsInstance
            {
                FiscalNumberPrro = FiscalNumberPrro
            });

    }
}
