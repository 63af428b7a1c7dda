using System;

namespace AltaLia.Prro.Core.Models.Support
{
    public class CreateSupportReceiptModel
    {
        /// <summary>
        /// Xml файл чека
        /// </summary>
        public string Xml { get; set; }
        /// <summary>
        /// Идентификтор смены в конторой будет выпущен чек
        /// </summary>
        public Guid ShiftId { get; set; }
        /// <summary>
        /// Заполняется только при ответе сервера на реверсер если производится возврат
        /// </summary>
        public string OldFiscalNumber { get; set; }
    }
}
