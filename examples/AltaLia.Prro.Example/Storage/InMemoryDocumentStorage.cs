/*
 * Keeps tickets and reports per company inside the shared store, and each call holds the store's
 * lock for its whole read or write. The company comes from the last SetCompanyId call and selects
 * which data _store.For returns. Tickets and reports pass through InMemoryStore.Copy both when
 * saved and when returned.
 */
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Dto.Report;

namespace AltaLia.Prro.Example.Storage
{
    /// <summary>
    /// The host's storage of tax forms and the tax office's replies, kept in the host's
    /// <see cref="InMemoryStore"/>.
    /// </summary>
    public class InMemoryDocumentStorage : IDocumentStorage
    {
        private readonly InMemoryStore _store;
        private string _companyId;

        /// <summary>Storage over the host's store.</summary>
        public InMemoryDocumentStorage(InMemoryStore store)
        {
            _store = store;
        }

        /// <inheritdoc />
        public void SetCompanyId(string companyId)
        {
            _companyId = companyId;
        }

        /// <inheritdoc />
        public Task<Ticket> GetTicketByNumber(string number)
        {
            lock (_store.Lock)
            {
                // FirstOrDefault gives null when no ticket has that number; if several were saved
                // under one number, the earliest wins, because SaveTicket only appends.
                return Task.FromResult(InMemoryStore.Copy(_store.For(_companyId).Tickets.FirstOrDefault(t => t.Number == number)));
            }
        }

        /// <inheritdoc />
        public Task<Report> GetReportByFileName(string fileName)
        {
            lock (_store.Lock)
            {
                return Task.FromResult(InMemoryStore.Copy(_store.For(_companyId).Reports.FirstOrDefault(r => r.FileName == fileName)));
            }
        }

        /// <inheritdoc />
        public Task<bool> SaveTicket(Ticket ticket)
        {
            lock (_store.Lock)
            {
                _store.For(_companyId).Tickets.Add(InMemoryStore.Copy(ticket));
                return Task.FromResult(true);
            }
        }

        /// <inheritdoc />
        public Task<bool> SaveOrUpdateReport(Report report)
        {
            lock (_store.Lock)
            {
                var reports = _store.For(_companyId).Reports;
                // Removing by file name before adding keeps at most one report per file name, so a
                // second save under the same name replaces the first.
                reports.RemoveAll(r => r.FileName == report.FileName);
                reports.Add(InMemoryStore.Copy(report));
                return Task.FromResult(true);
            }
        }
    }
}
