namespace AltaLia.Prro.Core.Enums
{
    /// <summary>
    /// Kind of a tax group. The value is written as the tax TYPE code of a receipt's tax row.
    /// </summary>
    public enum TaxType
    {
        /// <summary>Value added tax.</summary>
        VAT = 0,

        /// <summary>Excise tax.</summary>
        Excise = 1,

        /// <summary>Pension fund levy.</summary>
        PensionFund = 2,

        /// <summary>A letter standing for two others (TaxDefinition.LettersReference: tax, then excise).</summary>
        Mixed = 3
    }
}
