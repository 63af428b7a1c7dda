using AltaLia.Prro.Dto.PrroInfo;

namespace AltaLia.Prro.Core.Models.Support
{
    /// <summary>
    /// Модель параметров для инициализации в режиме поддержки ПРРО
    /// </summary>
    public class SupportInitParameters
    {
        /// <summary>
        /// Номер компании
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// Настройки ПРРО
        /// </summary>
        public PrroInfoEntity PrroInformation { get; set; }


    }
}
