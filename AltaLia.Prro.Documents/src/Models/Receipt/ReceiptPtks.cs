using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Данные о банковской карте.
    /// </summary>
    public class ReceiptPtks : System.IEquatable<ReceiptPtks>
    {
        /// <summary>
        /// Идентификационный код налогоплательщика (ЕДРПОУ/ДРФО/УНЗР) юридического/физического 
        /// лица, которому выдан лицензионный договор на осуществление розничной торговли в сфере 
        /// обслуживания ПТКС.
        /// </summary>
        public string OperatorIpn { get; set; }

        /// <summary>
        /// Наименование юридического/физического лица из 
        /// лицензионного договора на осуществление розничной торговли.
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Идентификационный код юридического лица, которому гарантируются платежные обязательства 
        /// (проведение чековых операций, операций со счетом, перечисление средств по ним и т.д.).
        /// </summary>
        public string? PaySystemIpn { get; set; }

        /// <summary>
        /// Наименование юридического лица, которому гарантируются платежные обязательства.
        /// </summary>
        public string? PaySystemName { get; set; }

        /// <summary>
        /// Номер эквайрера — идентификационный код юридического лица, в системе которого проходит 
        /// операция обслуживания национального варианта платежной системы международных 
        /// платежных карт.
        /// </summary>
        public string? AcquirerNumber { get; set; }

        /// <summary>
        /// Наименование юридического лица — эквайрера, в системе которого проходит операция 
        /// обслуживания национального варианта платежной системы международных 
        /// платежных карт.
        /// </summary>
        public string? AcquirerName { get; set; }
        
        /// <summary>
        /// Уникальный номер транзакции, 
        /// задается юридическим лицом – эквайрером.
        /// </summary>
        public string? AcquirerTransactionId { get; set; }

        /// <summary>
        /// Дата и время проведения операций в POS-терминале в формате RFC3339.
        /// </summary>
        public DateTime PosTransactionDateTime { get; set; }

        /// <summary>
        /// Номер проведения операций в POS-терминале.
        /// </summary>
        public string? PosTransactionNumber { get; set; }

        /// <summary>
        /// Уникальный номер POS-аппарата, через который проводилась операция йтентификации 
        /// посетителя и считывания данных из платежной карты посетителя.
        /// </summary>
        public string? DeviceId { get; set; }

        /// <summary>
        /// Детали выполнения операции.
        /// </summary>
        public string? Details { get; set; }

        /// <summary>
        /// Код авторизации внешней платежной системы для выполнения операций в POS-терминале 
        /// через национальный вариант платежной системы международных платежных карт.
        /// </summary>
        public string? AuthorizationCode { get; set; }

        /// <summary>
        /// Номер УПО. Для терминалов, работающих через ПЗ.
        /// </summary>
        public string? TerminalNumber { get; set; }

        /// <summary>
        /// Адрес возврата. Для терминалов, работающих через ПЗ.
        /// </summary>
        public string? TerminalAddress { get; set; }

        /// <summary>
        /// Номер операции эквайрера. Для терминалов, работающих через ПЗ.
        /// </summary>
        public string? OperationNumber { get; set; }

        /// <summary>
        /// Системный номер операции эквайрера. Для терминалов, работающих через ПЗ.
        /// </summary>
        public string? OperationSystemNumber { get; set; }

        /// <summary>
        /// МФО банка. Для терминалов, работающих через ПЗ.
        /// </summary>
        public string? BankCode { get; set; }

        /// <summary>
        /// Наименование банка. Для терминалов, работающих через ПЗ.
        /// </summary>
        public string? BankName { get; set; }


        /// <summary>
        /// Parameterless constructor; all values are assigned through the properties.
        /// </summary>
        public ReceiptPtks()
        {
        }

        /// <summary>
        /// Copies every terminal detail one to one. No field is checked or converted, so null or
        /// empty strings reach the internal model as they are. The date keeps its DateTime.Kind.
        /// </summary>
        public Internal.Models.Receipt.ReceiptPtks ToInternalModel()
        {
            return new Internal.Models.Receipt.ReceiptPtks()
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
                BankName = BankName,

            };
        }

        /// <summary>
        /// Every field takes part in the comparison, so two card payments that differ only in
        /// transaction id, POS number or terminal time are treated as different. Strings are
        /// compared ordinally and case-sensitively, and null equals only null.
        /// </summary>
        public bool Equals(ReceiptPtks other)
        {
            // A null argument is never equal.
            if (other == null)
                return false;
            // DateTime equality compares ticks only and ignores Kind. A UTC value and a local
            // value with the same clock reading are therefore equal, even though they mark
            // different instants.
            return other.OperatorIpn == OperatorIpn &&
                other.Name == Name &&
                other.PaySystemIpn == PaySystemIpn &&
                other.PaySystemName == PaySystemName &&
                other.AcquirerName == AcquirerName &&
                other.AcquirerNumber == AcquirerNumber &&
                other.AcquirerTransactionId == AcquirerTransactionId &&
                other.PosTransactionDateTime == PosTransactionDateTime &&
                other.PosTransactionNumber == PosTransactionNumber &&
                other.DeviceId == DeviceId &&
                other.Details == Details && 
                other.AuthorizationCode == AuthorizationCode &&
                other.TerminalAddress == TerminalAddress &&
                other.TerminalNumber == TerminalNumber &&
                other.OperationNumber == OperationNumber &&
                other.OperationSystemNumber == OperationSystemNumber &&
                other.BankCode == BankCode &&
                other.BankName == BankName;
        }
        /// <summary>
        /// Delegates to the typed overload. An object of any other type becomes null through the
        /// cast and compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ReceiptPtks);
        /// <summary>
        /// Hashes the same eighteen fields that Equals compares, so equal objects always get equal
        /// hashes. A tuple this long nests into inner value tuples. Like equality, the DateTime
        /// hash depends on ticks only, so it ignores Kind.
        /// </summary>
        public override int GetHashCode()
            => (
                OperatorIpn, Name, PaySystemIpn, PaySystemName, AcquirerNumber, 
                AcquirerName, AcquirerTransactionId,
                PosTransactionDateTime, PosTransactionNumber, DeviceId, Details, 
                AuthorizationCode, TerminalNumber, TerminalAddress,
                OperationNumber, OperationSystemNumber, BankCode, BankName).GetHashCode();
    }
}
