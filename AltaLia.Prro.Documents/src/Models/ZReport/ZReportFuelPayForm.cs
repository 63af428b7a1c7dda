/*
 * Extends the base pay form with an Amount and converts it, with the inherited Code, Name and Sum,
 * to the internal fuel pay form.
 */
namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    public class ZReportFuelPayForm : ZReportPayForm
    {
        /// <summary>
        /// amount
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Because this is declared new rather than override, a call through a ZReportPayForm
        /// reference runs the base conversion and drops Amount.
        /// </summary>
        public new Internal.ZReport.ZReportFuelPayForm ToInternalModel() =>
            new Internal.ZReport.ZReportFuelPayForm
            {
                Code = Code,
                Name = Name,
                Sum = Sum,
                Amount = Amount,
            };
    }
}
