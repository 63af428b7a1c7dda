/*
 * Persists signed fiscal documents (tickets) as receipt entities through an IPrroStorage and keeps
 * the related shift record in step. SaveReceipt is the main path: it looks up an already stored
 * copy by device and document fiscal numbers and, if one exists, only syncs its uploaded and
 * revoked flags. Otherwise it classifies the document, opens or closes a shift or notes the
 * cancelled receipt's number, then builds the entity and hands it to storage together with the
 * shift in one SaveReceiptModel. CreateShift and CloseShift pass their result to that save step by
 * changing parameters.Shift rather than returning it. GetCashCurrentValue recomputes drawer cash
 * for an open shift from its stored receipts, and the remaining members forward straight to
 * storage.
 */
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.Models.Internal;
using AltaLia.Prro.Core.Utils;
using AltaLia.Prro.Dto;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.Exceptions;
using AltaLia.Prro.Dto.PrivateKey;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Dto.Shift;
using AltaLia.Prro.Documents.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Documents.Internal.Models.Receipt;
using AltaLia.Prro.Documents.Models.Ticket;

namespace AltaLia.Prro.Core.Services
{
    /// <summary>
    /// Holds no state beyond the two injected dependencies; the company id passed to SetCompanyId
    /// is forwarded to the storage.
    /// </summary>
    internal class StorageService
    {
        private readonly IPrroStorage _prroStorage;
        private readonly ILoggerService _loggerService;

        public StorageService(IPrroStorage prroStorage, ILoggerService loggerService)
        {
            _prroStorage = prroStorage;
            _loggerService = loggerService;
        }

        public async Task<string> GetOpenShiftReceiptByShiftId(Guid shiftId, long prroFiscalNumber) =>
            await _prroStorage.GetOpenShiftReceiptByShiftId(shiftId, prroFiscalNumber);

        public void SetCompanyId(string id) => _prroStorage.SetCompanyId(id);

        public async Task<ReceiptEntity> GetReceiptByFiscalNumber(long prroFiscalNumber, string fiscalNumber) =>
            await _prroStorage.GetReceiptByFiscalNumber(prroFiscalNumber, fiscalNumber);

        public async Task<ReceiptEntity> GetStartOfflineReceipt(long offlineSessionId) =>
             await _prroStorage.GetStartOfflineReceiptByOfflineSessionId(offlineSessionId);

        public async Task<ReceiptEntity> GetEndOfflineReceipt(long offlineSessionId) =>
            await _prroStorage.GetEndOfflineReceiptByOfflineSessionId(offlineSessionId);

        public async Task<ReceiptEntity> GetLastReceiptByOfflineSessionId(long offlineSessionId) =>
            await _prroStorage.GetLastReceiptByOfflineSessionId(offlineSessionId);

