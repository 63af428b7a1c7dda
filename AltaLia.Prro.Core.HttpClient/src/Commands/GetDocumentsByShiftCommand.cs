/*
 * Requests the documents of one shift of a register and reads the reply as DocumentsResponse, with
 * signatureRequired false. GetCommand copies FiscalNumberPrro, ShiftId and OpenShiftFiscalNumber
 * into a GetDocumentsByShiftInstance, which serializes them as NumFiscal, ShiftId and
 * OpenShiftFiscalNum.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class GetDocumentsByShiftCommand
        : BaseCommand, ICommand<DocumentsResponse>, IPrroCommand
    {
        public long FiscalNumberPrro { get; set; }
        public long ShiftId { get; set; }
        /// <summary>
        /// Passed through unchanged; under Newtonsoft's default settings a null is written as JSON
        /// null.
        /// </summary>
        public string OpenShiftFiscalNumber { get; set; }

        public GetDocumentsByShiftCommand(IDigitalSignaturer signature)
           : base(signature, signatureRequired: false)
        {
        }

        public DocumentsResponse GetAnswer()
             => GetAnswer<DocumentsResponse>();

        public byte[] GetCommand()
             => GetCommand(
                 new GetDocumentsByShiftInstance
                 {
                     FiscalNumberPrro = FiscalNumberPrro,
                     ShiftId = ShiftId,
                     OpenShiftFiscalNumber = OpenShiftFiscalNumber
                 });
    }
}
