using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    /// <summary>
    /// Lists business units tied to the signing certificate. A signaturer is required here, unlike the
    /// cashier command.
    /// </summary>
    public class GetAvailableBusinessUnitsByCertificateCommand
         : BaseCommand, ICommand<AvailableBusinessUnitsResponse>, IPrroCommand
    {
        public GetAvailableBusinessUnitsByCertificateCommand(IDigitalSignaturer signature)
            : base(signature, signatureRequired: true)
        {
        }

        public AvailableBusinessUnitsResponse GetAnswer()
            => GetAnswer<AvailableBusinessUnitsResponse>();

        public byte[] GetCommand()
            => GetCommand(new GetAvailableBusinessUnitsInstance());
    }
}