        /// <summary>
        /// A repeat save of a stored document never inserts a second row, though it can still set
        /// that row's uploaded or revoked flag. When storage reports that the insert failed, a
        /// DatabaseException is thrown.
        /// </summary>
        public async Task SaveReceipt(SaveReceiptParameters parameters)
        {
            // The device fiscal number comes from the receipt head when there is a receipt
            // initiator, otherwise from the Z report head; the document's own fiscal number falls
            // back the same way.
            var prroFiscalNumber = parameters
                .Ticket
                .ReceiptInitiator?.Head.FiscalrroNumber
                                   ?? parameters.Ticket.ZReportInitiator.Head.FiscalrroNumber;
            var fiscalNumber = parameters.Ticket.ReceiptInitiator?.Head.FiscalNumber
                               ?? parameters.Ticket.ZReportInitiator?.Head.FiscalNumber;

            var existedReceipt = await _prroStorage.GetReceiptByFiscalNumber(
                prroFiscalNumber: prroFiscalNumber,
                fiscalNumber: fiscalNumber);
            if (existedReceipt != null)
            {
                if (existedReceipt.Uploaded == false)
                    await _prroStorage.SetReceiptsUploaded(new List<string> { existedReceipt.FiscalNumber });

                // Revocation only moves one way here: the stored flag is set when the incoming
                // ticket is revoked and the stored one is null or false, and an unrevoked ticket
                // never clears it.
                if (parameters.Ticket.Revoked != null && parameters.Ticket.Revoked.Value)
                    if (existedReceipt.Revoked == null || existedReceipt.Revoked.Value == false)
                        await _prroStorage.SetReceiptRevoked(existedReceipt.FiscalNumber);

                return;
            }

            // These two carry the switch's outcome into the save: the shift goes to storage only
            // when this call opened or closed it, and the cancelled receipt's number only for a
            // cancel document.
            var isShiftChanged = false;
            string canceledReceiptFiscalNumber = null;
            // The type is derived from the receipt initiator; a ticket without one is a Z report.
            var documentType = parameters.Ticket.ReceiptInitiator == null
                ? XmlEntityType.ZReport
                : SaveReceiptUtils.GetReceiptType(parameters.Ticket.ReceiptInitiator);
            switch (documentType)
            {
                case XmlEntityType.ShiftOpened:
                    {
                        if (parameters.Ticket.ReceiptInitiator != null)
                        {
                            // CreateShift replaces parameters.Shift with the reused or newly built
                            // shift, and that object is what the save below sends.
                            await CreateShift(parameters);
                            isShiftChanged = true;
                        }
                        break;
                    }
                case XmlEntityType.ShiftClosed:
                    {
                        if (parameters.Ticket.ReceiptInitiator != null)
                        {
                            await CloseShift(parameters);
                            isShiftChanged = true;
                        }
                        break;
                    }
                case XmlEntityType.CancelPayment:
                    {
                        // The head is cast to the receipt head type to read StornoNumber, the
                        // fiscal number of the receipt being cancelled; a head of another type
                        // throws InvalidCastException.
                        if (parameters.Ticket.ReceiptInitiator != null)
                            canceledReceiptFiscalNumber =
                                ((Documents.Models.Receipt.ReceiptHead)parameters.Ticket.ReceiptInitiator.Head).StornoNumber;
                        break;
                    }
            }

            var receipt = GenerateReceiptEntity(parameters, documentType);
            var shift = isShiftChanged ? parameters.Shift : null;
            var result = await _prroStorage.SaveReceipt(
                new SaveReceiptModel(
                    receipt: receipt,
                    shift: shift,
                    canceledReceiptFiscalNumber: canceledReceiptFiscalNumber));
            // A false result from storage is raised as a DatabaseException rather than returned to
            // the caller.
            if (result == false)
                throw new DatabaseException("Receipt not inserted");
        }

        /// <summary>
        /// Chooses the shift number for an opening document, then sets parameters.Shift to the
        /// stored shift with that number or to a new, not yet stored entity.
        /// </summary>
        private async Task CreateShift(SaveReceiptParameters parameters)
        {
            var isTestMode = parameters.Ticket.ReceiptInitiator.Head.TestMode;
            var lastShift =
                await _prroStorage.GetLastShiftForPrro(parameters.PrroInfo.FiscalNumber, isTestMode);

            // The last stored shift for this device and test mode gives the base number, or 0 if
            // there is none. An online opening whose current shift number differs from that base
            // keeps its own number; otherwise the next number is used. Example: base 41 and
            // current shift 45 online gives 45, offline gives 42, and no current shift gives 42.
            var shiftId = (int)(lastShift?.ShiftId ?? 0);
            if (parameters.Shift != null
                && parameters.Ticket.ReceiptInitiator.Head.Offline == false
                && parameters.Shift?.ShiftId != shiftId)
                shiftId = (int) parameters.Shift?.ShiftId;
            else
                shiftId += 1;
            // A nonzero RestoredShiftId on the ticket overrides the number computed above.
            var restoredShiftId = parameters.Ticket.RestoredShiftId is null or 0
                ? (long)shiftId
                : (long)parameters.Ticket.RestoredShiftId;
            // An existing shift with that number for the device is reused. Otherwise a new one
            // opens at the ticket's time with zero initial and finish balances, linked to the
            // current PrroState, and in test mode only when the head says so.
            parameters.Shift = await _prroStorage.GetShiftByShiftId(restoredShiftId, parameters.PrroInfo.FiscalNumber) ??
                               new ShiftEntity
                               {
                                   Id = Guid.NewGuid(),
                                   OpenedAt = parameters.Ticket.OrderDateTime,
                                   ClosedAt = null,
                                   PrroStateId = parameters.PrroState.Id,
                                   ShiftId = restoredShiftId,
                                   InitialBalance = decimal.Zero,
                                   FinishBalance = decimal.Zero,
                                   IsTestingMode = isTestMode ?? false
                               };
        }

