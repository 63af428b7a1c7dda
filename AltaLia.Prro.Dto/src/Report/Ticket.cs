/*
 * Settable record of a ticket's type, response, number and optional document Id.
 */
using System;
using AltaLia.Prro.Dto.Enums;

namespace AltaLia.Prro.Dto.Report
{
    public class Ticket
    {
        public DocumentTicketType Type { get; set; }
        public string Response { get; set; }
        public Guid? DocumentId { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Generated anew for each instance unless assigned.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
    }
}
