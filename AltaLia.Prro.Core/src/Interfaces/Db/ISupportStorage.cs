using System.Collections.Generic;
using System.Threading.Tasks;
using AltaLia.Prro.Core.Models.Support;
using AltaLia.Prro.Dto.Receipt;

namespace AltaLia.Prro.Core.Interfaces.Db
{
    /// <summary>
    /// Storage used by SupportService to repair a registrar's offline documents that were never
    /// uploaded. It reads and writes the same documents as <see cref="IPrroStorage"/>. The host
    /// implements it and registers it through <c>AddSupport&lt;TSupportStorage&gt;</c>.
    /// </summary>
    public interface ISupportStorage
    {
        /// <summary>
        /// The registrar's documents that are not uploaded (<see cref="ReceiptEntity.Uploaded"/>
        /// false), in order (OrderNumber).
        /// </summary>
        Task<IEnumerable<ReceiptEntity>> GetNotUploadedReceiptsByPrroFiscalNumber(long prroFiscalNumber);

        /// <summary>
        /// Replaces the stored document that has the same registrar and fiscal number with
        /// <paramref name="receipt"/>.
        /// </summary>
        Task UpdateReceiptByFiscalNumber(ReceiptEntity receipt);

        /// <summary>
        /// Stores re-signed documents: each replaces the stored document of its registrar whose
        /// fiscal number is <see cref="ReceiptEntityExtended.OldFiscalNumber"/> (its number before
        /// renumbering; when that is not stored, the one with its current fiscal number); a
        /// document with neither stored is inserted.
        /// </summary>
        Task SaveResignEntity(List<ReceiptEntityExtended> entities);

        /// <summary>
        /// Deletes the registrar's documents that are not uploaded.
        /// </summary>
        Task DeleteNotUploadedReceiptsByFiscalNumber(long prroFiscalNumber);
    }
}