        private async Task CloseShift(SaveReceiptParameters parameters)
        {
            // Closing assumes parameters.Shift is already set to the open shift; a null shift
            // throws here. The finish balance is the drawer's cash, counted while still open.
            var finishBalance = await GetCashCurrentValue(parameters.Shift);
            // Setting ClosedAt only after the balance is read matters, because GetCashCurrentValue
            // returns the stored FinishBalance for a closed shift instead of summing receipts.
            parameters.Shift.ClosedAt = parameters.Ticket.OrderDateTime;
            parameters.Shift.FinishBalance = finishBalance;
        }

        private ReceiptEntity GenerateReceiptEntity(
            SaveReceiptParameters parameters,
            XmlEntityType documentType)
        {
            // The receipt or Z report is turned into its internal model and serialized into Xml,
            // kept next to the signed original in SignedXml.
            var receiptModel =
                (parameters.Ticket.ReceiptInitiator?.ToInternalModel()
                 ?? (object)parameters.Ticket.ZReportInitiator.ToInternalModel());

            // Uploaded is true for tickets restored from the server and for online documents, and
            // false only for offline ones. TotalSum is 0 for Z reports and ShiftId is Guid.Empty
            // when no shift is set. Test mode falls back from the receipt head to the Z report
            // head, then the shift, then false. CreatedAt defaults to local DateTime.Now.
            return new ReceiptEntity
            {
                PrroFiscalNumber = parameters.PrroInfo.FiscalNumber,
                OfflineSessionId = parameters.PrroState.OfflineSessionId,
                Hash = parameters.Ticket.DocumentHash,
                SignedXml = parameters.Ticket.SignedInitiator,
                Xml = Documents.Utils.XmlConvertor.Serialize(receiptModel),
                Type = documentType,
                Uploaded = parameters.Ticket.IsRestoredFromServer ||
                           !(parameters.Ticket.ReceiptInitiator?.Head.Offline
                             ?? parameters.Ticket.ZReportInitiator.Head.Offline),
                FiscalNumber = parameters.Ticket.OrderTaxNumber,
                ShiftId = parameters.Shift?.Id ?? Guid.Empty,
                PrivateKeySerialNumber = parameters.Signaturer.PrivateKeyInfo.Owner.Serial ?? string.Empty,
                TotalSum =
                    parameters.Ticket.ReceiptInitiator?.Total?.TotalSum
                    ?? 0,
                OrderNumber = (long)parameters.Ticket.OrderNumber,
                IsTestingMode = parameters.Ticket.ReceiptInitiator?.Head.TestMode
                                ?? parameters.Ticket.ZReportInitiator?.Head.TestMode
                                ?? parameters.Shift?.IsTestingMode ?? false,
                CreatedAt = parameters.CustomCreatedAt ?? DateTime.Now,
                Revoked = parameters.Ticket.Revoked
            };
        }

        public async Task<bool> SaveOrUpdateUserPrivateKey(PrivateKeyEntity privateKey) =>
            await _prroStorage.InsertOrUpdatePrivateKey(privateKey);

        public async Task<PrivateKeyEntity> GetUserPrivateKey(string id) =>
            await _prroStorage.GetPrivateKey(id);

        public async Task<IEnumerable<PrivateKeyEntity>> GetAllUserPrivateKeys() =>
            await _prroStorage.GetAllPrivateKeys();


        public async Task<ShiftEntity> GetCurrentShift(long prroFiscalNumber) =>
            await _prroStorage.GetLastShiftForPrro(prroFiscalNumber);

