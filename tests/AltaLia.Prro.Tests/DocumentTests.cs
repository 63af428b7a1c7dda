/*
 * These tests take hand-built view models through ToInternalModel and XmlConvertor.Serialize and
 * check the resulting XML element by element: names, row numbering, number and date formats, and
 * left-out empty values. They then read the XML back with Deserialize and ToViewModel, compare by
 * value and serialize again, expecting the same text. Code-page encodings are registered once in
 * the static constructor, before any test runs, so windows-1251 text can be produced. Other checks
 * cover value equality of models that hold lists and the limits a receipt row enforces while it is
 * converted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Models.Exceptions;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Documents.Models.ServerResponse.PrroState;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using Xunit;

namespace AltaLia.Prro.Tests
{
    /// <summary>
    /// The fiscal XML documents: a receipt (with its derived rows) and a Z report through
    /// ToInternalModel and XmlConvertor to windows-1251 XML with the internal models' element names
    /// and value formats, and back; a receipt row's limits at their edges; value equality and hashing
    /// of models holding lists.
    /// </summary>
    public class DocumentTests
    {
        /// <summary>
        /// Carries milliseconds so the tests can show that the XML keeps the time only to the
        /// second (ORDERTIME has six digits). Reading back yields the day as Date and a time of day
        /// without the milliseconds.
        /// </summary>
        private static readonly DateTime When = new(2023, 1, 4, 11, 10, 6, 789);

        /// <summary>
        /// Lets Encoding resolve windows-1251, which .NET Core does not provide without this
        /// provider.
        /// </summary>
        static DocumentTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>A sale of two goods (one a service, unit code 0) with taxes А and Б, paid in cash.</summary>
        public static ReceiptBase Receipt() => new()
        {
            Head = new ReceiptHead
            {
                DocumentType = DocumentType.Receipt, DocumentSubType = CheckDocumentSubType.CheckGoods, UniqueId = Guid.NewGuid(),
                Tin = "0123456789", OrganizationName = "ФОП Тест", PointName = "Магазин", PointAddress = "Київ",
                Date = When, Time = When, OrderNumber = 7, LocalrroNumber = 101, FiscalrroNumber = 4000000101,
                CashierName = "Касир", Version = 2
            },
            Total = new ReceiptTotal { TotalSum = 150m },
            Body = new List<ReceiptBodyItem>
            {
                new() { Code = "1", Name = "Хліб", UnitCode = 2009, UnitName = "шт", Amount = 2, Price = 50m, Cost = 100m, Letters = "А" },
                new() { Code = "2", Name = "Доставка", UnitCode = 0, Amount = 1, Price = 50m, Cost = 50m, Letters = "Б" }
            },
            Tax = new List<ReceiptTaxItem>
            {
                new() { Type = 0, Name = "ПДВ", Letter = "А", Percent = 20m, Turnover = 100m, Sum = 16.67m },
                new() { Type = 0, Name = "ПДВ", Letter = "Б", Percent = 7m, Turnover = 50m, Sum = 3.27m }
            },
            Pay = new List<ReceiptPayItem> { new() { Code = 0, Name = "Готівка", Sum = 150m, Provided = 200m, Remains = 50m } }
        };

        [Fact]
        public void ReceiptSerializesToCheckXmlAndBack()
        {
            // The sample's numbers agree: 2 × 50 + 1 × 50 = 150, and 200 paid in cash leaves 50.
            // These match the expected CHECKTOTAL and PROVIDED.
            var receipt = Receipt();
            // The culture is saved and restored in finally even if Serialize throws, so other
            // tests in the same process keep their culture.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("uk-UA"); // decimal comma: the XML must not follow it
            string xml;
            try
            {
                xml = XmlConvertor.Serialize(receipt.ToInternalModel());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Serialize returns text that already carries the windows-1251 declaration. The round
            // trip through ToW1251/FromW1251 shows that every character, Cyrillic included, fits
            // that code page.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"windows-1251\"?>", xml);
            // No xsi:nil anywhere: unset optional values are expected to be left out, as
            // REVOKELASTONLINEDOC and the service row's UNITCD are below.
            Assert.DoesNotContain("nil", xml);
            Assert.Equal(xml, xml.ToW1251().FromW1251());
            var root = XDocument.Parse(xml).Root;
            Assert.Equal("CHECK", root.Name.LocalName);
            var head = root.Element("CHECKHEAD");
            Assert.Equal("0", head.Element("DOCTYPE").Value);
            // Date and time are written as ddMMyyyy and HHmmss digits with no separators, and the
            // 789 milliseconds are dropped.
            Assert.Equal("04012023", head.Element("ORDERDATE").Value);
            Assert.Equal("111006", head.Element("ORDERTIME").Value);
            Assert.Equal("4000000101", head.Element("CASHREGISTERNUM").Value);
            Assert.Null(head.Element("REVOKELASTONLINEDOC"));
            // Money keeps two decimals and amounts keep three (2 becomes 2.000), with a decimal
            // point even though the culture was uk-UA during Serialize.
            Assert.Equal("150.00", root.Element("CHECKTOTAL").Element("SUM").Value);
            var rows = root.Element("CHECKBODY").Elements("ROW").ToList();
            // ROWNUM counts from 1 in list order. The pay row below is numbered 1 too, because it
            // is the first row of its own list.
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.Attribute("ROWNUM").Value));
            Assert.Equal("Хліб", rows[0].Element("NAME").Value);
            Assert.Equal("2.000", rows[0].Element("AMOUNT").Value);
            Assert.Equal("2009", rows[0].Element("UNITCD").Value);
            // UnitCode 0 on the service row is not written as 0 but left out, and it reads back as
            // null.
            Assert.Null(rows[1].Element("UNITCD"));
            Assert.Equal("20.00", root.Element("CHECKTAX").Elements("ROW").First().Element("PRC").Value);
            var pay = root.Element("CHECKPAY").Element("ROW");
            Assert.Equal("1", pay.Attribute("ROWNUM").Value);
            Assert.Equal("200.00", pay.Element("PROVIDED").Value);

            // The separate date and time elements come back as Date holding only the day and Time
            // holding a time of day without milliseconds.
            var back = XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(xml).ToViewModel();
            var backHead = (ReceiptHead)back.Head;
            Assert.Equal(When.Date, backHead.Date);
            Assert.Equal(new TimeSpan(11, 10, 6), backHead.Time.TimeOfDay);
            Assert.Null(backHead.RevokeLastOnlineDocument);
            // Total is compared by value, so a rebuilt object with the same sum is equal.
            Assert.Equal(receipt.Total, back.Total);
            Assert.Equal(new uint?[] { 2009, null }, back.Body.Select(b => b.UnitCode));
            // A second serialization must match the first. What the read-back lost, the
            // milliseconds and the 0 unit code, was never in the XML.
            Assert.Equal(xml, XmlConvertor.Serialize(back.ToInternalModel()));
        }

        [Fact]
        public void DerivedRowsKeepTheCommonAndTheirOwnFieldsThroughXml()
        {
            var receipt = Receipt();
            // Each derived row type adds its own fields: a tank number, a direction, a currency
            // code and a foreign sum. The concrete type is expected to be rebuilt from the XML,
            // not a plain ReceiptBodyItem.
            receipt.Body = new List<ReceiptBodyItem>
            {
                new ReceiptGasBodyItem { Code = "95", Name = "А-95", Amount = 10, Price = 50m, Cost = 500m, Letters = "А", FuelTankNumber = "3" },
                new ReceiptPawnshopBodyItem { Code = "7", Name = "Позика", Amount = 1, Price = 100m, Cost = 100m, Letters = "Б", Direction = true },
                new ReceiptCurrencyBuyBodyItem { Code = "840", Name = "USD", Amount = 1, Price = 41m, Cost = 41m, Letters = "Б", InCurrencyCode = 840, CurrencyForeignSum = 1m }
            };

            // The rest of the receipt is as in Receipt(), so only the body differs from the first
            // test.
            var back = XmlConvertor.Deserialize<Documents.Internal.Models.Receipt.ReceiptBase>(XmlConvertor.Serialize(receipt.ToInternalModel())).ToViewModel();

            var gas = Assert.IsType<ReceiptGasBodyItem>(back.Body[0]);
            Assert.Equal(("95", "А-95", 10m, 500m, "3"), (gas.Code, gas.Name, gas.Amount, gas.Cost, gas.FuelTankNumber));
            var pawn = Assert.IsType<ReceiptPawnshopBodyItem>(back.Body[1]);
            Assert.Equal(("Позика", 100m, true), (pawn.Name, pawn.Price, pawn.Direction));
            var currency = Assert.IsType<ReceiptCurrencyBuyBodyItem>(back.Body[2]);
            // The literal is unsigned so that the tuple's element type matches InCurrencyCode.
            Assert.Equal(("USD", 41m, 840u, 1m), (currency.Name, currency.Cost, currency.InCurrencyCode, currency.CurrencyForeignSum));
        }

        [Fact]
        public void EqualPartsInSeparateListsHashAlike()
        {
            // Each helper call builds a new object with new inner lists. A HashSet finds the twin
            // only if equality and hashing compare the lists' contents rather than the list
            // references.
            ReceiptBodyItem Item() => new() { Code = "1", Name = "Пиво", ExciseLabels = new() { new() { ExciseLabel = "AAA1" } } };
            ReceiptPayItem Pay() => new() { Code = 1, Name = "Картка", Sum = 10m, PayInfo = new() { new() { Name = "Банк" } } };
            ZReportPay Sales() => new() { Sum = 10m, PayForms = new() { new() { Code = 0, Name = "Готівка", Sum = 10m } }, Taxes = new() { new() { Letter = "А", Sum = 1m } } };

            Assert.Contains(Item(), new HashSet<ReceiptBodyItem> { Item() });
            Assert.Contains(Pay(), new HashSet<ReceiptPayItem> { Pay() });
            Assert.Contains(Sales(), new HashSet<ZReportPay> { Sales() });
            // Models that differ only in a flag, or in a nested object set on one and left null on
            // the other, must not be equal.
            Assert.NotEqual(new PrroStateResponse { ShiftId = 1 }, new PrroStateResponse { ShiftId = 1, IsPrroWasDeletedWithOpenedShift = true });
            Assert.NotEqual(new PrroStateResponse { ShiftId = 1 }, new PrroStateResponse { ShiftId = 1, BusinessUnit = new BusinessUnit() });
        }

        [Fact]
        public void ZReportSerializesToZrepXmlAndBack()
        {
            // The sales sums agree: cash 100 + card 50 = 150. The tax 25 is the 20% included in
            // 150, that is 150 × 20 / 120.
            var sales = new ZReportPay
            {
                Sum = 150m, OrdersCount = 1,
                PayForms = new List<ZReportPayForm> { new() { Code = 0, Name = "Готівка", Sum = 100m }, new() { Code = 1, Name = "Картка", Sum = 50m } },
                Taxes = new List<ZReportTax> { new() { Type = 0, Name = "ПДВ", Letter = "А", Percent = 20m, Turnover = 150m, SourceSum = 150m, Sum = 25m } }
            };
            var report = new ZReportContent
            {
                Head = new ZReportHead { UniqueId = Guid.NewGuid(), Tin = "0123456789", OrganizationName = "ФОП Тест", Date = When, Time = When, OrderNumber = 9, FiscalrroNumber = 4000000101, Version = 2 },
                Sales = sales,
                Refunds = new ZReportPay(),
                Body = new ZReportBody { ServiceInput = 20m, ServiceOutput = 5.5m },
                FuelOperations = new ZReportFuelOperations
                {
                    Details = new List<ZReportFuelOperationsDetail> { new() { Name = "А-95", PayForms = new List<ZReportFuelPayForm> { new() { Code = 0, Name = "Готівка", Sum = 100m, Amount = 2m } } } }
                }
            };

            // Unlike the receipt test, no culture is switched here, so the current culture stays
            // as it is.
            var xml = XmlConvertor.Serialize(report.ToInternalModel());

            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"windows-1251\"?>", xml);
            Assert.DoesNotContain("nil", xml);
            var root = XDocument.Parse(xml).Root;
            Assert.Equal("ZREP", root.Name.LocalName);
            Assert.Equal("04012023", root.Element("ZREPHEAD").Element("ORDERDATE").Value);
            Assert.Equal("111006", root.Element("ZREPHEAD").Element("ORDERTIME").Value);
            var realiz = root.Element("ZREPREALIZ");
            Assert.Equal("150.00", realiz.Element("SUM").Value);
            Assert.Equal("1", realiz.Element("ORDERSCNT").Value);
            // Pay forms are numbered by position, while PAYFORMCD carries the form's own Code, so
            // the card row is ROWNUM 2 with code 1.
            Assert.Equal(new[] { "1", "2" }, realiz.Element("PAYFORMS").Elements("ROW").Select(r => r.Attribute("ROWNUM").Value));
            Assert.Equal("1", realiz.Element("PAYFORMS").Elements("ROW").Last().Element("PAYFORMCD").Value);
            Assert.Equal("20.00", realiz.Element("TAXES").Element("ROW").Element("PRC").Value);
            // Refunds is present but empty. Its empty tax list is expected to produce no TAXES
            // element at all, rather than an empty one.
            Assert.Null(root.Element("ZREPRETURN").Element("TAXES"));
            // The 5.5 service output is padded to two decimals.
            Assert.Equal("5.50", root.Element("ZREPBODY").Element("SERVICEOUTPUT").Value);

            var back = XmlConvertor.Deserialize<Documents.Internal.Models.ZReport.ZReportContent>(xml).ToViewModel();
            Assert.Equal(When.Date, ((ZReportHead)back.Head).Date);
            // The whole sales part, lists included, comes back equal by value.
            Assert.Equal(sales, back.Sales);
            var fuelPay = back.FuelOperations.Details.Single().PayForms.Single();
            Assert.Equal(("Готівка", 100m, 2m), (fuelPay.Name, fuelPay.Sum, fuelPay.Amount));
            Assert.Equal(xml, XmlConvertor.Serialize(back.ToInternalModel()));
        }

        [Fact]
        public void LimitedValuesRejectWhatBreaksTheirLimits()
        {
            // 128 characters is the longest Name accepted. One more raises LimitException during
            // ToInternalModel, not when the property is set.
            Assert.Equal(128, new ReceiptBodyItem { Name = new string('я', 128) }.ToInternalModel().Name.Value.Length);
            Assert.Throws<LimitException>(() => new ReceiptBodyItem { Name = new string('я', 129) }.ToInternalModel());
            // UnitCode accepts values up to 99999, and 100000 is refused.
            Assert.Equal(99999, new ReceiptBodyItem { UnitCode = 99999 }.ToInternalModel().UnitCode.Value);
            Assert.Throws<LimitException>(() => new ReceiptBodyItem { UnitCode = 100000 }.ToInternalModel());
            // Setting both Uktzed and Dkpp is refused with ArgumentException, not with the
            // LimitException used for length and range.
            Assert.Throws<ArgumentException>(() => new ReceiptBodyItem { Uktzed = "2106909890", Dkpp = "10.71" }.ToInternalModel());
        }
    }
}
