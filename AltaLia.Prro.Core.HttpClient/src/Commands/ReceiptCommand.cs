using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.Ticket;
using InternalTicketResponse = AltaLia.Prro.Documents.Internal.Models.Ticket.TicketResponse;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    /// <summary>
    /// Sends one signed CHECK document to /fs/doc; the answer is the server's signed TICKET.
    /// </summary>
    public class ReceiptCommand : BaseXmlCommand, ICommand<TicketResponse>, IPrroCommand
    {
        /// <summary>
        /// The document to send.
        /// </summary>
        public ReceiptBase Receipt { get; set; }

        /// <summary>
        /// Creates the command; a signaturer is required.
        /// </summary>
        public ReceiptCommand(IDigitalSignaturer signature) : base(signature)
        {
        }

        /// <summary>
        /// Verifies the TICKET and returns its view model (null for an empty answer).
        /// </summary>
        public TicketResponse GetAnswer()
            => GetAnswer<InternalTicketResponse>()?.ToViewModel();

        /// <summary>
        /// Signed windows-1251 XML of <see cref="Receipt"/>.
        /// </summary>
        public byte[] GetCommand()
            => GetCommand(Receipt);
    }
}
