namespace AltaLia.Prro.Core.Models.Support
{
    public class ResignReceiptsModel
    {
        /// <summary>
        /// Следующий локальный номер
        /// </summary>
        public int NextLocalNumber { get; set; }
        /// <summary>
        /// Зерно офлайн сессии
        /// </summary>
        public long OfflineSeed { get; set; }
        /// <summary>
        /// Номер офлайн сессии
        /// </summary>
        public long OfflineSessionId { get; set; }
        /// <summary>
        /// Следующий локальнй номер офлайн чека
        /// </summary>
        public int OfflineNextLocalNumber { get; set; }
        /// <summary>
        /// Предыдущий хэш документа
        /// </summary>
        public string PreviousDocumentHash { get; set; }

        /// <summary>
        /// Нужно ли отправлять чеки
        /// </summary>
        public bool IsNeedSendReceipts { get; set; } = true;
    }
}
