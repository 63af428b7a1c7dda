/*
 * Describes one tax rate: its type, letter, name, whole-number percent and a string of reference
 * letters.
 */
using AltaLia.Prro.Core.Enums;

namespace AltaLia.Prro.Core.Models
{
    public class TaxDefinition
    {
        public TaxType Type { get; set; }
        public char Letter { get; set; }
        public string Name { get; set; }
        public int Percent { get; set; }

        public string LettersReference { get; set; }
    }
}
