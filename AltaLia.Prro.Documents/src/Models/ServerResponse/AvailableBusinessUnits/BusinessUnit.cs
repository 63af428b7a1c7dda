/*
 * One business unit as returned by the server, with its registrars and a conversion into the
 * storage entity. ToBusinessUnitEntity copies every scalar field one to one and turns each
 * PrroInfo into a PrroInfoEntity linked back to this unit.
 */
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrroInfo;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits
{
    public class BusinessUnit
    {
        public long Entity { get; set; }

        public string TaxObjGuid { get; set; }

        public long TaxObjId { get; set; }

        public bool SingleTax { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Tin { get; set; }

        public string Ipn { get; set; }

        public string OrgName { get; set; }

        public bool ChiefCashier { get; set; }

        /// <summary>
        /// Filled from the JSON field TransactionsRegistrars. It must be non-null before
        /// conversion, because Select throws ArgumentNullException on null.
        /// </summary>
        [JsonProperty("TransactionsRegistrars")]
        public PrroInfo[] PrroInformations { get; set; }

        public BusinessUnitEntity ToBusinessUnitEntity()
        {
            // Each registrar entity gets BusinessUnitEntity set to this unit's Entity. A unit with
            // Entity 42 and two registrars yields two entities that both carry 42. An empty array
            // yields an empty list.
            return new BusinessUnitEntity
            {
                Name = Name,
                Address = Address,
                ChiefCashier = ChiefCashier,
                Entity = Entity,
                Ipn = Ipn,
                OrgName = OrgName,
                SingleTax = SingleTax,
                TaxObjGuid = TaxObjGuid,
                TaxObjId = TaxObjId,
                Tin = Tin,
                PrroInfos = new List<PrroInfoEntity>(PrroInformations.Select(m => new PrroInfoEntity
                {
                    Name = m.Name,
                    IsPrroWasDeletedWithOpenedShift = m.IsPrroWasDeletedWithOpenedShift,
                    LocalNumber = m.LocalNumber,
                    FiscalNumber = m.FiscalNumber,
                    BusinessUnitEntity = Entity
                }))
            };
        }
    }
}
