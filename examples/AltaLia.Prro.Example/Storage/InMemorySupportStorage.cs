using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Models.Support;
using AltaLia.Prro.Dto.Receipt;

namespace AltaLia.Prro.Example.Storage
{
    /// <summary>
    /// The host's support storage: the same documents as <see cref="InMemoryPrroStorage"/>, in
    /// the host's <see cref="InMemoryStore"/>. It has no company scope, so it looks a registrar's
    /// documents up in every company's data.
    /// </summary>
    public class InMemorySupportStorage : ISupportStorage
    {
        private readonly InMemoryStore _store;

        /// <summary>Storage over the host's store.</summary>
        public InMemorySupportStorage(InMemoryStore store)
        {
            _store = store;
        }

        /// <inheritdoc />
        public Task<IEnumerable<ReceiptEntity>> GetNotUploadedReceiptsByPrroFiscalNumber(long prroFiscalNumber)
        {
            lock (_store.Lock)
            {
                var receipts = _store.Companies
                    .SelectMany(c => c.Receipts)
                    .Where(r => r.PrroFiscalNumber == prroFiscalNumber && !r.Uploaded)
                    .OrderBy(r => r.OrderNumber)
                    .Select(InMemoryStore.Copy)
                    .ToList();
                return Task.FromResult<IEnumerable<ReceiptEntity>>(receipts);
            }
        }

        /// <inheritdoc />
        public Task UpdateReceiptByFiscalNumber(ReceiptEntity receipt)
        {
            lock (_store.Lock)
            {
                Replace(receipt.PrroFiscalNumber, receipt.FiscalNumber, receipt);
                return Task.CompletedTask;
            }
        }

        /// <inheritdoc />
        public Task SaveResignEntity(List<ReceiptEntityExtended> entities)
        {
            lock (_store.Lock)
            {
                foreach (var entity in entities)
                {
                    var receipt = entity.Receipt;
                    if (!Replace(receipt.PrroFiscalNumber, entity.OldFiscalNumber, receipt) &&
                        !Replace(receipt.PrroFiscalNumber, receipt.FiscalNumber, receipt))
                    {
                        // A new document goes to the company that holds the registrar's documents.
                        var company = _store.Companies.FirstOrDefault(c =>
                                          c.Receipts.Any(r => r.PrroFiscalNumber == receipt.PrroFiscalNumber))
                                      ?? _store.For(null);
                        company.Receipts.Add(InMemoryStore.Copy(receipt));
                    }
                }

                return Task.CompletedTask;
            }
        }

        /// <inheritdoc />
        public Task DeleteNotUploadedReceiptsByFiscalNumber(long prroFiscalNumber)
        {
            lock (_store.Lock)
            {
                foreach (var company in _store.Companies)
                {
                    company.Receipts.RemoveAll(r => r.PrroFiscalNumber == prroFiscalNumber && !r.Uploaded);
                }

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Puts a copy of <paramref name="receipt"/> in place of the registrar's stored document
        /// with fiscal number <paramref name="fiscalNumber"/>; false when there is none. Call under
        /// the store's lock.
        /// </summary>
        private bool Replace(long prroFiscalNumber, string fiscalNumber, ReceiptEntity receipt)
        {
            if (fiscalNumber == null)
            {
                return false;
            }

            foreach (var company in _store.Companies)
            {
                var index = company.Receipts.FindIndex(r => r.PrroFiscalNumber == prroFiscalNumber &&
                                                            r.FiscalNumber == fiscalNumber);
                if (index >= 0)
                {
                    company.Receipts[index] = InMemoryStore.Copy(receipt);
                    return true;
                }
            }

            return false;
        }
    }
}
