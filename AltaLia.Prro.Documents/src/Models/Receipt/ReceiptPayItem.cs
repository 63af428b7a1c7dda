using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Строка оплаты.
    /// </summary>
    public class ReceiptPayItem : System.IEquatable<ReceiptPayItem>
    {
        /// <summary>
        /// Код товара.
        /// </summary>
        public uint Code { get; set; }

        /// <summary>
        /// Наименование товара.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Сумма чека (может отличаться от суммы чека на сумму части платежа, 
        /// оплаченного другими видами оплаты).
        /// </summary>
        public decimal Sum { get; set; }

        /// <summary>
        /// Предоставленна сумма.
        /// </summary>
        public decimal Provided { get; set; }

        /// <summary>
        /// Остатки.
        /// </summary>
        public decimal Remains { get; set; }

        /// <summary>
        /// Информация о платежной системе.
        /// </summary>
        public List<PaySystemInfo>? PayInfo { get; set; }


        /// <summary>
        /// Parameterless constructor; all values are assigned through the properties.
        /// </summary>
        public ReceiptPayItem()
        {
        }

        /// <summary>
        /// Copies the payment line into the internal format. Payment system entries are converted
        /// one by one in their order, and a null list stays null.
        /// </summary>
        public Internal.Models.Receipt.ReceiptPayItem ToInternalModel()
        {
            return new Internal.Models.Receipt.ReceiptPayItem()
            {
                Code = Code,
                Name = Name,
                Sum = Sum,
                Provided = Provided,
                Remains = Remains,
                PayInfo = PayInfo?.Select(x => x.ToInternalModel()).ToList(),
            };
        }

        /// <summary>
        /// Compares code, name and the three sums by value. Payment system entries are compared
        /// pairwise in order through their own equality.
        /// </summary>
        public bool Equals(ReceiptPayItem other)
        {
            // A null argument is never equal.
            if (other == null)
                return false;
            return other.Code == Code &&
                   other.Name == Name &&
                   other.Sum == Sum &&
                   other.Provided == Provided &&
                   other.Remains == Remains &&
                   ((other.PayInfo != null) ? other.PayInfo.SequenceEqual(PayInfo ?? new List<PaySystemInfo>()) : other.PayInfo == PayInfo);
        }

        /// <summary>
        /// Delegates to the typed overload, so an object of another type compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ReceiptPayItem);

        /// <summary>
        /// Payment system entries are hashed by their elements, as Equals compares them.
        /// </summary>
        public override int GetHashCode()
        {
            return (Sum, Code, Name, Provided, Remains, PayInfo?.Aggregate(0, (hash, info) => HashCode.Combine(hash, info)) ?? 0).GetHashCode();
        }
    }
}
