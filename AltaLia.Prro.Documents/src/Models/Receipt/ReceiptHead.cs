using System;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrroInfo;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Header of a receipt document. It identifies the seller, the point of sale and the issuing
    /// register, and carries the revoke, storno, offline and test flags.
    /// </summary>
    public class ReceiptHead : IRegistrarEntryHead
    {
        /// <summary>
        /// A receipt header always reports itself as not a Z report, whatever DocumentType holds.
        /// </summary>
        public bool IsZReport => false;

        public DocumentType DocumentType { get; set; }

        public CheckDocumentSubType DocumentSubType { get; set; }

        public Guid UniqueId { get; set; }

        /// <summary>
        /// ТIН покупця товару\споживача послуг
        /// </summary>
        public string Tin { get; set; }

        /// <summary>
        /// ІПН покупця товару/споживача послуг
        /// </summary>
        public string Ipn { get; set; }

        public string OrganizationName { get; set; }

        public string PointName { get; set; }

        public string PointAddress { get; set; }

        public DateTime Date { get; set; }

        public DateTime Time { get; set; }

        public long OrderNumber { get; set; }

        /// <summary>
        /// ПРРО номер локального реєстратора розрахункових операцій, що видав фіскальний чек
        /// </summary>
        public long LocalrroNumber { get; set; }

        /// <summary>
        /// ПРРО Фіскальний номер реєстратора розрахункових операцій, що видав фіскальний чек
        /// </summary>
        public long FiscalrroNumber { get; set; }

        /// <summary>
        /// ПРРО Номер документа, за яким проводилася операція повернення товару/анулювання послуги
        /// </summary>
        public string RefundNumber { get; set; }

        /// <summary>
        /// ПРРО Номер сторнуючого документу
        /// </summary>
        public string StornoNumber { get; set; }

        /// <summary>
        /// Назва операції із товарами/послугами
        /// </summary>
        public string OperationName { get; set; }

        /// <summary>
        /// Номер транспортного засобу
        /// </summary>
        public string VehicleNumber { get; set; }

        /// <summary>
        /// Якщо true, то чек скасовано.
        /// </summary>
        public bool? RevokeLastOnlineDocument { get; set; }

        /// <summary>
        /// ПІБ касира
        /// </summary>
        public string CashierName { get; set; }

        public string LogoUrl { get; set; }

        /// <summary>
        /// Текстовий коментарій
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Версія формату фіскального чеку
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Фіскальний номер
        /// </summary>
        public string FiscalNumber { get; set; }

        /// <summary>
        /// Чек в режимі offline
        /// </summary>
        public bool Offline { get; set; }

        /// <summary>
        /// Hash-сума попереднього фіскального чеку
        /// </summary>
        public string PreviousDocumentOfflineHash { get; set; }

        /// <summary>
        /// Чек скасовано
        /// </summary>
        public bool? Revoked { get; set; }

        /// <summary>
        /// Чек сторновано
        /// </summary>
        public bool? Storned { get; set; }

        /// <summary>
        /// Чек пробний
        /// </summary>
        public bool? TestMode { get; set; }

        /// <summary>
        /// PassportData
        /// </summary>
        public string PassportData { get; set; }

        /// <summary>
        /// Leaves every field at its default, for callers or deserializers that set the properties
        /// themselves.
        /// </summary>
        public ReceiptHead()
        {
        }

        /// <summary>
        /// Fills seller, register and cashier data. DocumentType, UniqueId, OrderNumber and the
        /// flags are still left for the caller. Both entity arguments are dereferenced, so neither
        /// may be null.
        /// </summary>
        public ReceiptHead(BusinessUnitEntity businessUnit, PrroInfoEntity prroInfo, string cashierName)
        {
            // Both values come from the local clock, not UTC. They are read by two separate calls.
            Date = DateTime.Now;
            Time = DateTime.Now;
            Tin = businessUnit.Tin;
            Ipn = businessUnit.Ipn;
            OrganizationName = businessUnit.OrgName;
            PointName = businessUnit.Name;
            PointAddress = businessUnit.Address;
            // LocalrroNumber and FiscalrroNumber identify the register that issues the receipt.
            // They are taken from prroInfo, not from the business unit.
            LocalrroNumber = prroInfo.LocalNumber;
            FiscalrroNumber = prroInfo.FiscalNumber;
            CashierName = cashierName;
        }

        /// <summary>
        /// Copies every header field into the internal model. IsZReport is not copied, and
        /// PassportData is not among the assigned fields. Only the properties listed here reach the
        /// internal header.
        /// </summary>
        public Prro.Documents.Internal.Models.Receipt.ReceiptHead ToInternalModel()
        {
            return new Prro.Documents.Internal.Models.Receipt.ReceiptHead
            {
                DocumentType = DocumentType,
                DocumentSubType = DocumentSubType,
                UniqueId = UniqueId,
                Tin = Tin,
                Ipn = Ipn,
                OrganizationName = OrganizationName,
                PointName = PointName,
                PointAddress = PointAddress,
                Date = Date,
                Time = Time,
                OrderNumber = OrderNumber,
                LocalrroNumber = LocalrroNumber,
                FiscalrroNumber = FiscalrroNumber,
                RefundNumber = RefundNumber,
                StornoNumber = StornoNumber,
                OperationName = OperationName,
                VehicleNumber = VehicleNumber,
                RevokeLastOnlineDocument = RevokeLastOnlineDocument,
                CashierName = CashierName,
                LogoUrl = LogoUrl,
                Comment = Comment,
                Version = Version,
                FiscalNumber = FiscalNumber,
                Offline = Offline,
                PreviousDocumentOfflineHash = PreviousDocumentOfflineHash,
                Revoked = Revoked,
                Storned = Storned,
                TestMode = TestMode
            };
        }
    }
}
