using System.Collections.Generic;
using AltaLia.Prro.Dto.PrroInfo;

namespace AltaLia.Prro.Dto.BusinessUnit
{
    /// <summary>
    /// A tax object (business unit) with the registers the key may work with.
    /// </summary>
    public class BusinessUnitEntity
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public bool ChiefCashier { get; set; }
        public long Entity { get; set; }
        public string Ipn { get; set; }
        public string OrgName { get; set; }
        public bool SingleTax { get; set; }
        public string TaxObjGuid { get; set; }
        public long TaxObjId { get; set; }
        public string Tin { get; set; }
        public List<PrroInfoEntity> PrroInfos { get; set; }
    }
}
