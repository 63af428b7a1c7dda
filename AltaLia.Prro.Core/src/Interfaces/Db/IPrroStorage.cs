using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrivateKey;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.Shift;

namespace AltaLia.Prro.Core.Interfaces.Db
{
    /// <summary>
    /// The registrar's storage: documents, shifts, registrar state, business units and keys.
    /// The host implements it (its database) and registers it through
    /// <c>AddPrroCore&lt;TPrroStorage, TDocumentStorage&gt;</c>; the library never implements it.
    /// Documents are <see cref="ReceiptEntity"/> rows keyed by registrar fiscal number and
    /// document fiscal number. Calls may come from another thread (the offline watcher).
    /// </summary>
    public interface IPrroStorage
    {
        /// <summary>
        /// Scopes this storage instance to one company: later calls read and write that
        /// company's data only. Null means no company.
        /// </summary>
        void SetCompanyId(string companyId);

        /// <summary>
        /// Fiscal number of the document that opened the shift (type ShiftOpened) whose storage id
        /// (<see cref="ShiftEntity.Id"/>) is <paramref name="shiftId"/>, on registrar
        /// <paramref name="prroFiscalNumber"/>; null when there is none.
        /// </summary>
        Task<string> GetOpenShiftReceiptByShiftId(Guid shiftId, long prroFiscalNumber);

        /// <summary>
        /// The stored document with this fiscal number on this registrar, or null.
        /// </summary>
        Task<ReceiptEntity> GetReceiptByFiscalNumber(long prroFiscalNumber, string fiscalNumber);

        /// <summary>
        /// The stored start document (type StartOfflineSession) of this offline session, or null.
        /// </summary>
        Task<ReceiptEntity> GetStartOfflineReceiptByOfflineSessionId(long offlineSessionId);

        /// <summary>
        /// The stored stop document (type StopOfflineSession) of this offline session, or null.
        /// </summary>
        Task<ReceiptEntity> GetEndOfflineReceiptByOfflineSessionId(long offlineSessionId);

        /// <summary>
        /// The last stored document (highest OrderNumber) whose OfflineSessionId is
        /// <paramref name="offlineSessionId"/>, online or offline, uploaded or not; null when there
        /// is none (the library passes -1 for "no session").
        /// </summary>
        Task<ReceiptEntity> GetLastReceiptByOfflineSessionId(long offlineSessionId);

        /// <summary>
        /// Marks the documents with these fiscal numbers as uploaded (<see cref="ReceiptEntity.Uploaded"/>).
        /// Returns false when the update failed.
        /// </summary>
        Task<bool> SetReceiptsUploaded(List<string> fiscalNumbers);

        /// <summary>
        /// Marks the document with this fiscal number as revoked (<see cref="ReceiptEntity.Revoked"/> = true).
        /// </summary>
        Task SetReceiptRevoked(string fiscalNumber);

        /// <summary>
        /// Inserts <see cref="SaveReceiptModel.Receipt"/>. When <see cref="SaveReceiptModel.Shift"/>
        /// is set, stores it too, replacing the stored shift with the same <see cref="ShiftEntity.Id"/>
        /// (a shift was opened or closed by this document). When
        /// <see cref="SaveReceiptModel.CanceledReceiptFiscalNumber"/> is set, marks the document with
        /// that fiscal number on the same registrar <see cref="ReceiptEntity.Canceled"/>. All in one
        /// step; returns false when nothing was stored.
        /// </summary>
        Task<bool> SaveReceipt(SaveReceiptModel model);

        /// <summary>
        /// The registrar's last shift (latest opened), only among shifts of that testing mode when
        /// <paramref name="isTestingMode"/> is given; null when there is none.
        /// </summary>
        Task<ShiftEntity> GetLastShiftForPrro(long prroFiscalNumber, bool? isTestingMode = null);

        /// <summary>
        /// The registrar's shift with this shift number (<see cref="ShiftEntity.ShiftId"/>), or null.
        /// </summary>
        Task<ShiftEntity> GetShiftByShiftId(long shiftId, long prroFiscalNumber);

