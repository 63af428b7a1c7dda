using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace AltaLia.Prro.Core.Models.Receipt
{
    /// <summary>
    /// One sold item line of a receipt.
    /// </summary>
    public class FiscalProduct
    {
        /// <summary>
        /// Код
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Штрих-код
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// Название товара/услуги
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Цена
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Фактическая сумма операции
        /// </summary>
        public decimal TotalPrice { get; set; }

        /// <summary>
        /// Сумма операции без учета скидок
        /// </summary>
        public decimal TotalPriceWithoutDiscount { get; set; }

        /// <summary>
        /// Отрицательное число - сумма скидки или положительное - сумма наценки
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Коды применяемых ставок НДС или др. налогов и сборов
        /// </summary>
        [StringLength(2)]
        public string TaxLetters { get; set; }

        /// <summary>
        /// УКТЗЕД
        /// </summary>
        public string UKTZED { get; set; }

        /// <summary>
        /// Сумма оплаты частями
        /// </summary>
        public decimal? PartPaySum { get; set; }

        /// <summary>
        /// Акцизные марки
        /// </summary>
        public List<string> ExciseLabels { get; set; }
    }
}
