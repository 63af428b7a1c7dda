/*
 * Result of unpacking a tax service reply: the message text, ticket type and file name.
 */
using AltaLia.Prro.Dto.Enums;

namespace AltaLia.Prro.Core.Models.Internal
{
    public class ResponseTicket
    {
        public DocumentTicketType Type { get; set; }

        public string Message { get; set; }

        public string FileName { get; set; }
    }
}
