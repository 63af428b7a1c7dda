/*
 * Bundles what saving a receipt needs: the server ticket, the current registrar state, business
 * unit, registrar info, signer and shift. CustomCreatedAt is nullable, so a creation time can be
 * given or left unset.
 */
using System;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Documents.Models.Ticket;
using AltaLia.Prro.Dto.PrroInfo;
using AltaLia.Prro.Dto.PrroState;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.Shift;

namespace AltaLia.Prro.Core.Models.Internal
{
    public class SaveReceiptParameters
    {
        public TicketResponseExtended Ticket { get; set; }

        public PrroStateEntity PrroState { get; set; }

        public BusinessUnitEntity BusinessUnit { get; set; }

        public PrroInfoEntity PrroInfo { get; set; }

        public IDigitalSignaturer Signaturer { get; set; }

        public ShiftEntity Shift { get; set; }

        public DateTime? CustomCreatedAt { get; set; }
    }
}
