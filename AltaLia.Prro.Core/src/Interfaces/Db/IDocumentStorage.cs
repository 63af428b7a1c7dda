using System.Threading.Tasks;
using AltaLia.Prro.Dto.Report;

namespace AltaLia.Prro.Core.Interfaces.Db
{
    /// <summary>
    /// Storage of the tax forms sent over the SOAP gate (<see cref="Report"/>) and of the tax
    /// office's replies to them (<see cref="Ticket"/>). The host implements it and registers it
    /// through <c>AddPrroCore&lt;TPrroStorage, TDocumentStorage&gt;</c>.
    /// </summary>
    public interface IDocumentStorage
    {
        /// <summary>
        /// Scopes this storage instance to one company: later calls read and write that
        /// company's data only. Null means no company.
        /// </summary>
        void SetCompanyId(string companyId);

        /// <summary>
        /// The stored ticket with this gate message number (<see cref="Ticket.Number"/>), or null.
        /// </summary>
        Task<Ticket> GetTicketByNumber(string number);

        /// <summary>
        /// The stored report with this file name (<see cref="Report.FileName"/>), or null.
        /// </summary>
        Task<Report> GetReportByFileName(string fileName);

        /// <summary>
        /// Inserts the ticket. Returns false when it was not stored.
        /// </summary>
        Task<bool> SaveTicket(Ticket ticket);

        /// <summary>
        /// Inserts the report, or replaces the one with the same FileName. Returns false when it
        /// was not stored.
        /// </summary>
        Task<bool> SaveOrUpdateReport(Report report);
    }
}
