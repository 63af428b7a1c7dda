/*
 * Input for initialising a program registrar: its business unit, registrar information, tax
 * definitions, and the company and user identifiers.
 */
using System.Collections.Generic;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrroInfo;

namespace AltaLia.Prro.Core.Models
{
    public class ProgramRegistrarInitParameters
    {
        public BusinessUnitEntity BusinessUnit { get; set; }

        public PrroInfoEntity Information { get; set; }

        public List<TaxDefinition> TaxDefinitions { get; set; }

        public string CompanyId { get; set; }
        
        public string UserId { get; set; }
    }
}
