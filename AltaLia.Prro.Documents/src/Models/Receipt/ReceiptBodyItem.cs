using AltaLia.Prro.Documents.Enums;
using Newtonsoft.Json;
using AltaLia.Prro.Dto;
using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Позиция в чеку.
    /// </summary>
    public class ReceiptBodyItem : System.IEquatable<ReceiptBodyItem>
    {
        /// <summary>
        /// Код в системе клиента.
        /// </summary>
        public string? Code { get; set; }
        public string? Barcode { get; set; }

        /// <summary>
        /// Код по классификатору УКТ ЗЕД.
        /// </summary>
        public string? Uktzed { get; set; }

        /// <summary>
        /// ДКПП. Код товара по классификатору Государственной службы статистики Украины.
        /// </summary>
        public string? Dkpp { get; set; }

        /// <summary>
        /// Наименование товара/услуги.
        /// </summary>
        public string? Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Код мерной единицы по классификатору КМЕУ.
        /// Не обязательное, если товар/услуга указан. 
        /// Если услуга, указывается 0.
        /// </summary>
        public uint? UnitCode { get; set; }

        /// <summary>
        /// Наименование товара не по классификатору КМЕУ.
        /// Не обязательное, если товар/услуга указан.
        /// </summary>
        public string? UnitName { get; set; }

        /// <summary>
        /// Количество товара (услуги).
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Цена за единицу товара услуги.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Литеры системы налогообложения.
        /// </summary>
        public string? Letters { get; set; }

        /// <summary>
        /// Стоимость учитываемая для корректировок налоговых накладных.
        /// </summary>
        public decimal Cost { get; set; }

        /// <summary>
        /// Ознака склада еттикетки с акцизными марками.
        /// </summary>
        public uint? UsageType { get; set; }

        /// <summary>
        /// Ознака использования скидки (наценки).
        /// </summary>
        public DiscountType? DiscountType { get; set; }

        /// <summary>
        /// Стоимость позиции только от операции со скидкой (наценкой).
        /// </summary>
        public decimal? SubTotal { get; set; }

        /// <summary>
        /// Номер скидки (наценки) на дисконтной карте.
        /// </summary>
        public uint? DiscountNumber { get; set; }

        /// <summary>
        /// Налоги скидки (наценки).
        /// </summary>
        public char? DiscountTax { get; set; }

        /// <summary>
        /// Ставка скидки (наценки).
        /// </summary>
        public decimal? DiscountPercent { get; set; }

        /// <summary>
        /// Сумма скидки (наценки).
        /// </summary>
        public decimal DiscountSum { get; set; }

        /// <summary>
        /// Комментарии.
        /// </summary>
        public string? Comment { get; set; }

        /// <summary>
        /// Сумма частичной предоплаты. 
        /// Опциональный параметр. 
        /// Обязательный при SubTotal больше PartPaySum.
        /// </summary>
        public decimal? PartPaySum { get; set; }

        public decimal? VolumeOfAlcohol { get; set; }

        public decimal? NumberOfCigarettes { get; set; }

        public decimal? AlcoholStrength { get; set; }

        public decimal? WeightTobaccoProduct { get; set; }
        
        /// <summary>
        /// Акцизные марки.
        /// </summary>
        public List<ReceiptBodyItemExciseLabel>? ExciseLabels { get; set; }


        /// <summary>
        /// Parameterless constructor; all values are assigned through the properties.
        /// </summary>
        public ReceiptBodyItem()
        {
        }

        /// <summary>
        /// Builds the internal fiscal document line from this item. Excise labels are converted one
        /// by one in their original order, and a null label list stays null. Derived lines
        /// override it to add their own fields.
        /// </summary>
        public virtual Internal.Models.Receipt.ReceiptBodyItem ToInternalModel() =>
            ToInternalModel<Internal.Models.Receipt.ReceiptBodyItem>();

        /// <summary>
        /// The common line fields on a new internal line of type <typeparamref name="T"/>.
        /// </summary>
        protected T ToInternalModel<T>() where T : Internal.Models.Receipt.ReceiptBodyItem, new()
        {
            // A UnitCode of 0, which marks a service, becomes null in the internal model. Any
            // other value, including null, is passed through unchanged.
            return new T()
            {
                Code = Code,
                Barcode = Barcode,
                UKTZED = Uktzed,
                DKPP = Dkpp,
                Name = Name,
                Description = Description,
                UnitCode = UnitCode == 0 ? null : UnitCode,
                UnitName = UnitName,
                Amount = Amount,
                Price = Price,
                Letters = Letters,
                Cost = Cost,
                UsageType = UsageType,
                DiscountType = DiscountType,
                SubTotal = SubTotal,
                DiscountNumber = DiscountNumber,
                DiscountTax = DiscountTax,
                DiscountPercent = DiscountPercent,
                DiscountSum = DiscountSum,
                Comment = Comment,
                PartPaySum = PartPaySum,
                ExciseLabels = ExciseLabels?.Select(x => x.ToInternalModel()).ToList(),
            };
        }

        /// <summary>
        /// Compares the fields listed below by value. Strings are compared ordinally and
        /// case-sensitively, so an empty string never equals null. Excise labels are compared in
        /// order, each through its own equality; a null list equals an empty one.
        /// </summary>
        public bool Equals(ReceiptBodyItem other)
        {
            // A null argument is never equal.
            if (other == null)
                return false;
            return Code == other.Code &&
                   Barcode == other.Barcode &&
                   Name == other.Name &&
                   Uktzed == other.Uktzed &&
                   Dkpp == other.Dkpp &&
                   Description == other.Description &&
                   UnitCode == other.UnitCode &&
                   UnitName == other.UnitName &&
                   Description == other.Description &&
                   Amount == other.Amount &&
                   Price == other.Price &&
                   Letters == other.Letters &&
                   Cost == other.Cost &&
                   UsageType == other.UsageType &&
                   DiscountType == other.DiscountType &&
                   SubTotal == other.SubTotal &&
                   DiscountNumber == other.DiscountNumber &&
                   DiscountTax == other.DiscountTax &&
                   DiscountPercent == other.DiscountPercent &&
                   DiscountSum == other.DiscountSum &&
                   Comment == other.Comment &&
                   (ExciseLabels ?? new List<ReceiptBodyItemExciseLabel>()).SequenceEqual(other.ExciseLabels ?? new List<ReceiptBodyItemExciseLabel>());
        }
        /// <summary>
        /// Delegates to the typed overload. An object of any other type becomes null through the
        /// cast and compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ReceiptBodyItem);

        /// <summary>
        /// Hashes through a value tuple. Its elements are combined in order, so changing their
        /// order changes the hash values but not which items hash alike. Excise labels are hashed
        /// by their elements, a null list as an empty one, as Equals compares them.
        /// </summary>
        public override int GetHashCode()
        {
            return (Code, Barcode, Name, Uktzed, Dkpp, Description, UnitCode,
                UnitName, Description, Amount, Price, Letters, Cost, UsageType,
                    DiscountType, SubTotal, DiscountNumber, DiscountTax, DiscountPercent, DiscountSum, Comment,
                        ExciseLabels?.Aggregate(0, (hash, label) => System.HashCode.Combine(hash, label)) ?? 0).GetHashCode();
        }
    }
}
