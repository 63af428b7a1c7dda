using AltaLia.Prro.Documents.Internal.Types;
using System;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    public class PaySystemInfo : IEquatable<PaySystemInfo>
    {
        /// <summary>
        ///     [NotNull;MaxLength(64)] Tax number of the account holder
        /// </summary>
        public string? TaxNumber { get; set; }

        /// <summary>
        ///     [NotNull;MaxLength(64)] Name of the account holder
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        ///     [MaxLength(64)] Acquirer tax number
        /// </summary>
        public string? AcquirerNumber { get; set; }

        /// <summary>
        ///     [MaxLength(64)] Acquirer name
        /// </summary>
        public string? AcquirerName { get; set; }

        /// <summary>
        ///     [NotNull;MaxLength(128)] Transaction ID
        /// </summary>
        public string? AcquirerTransactionId { get; set; }

        /// <summary>
        ///     [NotNull] PoS transaction date and time
        /// </summary>
        public DateTime PosTransactionDateTime { get; set; }

        /// <summary>
        ///     [MaxLength(128)] PoS transaction identifier
        /// </summary>
        public string? PosTransactionNumber { get; set; }

        /// <summary>
        ///     [MaxLength(128)] The device identifier
        /// </summary>
        public string? DeviceId { get; set; }

        /// <summary>
        ///     [MaxLength(128)] Terminal operation details
        /// </summary>
        public string? Details { get; set; }

        /// <summary>
        ///     [MaxLength(64)] Authorization Code (Esignature 2.0)
        /// </summary>
        public string? AuthorizationCode { get; set; }

        /// <summary>
        ///     [>=0.01][<=99999999999999.99] Sums
        /// </summary>
        public decimal? Sum { get; set; }

        /// <summary>
        ///     [Default(0);>=-99999999999999.99][<=99999999999999.99] Commission amounts charged by the financial
        ///     institution (acquirer)
        /// </summary>
        public decimal Commission { get; set; }

        /// <summary>
        /// Builds a new internal receipt object on every call.
        /// </summary>
        public Internal.Models.Receipt.PaySystemInfo ToInternalModel()
        {
            // Sum is checked with HasValue because the Decimal2 cast takes a non-nullable decimal;
            // a missing sum stays null. Commission is non-nullable and defaults to 0, so it is
            // always converted.
            return new Internal.Models.Receipt.PaySystemInfo
            {
                TaxNumber = (LimitedString64)TaxNumber,
                Name = Name,
                AcquirerNumber = (LimitedString64)AcquirerNumber,
                AcquirerName = AcquirerName,
                AcquirerTransactionId = (LimitedString128)AcquirerTransactionId,
                PosTransactionDateTime = (OrderDateTime)PosTransactionDateTime,
                PosTransactionNumber = (LimitedString128)PosTransactionNumber,
                DeviceId = (LimitedString128)DeviceId,
                Details = (LimitedString128)Details,
                AuthorizationCode = (LimitedString64)AuthorizationCode,
                Sum = Sum.HasValue ? (Decimal2)Sum.Value : null,
                Commission = (Decimal2)Commission
            };
        }
        public bool Equals(PaySystemInfo other)
        {
            if (other == null)
                return false;

            // String fields use ordinal, case-sensitive ==, where two nulls count as equal. Sum
            // and Commission compare by numeric value, so 1.0m equals 1.00m. The DateTime
            // comparison looks only at ticks and ignores Kind.
            return
                    other.TaxNumber == this.TaxNumber
                && other.Name == this.Name
                && other.AcquirerNumber == this.AcquirerNumber
                && other.AcquirerName == this.AcquirerName
                && other.AcquirerTransactionId == this.AcquirerTransactionId
                && other.PosTransactionDateTime.Equals(this.PosTransactionDateTime)
                && other.PosTransactionNumber == this.PosTransactionNumber
                && other.DeviceId == this.DeviceId
                && other.Details == this.Details
                && other.AuthorizationCode == this.AuthorizationCode
                && other.Sum == this.Sum
                && other.Commission == this.Commission;
        }

        /// <summary>
        /// The as cast gives null for other types and for null, so both compare unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as PaySystemInfo);
        public override int GetHashCode()
        {
            // Every field compared in Equals must also be hashed here, so keep the two lists in
            // step. The properties are settable, so changing one while the instance is a
            // dictionary key or set member leaves it in the wrong bucket.
            return (Sum, TaxNumber, Name, AcquirerName, AcquirerNumber, AcquirerTransactionId, PosTransactionDateTime,
                PosTransactionNumber, DeviceId, Details, AuthorizationCode, Commission).GetHashCode();
        }
    }
}
