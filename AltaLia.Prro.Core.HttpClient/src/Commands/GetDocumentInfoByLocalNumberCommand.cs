/*
 * Builds a request for one document's info, looked up by register fiscal number and local number,
 * and reads the reply as ReceiptInfo. It passes signatureRequired false to BaseCommand. GetCommand
 * copies both properties into a GetDocumentByOrderNumberInstance, so set them before calling it.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.ServerResponse.Receipt;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class GetDocumentInfoByLocalNumberCommand
        : BaseCommand, ICommand<ReceiptInfo>, IPrroCommand
    {
        public ulong FiscalNumberPrro { get; set; }
        public ulong LocalNumber { get; set; }

        public GetDocumentInfoByLocalNumberCommand(IDigitalSignaturer signature)
           : base(signature, signatureRequired: false)
        {
        }

        public ReceiptInfo GetAnswer()
            => GetAnswer<ReceiptInfo>();

        /// <summary>
        /// The property values are read when GetCommand runs, so a later change needs another
        /// GetCommand call.
        /// </summary>
        public byte[] GetCommand()
            => GetCommand(
                new GetDocumentByOrderNumberInstance
                {
                    FiscalNumberPrro = FiscalNumberPrro,
                    LocalNumber = LocalNumber
                });
    }
}
