/*
 * Keeps receipts, shifts, private keys, business units, register info and register states for the
 * current company inside the shared store. Every public method runs under the store's lock, mostly
 * through Read. Read hands its delegate the data _store.For returns for the company id set by
 * SetCompanyId, and wraps the result in a completed task. Writers go through Read too, so changes
 * never interleave with reads. Values pass through InMemoryStore.Copy in and out. The
 * offline-session lookups take their "last" from BySession's order, which means the highest
 * OrderNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.PrivateKey;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.Shift;

namespace AltaLia.Prro.Example.Storage
{
    /// <summary>
    /// The host's registrar storage, kept in the host's <see cref="InMemoryStore"/>.
    /// </summary>
    public class InMemoryPrroStorage : IPrroStorage
    {
        private readonly InMemoryStore _store;
        /// <summary>
        /// Selects which company's data every call works on; a non-null CompanyId on a receipt
        /// filter overrides it for that query only.
        /// </summary>
        private string _companyId;

        /// <summary>Storage over the host's store.</summary>
        public InMemoryPrroStorage(InMemoryStore store)
        {
            _store = store;
        }

        /// <inheritdoc />
        public void SetCompanyId(string companyId)
        {
            _companyId = companyId;
        }

        /// <inheritdoc />
        public Task<string> GetOpenShiftReceiptByShiftId(Guid shiftId, long prroFiscalNumber) =>
            Read(data => data.Receipts
                .FirstOrDefault(r => r.ShiftId == shiftId && r.PrroFiscalNumber == prroFiscalNumber &&
                                     r.Type == XmlEntityType.ShiftOpened)
                ?.FiscalNumber);

        /// <inheritdoc />
        public Task<ReceiptEntity> GetReceiptByFiscalNumber(long prroFiscalNumber, string fiscalNumber) =>
            Read(data => InMemoryStore.Copy(data.Receipts
                .FirstOrDefault(r => r.PrroFiscalNumber == prroFiscalNumber && r.FiscalNumber == fiscalNumber)));

        /// <inheritdoc />
        public Task<ReceiptEntity> GetStartOfflineReceiptByOfflineSessionId(long offlineSessionId) =>
            Read(data => InMemoryStore.Copy(BySession(data, offlineSessionId)
                .LastOrDefault(r => r.Type == XmlEntityType.StartOfflineSession)));

        /// <inheritdoc />
        public Task<ReceiptEntity> GetEndOfflineReceiptByOfflineSessionId(long offlineSessionId) =>
            Read(data => InMemoryStore.Copy(BySession(data, offlineSessionId)
                .LastOrDefault(r => r.Type == XmlEntityType.StopOfflineSession)));

        /// <inheritdoc />
        public Task<ReceiptEntity> GetLastReceiptByOfflineSessionId(long offlineSessionId) =>
            Read(data => InMemoryStore.Copy(BySession(data, offlineSessionId).LastOrDefault()));

        /// <inheritdoc />
        public Task<bool> SetReceiptsUploaded(List<string> fiscalNumbers) =>
            Read(data =>
            {
                // Matches fiscal numbers across every register of the company, not just one; an
                // empty list marks nothing and still returns true.
                foreach (var receipt in data.Receipts.Where(r => fiscalNumbers.Contains(r.FiscalNumber)))
                {
                    receipt.Uploaded = true;
                }

                return true;
            });

        /// <inheritdoc />
        public Task SetReceiptRevoked(string fiscalNumber) =>
            Read(data =>
            {
                // Every receipt with that fiscal number is marked, whatever register it belongs
                // to.
                foreach (var receipt in data.Receipts.Where(r => r.FiscalNumber == fiscalNumber))
                {
                    receipt.Revoked = true;
                }

                return true;
            });

        /// <inheritdoc />
        public Task<bool> SaveReceipt(SaveReceiptModel model) =>
            Read(data =>
            {
                var receipt = model.Receipt;
                // Like a unique key on (registrar, fiscal number).
                if (data.Receipts.Any(r => r.PrroFiscalNumber == receipt.PrroFiscalNumber &&
                                           r.FiscalNumber == receipt.FiscalNumber))
                {
                    // A duplicate returns false before anything is written, so neither the shift
                    // nor the cancellation below is applied for it.
                    return false;
                }

                data.Receipts.Add(InMemoryStore.Copy(receipt));

                // The shift is upserted by its Id. A new entry takes the receipt's register fiscal
                // number, while an existing entry only has its Shift replaced and keeps the
                // register it was first stored with.
                if (model.Shift != null)
                {
                    var stored = data.Shifts.FirstOrDefault(s => s.Shift.Id == model.Shift.Id);
                    if (stored == null)
                    {
                        data.Shifts.Add(new StoredShift
                        {
                            PrroFiscalNumber = receipt.PrroFiscalNumber,
                            Shift = InMemoryStore.Copy(model.Shift)
                        });
                    }
                    else
                    {
                        stored.Shift = InMemoryStore.Copy(model.Shift);
                    }
                }

                // Marks the receipt being canceled, limited to the same register. A fiscal number
                // that matches nothing leaves the data unchanged, and the save still returns true.
                if (model.CanceledReceiptFiscalNumber != null)
                {
                    foreach (var canceled in data.Receipts.Where(r =>
                                 r.PrroFiscalNumber == receipt.PrroFiscalNumber &&
                                 r.FiscalNumber == model.CanceledReceiptFiscalNumber))
                    {
                        canceled.Canceled = true;
                    }
                }

                return true;
            });

        /// <inheritdoc />
        public Task<ShiftEntity> GetLastShiftForPrro(long prroFiscalNumber, bool? isTestingMode = null) =>
            Read(data => InMemoryStore.Copy(data.Shifts
                .Where(s => s.PrroFiscalNumber == prroFiscalNumber &&
                            (isTestingMode == null || s.Shift.IsTestingMode == isTestingMode.Value))
                .OrderBy(s => s.Shift.OpenedAt)
                .ThenBy(s => s.Shift.ShiftId)
                .LastOrDefault()?.Shift));

        /// <inheritdoc />
        public Task<ShiftEntity> GetShiftByShiftId(long shiftId, long prroFiscalNumber) =>
            Read(data => InMemoryStore.Copy(data.Shifts
                .LastOrDefault(s => s.PrroFiscalNumber == prroFiscalNumber && s.Shift.ShiftId == shiftId)?.Shift));

        /// <inheritdoc />
        public Task<bool> InsertOrUpdatePrivateKey(PrivateKeyEntity privateKey) =>
            Read(data =>
            {
                // A stored key is removed when it matches the new key's Id or its Serial,
                // whichever is non-null, so one insert can replace two entries. For example, with
                // stored keys (Id 1, Serial X) and (Id 2, Serial Y), inserting (Id 1, Serial Y)
                // removes both and leaves only the new key.
                data.PrivateKeys.RemoveAll(k => (privateKey.Id != null && k.Id == privateKey.Id) ||
                                                (privateKey.Serial != null && k.Serial == privateKey.Serial));
                data.PrivateKeys.Add(InMemoryStore.Copy(privateKey));
                return true;
            });

        /// <inheritdoc />
        public Task<PrivateKeyEntity> GetPrivateKey(string idOrSerial) =>
            Read(data => InMemoryStore.Copy(data.PrivateKeys
                .FirstOrDefault(k => k.Id == idOrSerial || k.Serial == idOrSerial)));

        /// <inheritdoc />
        public Task<IEnumerable<PrivateKeyEntity>> GetAllPrivateKeys() =>
            Read(data => (IEnumerable<PrivateKeyEntity>)data.PrivateKeys.Select(InMemoryStore.Copy).ToList());

        /// <inheritdoc />
        public Task<IEnumerable<ReceiptEntity>> GetReceiptsByFilter(FilterReceiptsModel filter)
        {
            // The lock covers filtering, paging and the final ToList, so the returned list is
            // complete before any other call can change the receipts.
            lock (_store.Lock)
            {
                var matches = Filter(filter);
                // Skip and Take apply only when positive, so zero means no paging. For example,
                // with 35 matches, Skip 20 and Take 10 return matches 21 to 30 in Filter's order.
                if (filter.Skip > 0)
                {
                    matches = matches.Skip(filter.Skip);
                }

                if (filter.Take > 0)
                {
                    matches = matches.Take(filter.Take);
                }

                return Task.FromResult<IEnumerable<ReceiptEntity>>(matches.Select(InMemoryStore.Copy).ToList());
            }
        }

        /// <inheritdoc />
        public Task<int> GetReceiptsByFilterTotalCount(FilterReceiptsModel filter)
        {
            lock (_store.Lock)
            {
                // Uses the same Filter without paging, so the total is the size of the whole match
                // set whatever Skip and Take say.
                return Task.FromResult(Filter(filter).Count());
            }
        }

        /// <inheritdoc />
        public Task<bool> DeleteReceipt(string fiscalNumber) =>
            Read(data => data.Receipts.RemoveAll(r => r.FiscalNumber == fiscalNumber) > 0);

        /// <inheritdoc />
        public Task<IEnumerable<ReceiptEntity>> GetReceiptsByShift(Guid shiftId) =>
            Read(data => (IEnumerable<ReceiptEntity>)data.Receipts
                .Where(r => r.ShiftId == shiftId)
                .OrderBy(r => r.OrderNumber)
                .Select(InMemoryStore.Copy)
                .ToList());

        /// <inheritdoc />
        public Task<bool> SaveOrUpdatePrroInfo(PrroInfoEntity prroInfo) =>
            Read(data =>
            {
                // Keyed by the register's fiscal number, so saving again replaces the earlier
                // info.
                data.PrroInfos[prroInfo.FiscalNumber] = InMemoryStore.Copy(prroInfo);
                return true;
            });

        /// <inheritdoc />
        public Task<IEnumerable<ReceiptEntity>> GetReceiptsByOfflineSessionId(long offlineSessionId) =>
            Read(data => (IEnumerable<ReceiptEntity>)BySession(data, offlineSessionId)
                .Where(r => !r.Uploaded)
                .Select(InMemoryStore.Copy)
                .ToList());

        /// <inheritdoc />
        public Task<BusinessUnitEntity> GetBusinessUnitByFiscalNumber(long fiscalNumber, string serialNumber) =>
            Read(data => InMemoryStore.Copy(data.BusinessUnits
                .Where(b => b.Serial == serialNumber)
                .Select(b => b.Unit)
                .FirstOrDefault(u => u.PrroInfos != null && u.PrroInfos.Any(p => p.FiscalNumber == fiscalNumber))));

        /// <inheritdoc />
        public Task<IEnumerable<BusinessUnitEntity>> GetBusinessUnitByPrivateKeySerialNumber(string serial) =>
            Read(data => (IEnumerable<BusinessUnitEntity>)data.BusinessUnits
                .Where(b => b.Serial == serial)
                .Select(b => InMemoryStore.Copy(b.Unit))
                .ToList());

        /// <inheritdoc />
        public Task SaveOrUpdateBusinessUnit(BusinessUnitEntity entity, string privateKeySerialNumber) =>
            Read(data =>
            {
                // Entries are unique per pair of key serial and TaxObjId, so the same unit saved
                // under two serials is kept twice, once for each.
                data.BusinessUnits.RemoveAll(b => b.Serial == privateKeySerialNumber && b.Unit.TaxObjId == entity.TaxObjId);
                data.BusinessUnits.Add((privateKeySerialNumber, InMemoryStore.Copy(entity)));
                return true;
            });

        /// <inheritdoc />
        public Task<int> GetDocumentsCountForOfflineSession(long offlineSessionId) =>
            Read(data => BySession(data, offlineSessionId).Count(r => !r.Uploaded));

        /// <inheritdoc />
        public Task<string> GetLastOfflineDocumentHash(long offlineSessionId) =>
            Read(data => BySession(data, offlineSessionId).LastOrDefault()?.Hash);

        /// <inheritdoc />
        public Task SaveOrUpdatePrroState(PrroStateEntity state) =>
            Read(data =>
            {
                // Keyed by the register's fiscal number; reading a register with no stored state
                // goes through GetValueOrDefault and gets the default value.
                data.PrroStates[state.PrroFiscalNumber] = InMemoryStore.Copy(state);
                return true;
            });

        /// <inheritdoc />
        public Task<PrroStateEntity> GetPrroStateByFiscalNumber(long prroFiscalNumber) =>
            Read(data => InMemoryStore.Copy(data.PrroStates.GetValueOrDefault(prroFiscalNumber)));

        /// <summary>
        /// Runs <paramref name="read"/> on this company's data under the store's lock.
        /// </summary>
        private Task<T> Read<T>(Func<CompanyData, T> read)
        {
            lock (_store.Lock)
            {
                // The delegate runs inside the lock, which is why every query here that returns a
                // sequence ends in ToList: a lazy sequence would be enumerated only after the lock
                // is released.
                return Task.FromResult(read(_store.For(_companyId)));
            }
        }

        /// <summary>
        /// The documents of one offline session in order (OrderNumber, then as stored).
        /// </summary>
        private static IEnumerable<ReceiptEntity> BySession(CompanyData data, long offlineSessionId) =>
            data.Receipts.Where(r => r.OfflineSessionId == offlineSessionId).OrderBy(r => r.OrderNumber);

        /// <summary>
        /// The documents matching the filter, in order (CreatedAt, then OrderNumber), no paging.
        /// Call under the store's lock.
        /// </summary>
        private IEnumerable<ReceiptEntity> Filter(FilterReceiptsModel filter)
        {
            // A CompanyId on the filter takes precedence over the one set by SetCompanyId.
            IEnumerable<ReceiptEntity> receipts = _store.For(filter.CompanyId ?? _companyId).Receipts;

            // A null or empty register list or type list means no restriction, and so does a null
            // or empty FiscalNumberPart.
            if (filter.RegistrarFiscalNumbers != null && filter.RegistrarFiscalNumbers.Count > 0)
            {
                receipts = receipts.Where(r => filter.RegistrarFiscalNumbers.Contains(r.PrroFiscalNumber));
            }

            if (filter.From != null)
            {
                // Both bounds are inclusive: with From 10:00 and To 11:00, a receipt created at
                // exactly 11:00 is kept.
                receipts = receipts.Where(r => r.CreatedAt >= filter.From.Value);
            }

            if (filter.To != null)
            {
                receipts = receipts.Where(r => r.CreatedAt <= filter.To.Value);
            }

            if (!string.IsNullOrEmpty(filter.FiscalNumberPart))
            {
                // Receipts with no fiscal number are skipped, and the part may match anywhere in
                // the number regardless of case, so "ab" finds "XAB1".
                receipts = receipts.Where(r => r.FiscalNumber != null &&
                                               r.FiscalNumber.Contains(filter.FiscalNumberPart, StringComparison.OrdinalIgnoreCase));
            }

            if (filter.DocumentTypes != null && filter.DocumentTypes.Count > 0)
            {
                receipts = receipts.Where(r => filter.DocumentTypes.Contains(r.Type));
            }

            if (filter.OnlyFiscalDocuments)
            {
                // OnlyFiscalDocuments drops the receipts made in testing mode.
                receipts = receipts.Where(r => !r.IsTestingMode);
            }

            // ToList fixes the result while the caller still holds the lock, so the paging and
            // counting that follow run over a stable list.
            return receipts.OrderBy(r => r.CreatedAt).ThenBy(r => r.OrderNumber).ToList();
        }
    }
}
