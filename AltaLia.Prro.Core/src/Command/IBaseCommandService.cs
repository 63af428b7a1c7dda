using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;

namespace AltaLia.Prro.Core.Command
{
    /// <summary>
    /// State shared by the command services: signer, business unit, registrar, its state and
    /// modes (implemented by BaseCommandService).
    /// </summary>
    public interface IBaseCommandService
    {
        /// <summary>Testing (non-fiscal) mode, kept in PrroInfo.</summary>
        bool IsTestingMode { get; set; }

        /// <summary>Offline: manual offline or the watcher's offline; setting it sets the watcher's.</summary>
        bool IsOfflineMode { get; set; }

        /// <summary>Manual offline, kept in PrroInfo.</summary>
        bool IsManualOffline { get; set; }

        /// <summary>The logged-in key's signer; reading it before login throws.</summary>
        IDigitalSignaturer Signaturer { get; set; }

        /// <summary>The business unit worked for; reading it before it is set throws.</summary>
        BusinessUnitEntity BusinessUnit { get; set; }

        /// <summary>The registrar worked with; reading it before it is set throws.</summary>
        PrroInfoEntity PrroInfo { get; set; }

        /// <summary>The cashier's name from the signing certificate.</summary>
        string CashierName { get; }

        /// <summary>The registrar's current state (numbers, shift, offline session).</summary>
        PrroStateEntity PrroState { get; set; }

        /// <summary>How the registrar works now.</summary>
        WorkMode GetWorkMode();
    }
}
