using System;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Dto.SignedXml;

namespace AltaLia.Prro.Dto.Receipt
{
    /// <summary>
    /// A fiscal document of a register as the host stores it: its signed original, its XML and
    /// what the library looks it up by.
    /// </summary>
    public class ReceiptEntity : XmlEntity
    {
        public string FiscalNumber { get; set; }

        /// <summary>
        /// The document's local number (ORDERNUM).
        /// </summary>
        public long OrderNumber { get; set; }
        public long PrroFiscalNumber { get; set; }
        public long? OfflineSessionId { get; set; }
        public string Hash { get; set; }
        public byte[] SignedXml { get; set; }
        public XmlEntityType Type { get; set; }
        public bool Uploaded { get; set; }
        public DateTime CreatedAt { get; set; }
        public string PrivateKeySerialNumber { get; set; }

        /// <summary>
        /// Storage id of the shift (ShiftEntity.Id).
        /// </summary>
        public Guid ShiftId { get; set; }
        public decimal TotalSum { get; set; }
        public bool IsTestingMode { get; set; }
        public bool? Revoked { get; set; }
        public bool Canceled { get; set; }
    }
}
