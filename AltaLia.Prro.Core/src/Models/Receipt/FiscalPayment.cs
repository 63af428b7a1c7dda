using AltaLia.Prro.Core.Enums;
using System;

namespace AltaLia.Prro.Core.Models.Receipt
{
    /// <summary>
    /// One payment line of a receipt.
    /// </summary>
    public class FiscalPayment
    {
        /// <summary>
        /// Тип платежа
        /// </summary>
        public PaymentType Type { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Внесено
        /// </summary>
        public decimal Paid { get; set; }

        /// <summary>
        /// Всего оплачено
        /// </summary>
        public decimal TotalPay => Paid - (PayOut ?? 0);

        /// <summary>
        /// Сумма выдачи
        /// </summary>
        public decimal? PayOut { get; set; }

        /// <summary>
        /// Наименование банка
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// Идентификатор терминала
        /// </summary>
        public string TerminalName { get; set; }

        /// <summary>
        /// Номер банковской карты, например XXXXXXXXXXXX9999
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Наименование платежной системы
        /// </summary>
        public string PaymentSystemName { get; set; }

        /// <summary>
        /// Код авторизации
        /// </summary>
        public string AuthorizationCode { get; set; }

        /// <summary>
        /// Код транзакции
        /// </summary>
        public string TransactionCode { get; set; }

        /// <summary>
        /// Дата платежной транзакции
        /// </summary>
        public DateTime? PosTransactionDate { get; set; }

        /// <summary>
        /// Номер платежной транзакции
        /// </summary>
        public string PosTransactionNumber { get; set; }

        /// <summary>
        /// Комиссия банка
        /// </summary>
        public decimal? Commission { get; set; }

    }
}
