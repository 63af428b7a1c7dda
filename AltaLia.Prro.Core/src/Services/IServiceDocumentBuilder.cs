using System.Collections.Generic;
using System.Threading.Tasks;
using AltaLia.Prro.Documents.Models.KATOTTG;
using AltaLia.Prro.Documents.Models.XmlForms;
using AltaLia.Prro.Dto.Report;

namespace AltaLia.Prro.Core.Services
{
    /// <summary>
    /// Registration forms (PRRO, cashiers) sent to the tax office over its SOAP gate, the tax
    /// office's replies to them, and the KATOTTG directory (implemented by ServiceDocumentBuilder).
    /// Keep one instance from Login to the calls that need the key.
    /// </summary>
    public interface IServiceDocumentBuilder : IBaseDocumentBuilder
    {
        /// <summary>
        /// Scopes the document storage to one company.
        /// </summary>
        void Initialize(string companyId);

        /// <summary>
        /// A cashier registration form filled from the loaded key's owner.
        /// </summary>
        CreateCashierForm GetDefaultRegisterCashierBody();

        /// <summary>
        /// A PRRO registration form filled from the loaded key's owner.
        /// </summary>
        CreatePrroForm GetDefaultRegisterPrroBody();

        /// <summary>
        /// The top level (regions) of the KATOTTG directory.
        /// </summary>
        Task<List<KATOTTGItem>> GetTopLevelKATOTTG();

        /// <summary>
        /// The KATOTTG entries under the given code.
        /// </summary>
        Task<List<KATOTTGItem>> GetKATOTTGByParentCode(string katottg);

        /// <summary>
        /// Sends a PRRO registration form to the tax office and stores it as a report.
        /// </summary>
        Task<bool> RegisterPrro(CreatePrroForm createPrroForm);

        /// <summary>
        /// Sends a cashier registration form to the tax office and stores it as a report.
        /// </summary>
        Task<bool> RegisterCashier(CreateCashierForm createCashierForm);

        /// <summary>
        /// Fetches the tax office's new replies and stores them as tickets of their reports.
        /// </summary>
        Task<List<Ticket>> GetTicketsFromTax();
    }
}
