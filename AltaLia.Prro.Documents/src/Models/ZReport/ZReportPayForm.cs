/*
 * One payment form line of a Z report, copied field by field into its internal model and compared
 * by Code, Name and Sum.
 */
using System;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models.ZReport;
    using Internal_Types = AltaLia.Prro.Documents.Internal.Types;

    public class ZReportPayForm : IEquatable<ZReportPayForm>
    {
        public decimal Code { get; set; }

        public string? Name { get; set; }

        public decimal Sum { get; set; }

        public ZReportPayForm()
        { }

        public Internal.ZReportPayForm ToInternalModel() => new Internal.ZReportPayForm
        {
            Code = Code,
            Name = Name,
            Sum = Sum,
        };

        public bool Equals(ZReportPayForm? other)
        {
            if (other == null)
                return false;

            return
                other.Code == Code
                && other.Name == Name
                && other.Sum == Sum;
        }

        public override bool Equals(object? obj) => Equals(obj as ZReportPayForm);

        /// <summary>
        /// Hashes the same three fields that Equals compares. Decimal hashing ignores trailing
        /// zeros, so Sum 5.0 and 5.00, which compare equal, also hash equal.
        /// </summary>
        public override int GetHashCode() => (Name, Code, Sum).GetHashCode();
    }
}
