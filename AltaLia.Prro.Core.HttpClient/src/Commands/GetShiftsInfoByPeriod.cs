/*
 * Requests shift information for one fiscal number over a time range. It needs a signer and sends
 * a signed JSON instance. The JSON reply is deserialized into ShiftsByPeriodResponse.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Enums;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore;
using System;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class GetShiftsInfoByPeriod : BaseCommand, ICommand<ShiftsByPeriodResponse>, IPrroCommand
    {
        public GetShiftsInfoByPeriod(IDigitalSignaturer signature) : base(signature, true)
        {
            // The default range runs from a fixed local start to the moment of construction; both
            // ends can be changed before GetCommand.
            From = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Local);
            To = DateTime.Now;
        }

        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public ulong FiscalNumberPrro { get; set; }
        /// <summary>
        /// Verification stays off, so the reply is read as plain JSON even though a signer is
        /// present.
        /// </summary>
        public ShiftsByPeriodResponse GetAnswer() => GetAnswer<ShiftsByPeriodResponse>();

        public byte[] GetCommand() => GetCommand(new GetShiftsInfoByPeriodInstance
        {
            From = From,
            To = To,
            FiscalNumberPrro = FiscalNumberPrro
        });
    }
}