        /// <summary>
        /// Inserts the key's record, or replaces the one with the same <see cref="PrivateKeyEntity.Id"/>
        /// or serial. Returns false when it failed.
        /// </summary>
        Task<bool> InsertOrUpdatePrivateKey(PrivateKeyEntity privateKey);

        /// <summary>
        /// The key record whose Id or Serial is <paramref name="idOrSerial"/>, or null.
        /// </summary>
        Task<PrivateKeyEntity> GetPrivateKey(string idOrSerial);

        /// <summary>
        /// All stored key records.
        /// </summary>
        Task<IEnumerable<PrivateKeyEntity>> GetAllPrivateKeys();

        /// <summary>
        /// One page of the documents that match the filter, ordered by CreatedAt, then OrderNumber:
        /// registrar fiscal number among RegistrarFiscalNumbers (when given), CreatedAt within
        /// From..To (each when given), fiscal number containing FiscalNumberPart (when given), type
        /// among DocumentTypes (when given), no testing-mode documents when OnlyFiscalDocuments;
        /// the company is the filter's CompanyId when given, else the one set by SetCompanyId.
        /// The page skips Skip documents and holds at most Take (Take 0 or less: no limit).
        /// </summary>
        Task<IEnumerable<ReceiptEntity>> GetReceiptsByFilter(FilterReceiptsModel filter);

        /// <summary>
        /// How many documents match the filter of <see cref="GetReceiptsByFilter"/>, paging ignored.
        /// </summary>
        Task<int> GetReceiptsByFilterTotalCount(FilterReceiptsModel filter);

        /// <summary>
        /// Deletes the document with this fiscal number. Returns false when there was none.
        /// </summary>
        Task<bool> DeleteReceipt(string fiscalNumber);

        /// <summary>
        /// The documents of the shift with this storage id (<see cref="ShiftEntity.Id"/>), in order
        /// (OrderNumber).
        /// </summary>
        Task<IEnumerable<ReceiptEntity>> GetReceiptsByShift(Guid shiftId);

        /// <summary>
        /// Inserts the registrar's info, or replaces the one with the same FiscalNumber. Returns
        /// false when it failed.
        /// </summary>
        Task<bool> SaveOrUpdatePrroInfo(PrroInfoEntity prroInfo);

        /// <summary>
        /// The not-uploaded documents of this offline session in order (OrderNumber), the session's
        /// start document first: the queue to send to the server.
        /// </summary>
        Task<IEnumerable<ReceiptEntity>> GetReceiptsByOfflineSessionId(long offlineSessionId);

        /// <summary>
        /// The stored business unit whose PrroInfos hold registrar <paramref name="fiscalNumber"/>,
        /// among those saved for key <paramref name="serialNumber"/>; null when there is none.
        /// </summary>
        Task<BusinessUnitEntity> GetBusinessUnitByFiscalNumber(long fiscalNumber, string serialNumber);

        /// <summary>
        /// The business units saved for this key serial number (empty when none).
        /// </summary>
        Task<IEnumerable<BusinessUnitEntity>> GetBusinessUnitByPrivateKeySerialNumber(string serial);

        /// <summary>
        /// Saves the business unit for this key serial number, replacing the one with the same
        /// TaxObjId saved for that key.
        /// </summary>
        Task SaveOrUpdateBusinessUnit(BusinessUnitEntity entity, string privateKeySerialNumber);

        /// <summary>
        /// How many documents of this offline session are not uploaded yet.
        /// </summary>
        Task<int> GetDocumentsCountForOfflineSession(long offlineSessionId);

        /// <summary>
        /// <see cref="ReceiptEntity.Hash"/> of the last stored document (highest OrderNumber) of this
        /// offline session; null when there is none. It chains the next offline document.
        /// </summary>
        Task<string> GetLastOfflineDocumentHash(long offlineSessionId);

        /// <summary>
        /// Inserts the registrar's state, or replaces the one with the same PrroFiscalNumber.
        /// </summary>
        Task SaveOrUpdatePrroState(PrroStateEntity state);

        /// <summary>
        /// The stored state of this registrar, or null.
        /// </summary>
        Task<PrroStateEntity> GetPrroStateByFiscalNumber(long prroFiscalNumber);
    }
}
