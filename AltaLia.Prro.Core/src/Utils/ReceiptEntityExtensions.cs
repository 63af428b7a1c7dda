/*
 * Turns a stored entity's XML back into a view model. Z-report entities deserialize as
 * ZReportContent and every other type as ReceiptBase, and each result is converted through
 * ToViewModel into an IRegistrarEntry.
 */
using AltaLia.Prro.Core.Models.Receipt;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Dto.Enums;
using AltaLia.Prro.Documents.Internal.Models.Receipt;
using AltaLia.Prro.Dto.Receipt;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Documents.Internal.Models.ZReport;

namespace AltaLia.Prro.Core.Utils
{
    public static class ReceiptEntityExtensions
    {
        public static IRegistrarEntry ToRegistrarEntry(this ReceiptEntity entity)
        {
            IRegistrarEntry result;
            if (entity.Type == XmlEntityType.ZReport)
            {
                result = XmlConvertor.Deserialize<ZReportContent>(entity.Xml).ToViewModel();
            }
            else
            {
                result = XmlConvertor.Deserialize<ReceiptBase>(entity.Xml).ToViewModel();
            }
            return result;
        }
    }
}
