using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// <para>Информация о ПТКС</para>
    /// </summary>
    [Serializable]
    public class ReceiptPtks
    {
        /// <summary>
        /// Код терминального оператора
        /// </summary>
        [XmlElement("PTKSPN")]
        public LimitedString64 OperatorIpn { get; set; }

        /// <summary>
        /// Название ПТКС
        /// </summary>
        [XmlElement("PTKSNM")]
        public String Name { get; set; }

        /// <summary>
        /// Код платежной системы
        /// </summary>
        [XmlElement("PAYSYSTEMPN")]
        public LimitedString64 PaySystemIpn { get; set; }

        /// <summary>
        /// Название платежной системы
        /// </summary>
        [XmlElement("PAYSYSTEMNM")]
        public String PaySystemName { get; set; }

        /// <summary>
        /// Код эквайера
        /// </summary>
        [XmlElement("ACQUIREPN")]
        public LimitedString64 AcquirerNumber { get; set; }

        /// <summary>
        /// Название эквайера
        /// </summary>
        [XmlElement("ACQUIRENM")]
        public String AcquirerName { get; set; }

        /// <summary>
        /// Номер транзакции эквайера
        /// </summary>
        [XmlElement("ACQUIRETRANSID")]
        public LimitedString128 AcquirerTransactionId { get; set; }

        /// <summary>
        /// Дата и время транзакции
        /// </summary>
        [XmlElement("POSTRANSDATE")]
        public OrderDateTime PosTransactionDateTime { get; set; }

        /// <summary>
        /// Номер транзакции
        /// </summary>
        [XmlElement("POSTRANSNUM")]
        public LimitedString128 PosTransactionNumber { get; set; }

        /// <summary>
        /// Значение - содержимое ЕЗПБ
        /// </summary>
        [XmlElement("DEVICEID")]
        public LimitedString128 DeviceId { get; set; }

        /// <summary>
        /// Значение - расшифровка ЕЗПБ
        /// </summary>
        [XmlElement("EPZDETAILS")]
        public LimitedString128 Details { get; set; }

        /// <summary>
        /// Код авторизации.
        /// </summary>
        [XmlElement("AUTHCD")]
        public LimitedString64 AuthorizationCode { get; set; }

        /// <summary>
        /// Номер терминала
        /// </summary>
        [XmlElement("TERMINALNUM")]
        public LimitedString64 TerminalNumber { get; set; }

        /// <summary>
        /// Адрес терминала 
        /// </summary>
        [XmlElement("TERMINALADDR")]
        public String TerminalAddress { get; set; }

        /// <summary>
        /// Номер операции
        /// </summary>
        [XmlElement("OPERNUM")]
        public LimitedString64 OperationNumber { get; set; }

        /// <summary>
        /// Системный номер операции
        /// </summary>
        [XmlElement("OPERSYSNUM")]
        public LimitedString64 OperationSystemNumber { get; set; }

        /// <summary>
        /// Код банка
        /// </summary>
        [XmlElement("BANKCD")]
        public LimitedString15 BankCode { get; set; }

        /// <summary>
        /// Название используемого банка
        /// </summary>
        [XmlElement("BANKNM")]
        public String BankName { get; set; }

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer to read the terminal block.
        /// </summary>
        public ReceiptPtks()
          : base()
        { }

        /// <summary>
        /// Straight field-by-field copy into the view model; nothing is checked or converted.
        /// PosTransactionDateTime keeps its OrderDateTime type and the String fields (Name,
        /// PaySystemName, AcquirerName, TerminalAddress, BankName) have no length limit here,
        /// unlike the LimitedString fields, so any length limit on them can only be checked
        /// elsewhere. BankCode is the only LimitedString15 field, while the other codes are
        /// LimitedString64 or LimitedString128.
        /// </summary>
        public Models.ReceiptPtks ToViewModel() => new()
        {

            OperatorIpn = OperatorIpn,
            Name = Name,
            PaySystemIpn = PaySystemIpn,
            PaySystemName = PaySystemName,
            AcquirerNumber = AcquirerNumber,
            AcquirerName = AcquirerName,
            AcquirerTransactionId = AcquirerTransactionId,
            PosTransactionDateTime = PosTransactionDateTime,
            PosTransactionNumber = PosTransactionNumber,
            DeviceId = DeviceId,
            Details = Details,
            AuthorizationCode = AuthorizationCode,
            TerminalNumber = TerminalNumber,
            TerminalAddress = TerminalAddress,
            OperationNumber = OperationNumber,
            OperationSystemNumber = OperationSystemNumber,
            BankCode = BankCode,
            BankName = BankName
        };
    }
}
