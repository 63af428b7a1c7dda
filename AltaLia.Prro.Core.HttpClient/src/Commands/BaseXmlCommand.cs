/*
 * Configures a command that must have a signer, exchanges single XML documents and verifies every
 * reply before decoding it.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Enums;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class BaseXmlCommand : BaseCommand
    {
        public BaseXmlCommand(IDigitalSignaturer signature) : base(signature, true)
        {
            CommandType = PrroCommandType.XmlSingle;
            IsNeedVerifyResponse = true;
        }
    }
}
