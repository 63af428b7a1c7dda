using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore
{
    /// <summary>
    /// One shift as listed by the server; the close fields are null while the shift is open.
    /// </summary>
    public class ShiftInfo
    {
        /// <summary>
        /// Искусственный ключ смены (по умолчанию с сервера присылает всегда сегодняшний)
        /// </summary>
        [JsonProperty("ShiftId")]
        public long ShiftId { get; set; }

        /// <summary>
        /// z-отчет открытия смены
        /// </summary>
        [JsonProperty("OpenShiftFiscalNum")]
        public string? OpenShiftFiscalNumber { get; set; }

        /// <summary>
        /// z-отчет закрытия смены
        /// </summary>
        [JsonProperty("CloseShiftFiscalNum")]
        public string? CloseShiftFiscalNumber { get; set; }

        /// <summary>
        /// Флаг тестового режима (связан с z-отчетом закрытия смены)
        /// </summary>
        [JsonProperty("Testing")]
        public bool IsInTestingMode { get; set; }

        /// <summary>
        /// Дата открытия смены
        /// </summary>
        [JsonProperty("Opened")]
        public DateTime OpenedAt { get; set; }

        /// <summary>
        /// Имя ПУ открывшего смену
        /// </summary>
        [JsonProperty("OpenName")]
        public string OpenName { get; set; } = null!;

        /// <summary>
        /// Идентификатор ключа ПУ открывшего смену
        /// </summary>
        [JsonProperty("OpenSubjectKeyId")]
        public string OpenSubjectKeyId { get; set; } = null!;

        /// <summary>
        /// Дата закрытия смены
        /// </summary>
        [JsonProperty("Closed")]
        public DateTime? ClosedAt { get; set; }

        /// <summary>
        /// Имя ПУ закрывшего смену
        /// </summary>
        [JsonProperty("CloseName")]
        public string? CloseName { get; set; }

        /// <summary>
        /// Идентификатор ключа ПУ закрывшего смену
        /// </summary>
        [JsonProperty("CloseSubjectKeyId")]
        public string? CloseSubjectKeyId { get; set; }

        /// <summary>
        /// Фискальный номер z-отчета закрытия смены
        /// </summary>
        [JsonProperty("ZRepFiscalNum")]
        public string? ZReportFiscalNumber { get; set; }
    }
}
