/*
 * Requests the server state with a GetServerStateInstance, which carries only the command name and
 * UID. It passes signatureRequired false and reads the reply as ServerStateResponse.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.ServerState;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class GetServerStateCommand
           : BaseCommand, ICommand<ServerStateResponse>, IPrroCommand
    {
        public GetServerStateCommand(IDigitalSignaturer signature)
            : base(signature, signatureRequired: false)
        {
        }

        public ServerStateResponse GetAnswer()
            => GetAnswer<ServerStateResponse>();

        public byte[] GetCommand()
            => GetCommand(new GetServerStateInstance());
    }
}
