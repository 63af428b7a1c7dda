/*
 * Holds one excise label string for a receipt line, copies it into the internal receipt model, and
 * gives it value equality on that string, which lets a receipt line compare its label list element
 * by element.
 */
using Newtonsoft.Json;
using AltaLia.Prro.Dto;
using System;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    public class ReceiptBodyItemExciseLabel : System.IEquatable<ReceiptBodyItemExciseLabel>
    {
        public string? ExciseLabel { get; set; }

        public ReceiptBodyItemExciseLabel()
        {
        }

        public Internal.Models.Receipt.ReceiptBodyItemExciseLabel ToInternalModel()
        {
            return new Internal.Models.Receipt.ReceiptBodyItemExciseLabel()
            {
                ExciseLabel = ExciseLabel
            };
        }

        public bool Equals(ReceiptBodyItemExciseLabel other)
        {
            return other != null && other.ExciseLabel == ExciseLabel;
        }

        public override bool Equals(object obj) => Equals(obj as ReceiptBodyItemExciseLabel);

        /// <summary>
        /// A null label hashes to 0, matching Equals, where two null labels are equal.
        /// </summary>
        public override int GetHashCode() => ExciseLabel?.GetHashCode() ?? 0;
    }
}
