using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.Ticket;
using AltaLia.Prro.Documents.Models.ZReport;
using InternalTicketResponse = AltaLia.Prro.Documents.Internal.Models.Ticket.TicketResponse;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    /// <summary>
    /// Sends one signed ZREP document to /fs/doc; the answer is the server's signed TICKET.
    /// </summary>
    public class ZReportCommand : BaseXmlCommand, ICommand<TicketResponse>, IPrroCommand
    {
        /// <summary>
        /// The Z report to send.
        /// </summary>
        public ZReportContent Report { get; set; }

        /// <summary>
        /// Creates the command; a signaturer is required.
        /// </summary>
        public ZReportCommand(IDigitalSignaturer signature) : base(signature)
        {
        }

        /// <summary>
        /// Verifies the TICKET and returns its view model (null for an empty answer).
        /// </summary>
        public TicketResponse GetAnswer()
            => GetAnswer<InternalTicketResponse>()?.ToViewModel();

        /// <summary>
        /// Signed windows-1251 XML of <see cref="Report"/>.
        /// </summary>
        public byte[] GetCommand()
            => GetCommand(Report);
    }
}