        public async Task<(int totalCount, List<ReceiptEntity> receipts)> GetReceiptsByFilter(FilterReceiptsModel filter)
        {
            var receipts = (await _prroStorage.GetReceiptsByFilter(filter))?.ToList();
            var totalCount = 0;
            // An empty page returns (0, empty list) without running the count query. A null result
            // from storage still runs the count query and comes back with a null list.
            if (receipts != null && receipts.Count == 0)
                return (totalCount, receipts);
            
            totalCount = await _prroStorage.GetReceiptsByFilterTotalCount(filter);
                
            return (totalCount, receipts);
        }
        
        public async Task<bool> DeleteReceipt(string fiscalNumber) =>
            await _prroStorage.DeleteReceipt(fiscalNumber);

        /// <summary>
        /// Cash in the drawer for a shift: zero with no shift, the stored finish balance once the
        /// shift is closed, otherwise the initial balance adjusted by each non-cancelled receipt.
        /// Receipt types not listed below, such as shift opening or closing, leave the value
        /// unchanged.
        /// </summary>
        public async Task<decimal> GetCashCurrentValue(ShiftEntity shift)
        {
            if (shift == null)
                return default;

            if (shift.ClosedAt.HasValue)
                return shift.FinishBalance;

            decimal value;
            var receipts = await _prroStorage.GetReceiptsByShift(shift.Id);
            value = shift.InitialBalance;
            foreach (var receipt in receipts)
            {
                switch (receipt.Type)
                {
                    case XmlEntityType.Payment:
                    {
                        // A receipt later cancelled is skipped. The cancel document itself matches
                        // no case, so the sale and its cancellation together add nothing.
                        if (receipt.Canceled == false)
                        {
                            var receiptModel = Documents.Utils.XmlConvertor
                                .Deserialize<ReceiptBase>(receipt.Xml)
                                .ToViewModel();
                            // Only payment lines with the cash code count, so a sale paid 100 in
                            // cash and 50 by card adds 100. Example: initial 200, cash sale 100,
                            // cash return 30 and a service output of 50 give 220.
                            value += receiptModel.Pay?.Where(w => w.Code == (uint)PaymentType.Cash)?.Sum(s => s.Sum) ?? default;
                        }
                        break;
                    }
                    case XmlEntityType.ReturnPayment:
                    {
                        if (receipt.Canceled == false)
                        {
                            var receiptModel = Documents.Utils.XmlConvertor
                                .Deserialize<ReceiptBase>(receipt.Xml)
                                .ToViewModel();
                            value -= receiptModel.Pay?.Where(w => w.Code == (uint)PaymentType.Cash)?.Sum(s => s.Sum) ?? default;
                        }
                        break;
                    }
                    case XmlEntityType.ServiceInput:
                    {
                        if (receipt.Canceled == false)
                        {
                            var receiptModel = Documents.Utils.XmlConvertor
                                .Deserialize<ReceiptBase>(receipt.Xml)
                                .ToViewModel();
                            // Service input and output move cash by the whole receipt total rather
                            // than by payment lines.
                            value += receiptModel.Total?.TotalSum ?? decimal.Zero;
                        }
                        break;
                    }
                    case XmlEntityType.ServiceOutput:
                    {
                        if (receipt.Canceled == false)
                        {
                            var receiptModel = Documents.Utils.XmlConvertor
                                .Deserialize<ReceiptBase>(receipt.Xml)
                                .ToViewModel();
                            value -= receiptModel.Total?.TotalSum ?? decimal.Zero;
                        }
                        break;
                    }
                }
            }

            return value;
        }

        public async Task<bool> SaveOrUpdatePrroInfo(PrroInfoEntity prroInfo) =>
            await _prroStorage.SaveOrUpdatePrroInfo(prroInfo);

        public async Task<IEnumerable<ReceiptEntity>> GetReceiptsByOfflineSessionId(long offlineSessionId) =>
            await _prroStorage.GetReceiptsByOfflineSessionId(offlineSessionId);

        /// <summary>
        /// storageShiftId is the shift's Guid key (ShiftEntity.Id), not its numeric ShiftId.
        /// </summary>
        public async Task<IEnumerable<ReceiptEntity>> GetReceiptsByShift(Guid storageShiftId) =>
            await _prroStorage.GetReceiptsByShift(storageShiftId);
    }
}
