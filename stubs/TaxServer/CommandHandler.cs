// Stands in for the tax authority's fiscal server: the JSON commands of /fs/cmd, answered from the
// state in the shapes of the client's response models.

using System;
using System.Collections.Generic;
using System.Linq;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Documents.Models.ServerResponse.CashierList;
using AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals;
using AltaLia.Prro.Documents.Models.ServerResponse.PrroState;
using AltaLia.Prro.Documents.Models.ServerResponse.Receipt;
using AltaLia.Prro.Documents.Models.ServerResponse.ServerState;
using AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore;
using AltaLia.Prro.Documents.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DtoShiftState = AltaLia.Prro.Dto.Enums.ShiftState;

namespace TaxServer
{
    /// <summary>
    /// Answers the JSON commands of /fs/cmd.
    /// </summary>
    public class CommandHandler
    {
        private readonly FiscalState _state;
        private readonly DocumentHandler _documents;

        /// <summary>Creates the handler.</summary>
        public CommandHandler(FiscalState state, DocumentHandler documents)
        {
            _state = state;
            _documents = documents;
        }

        /// <summary>
        /// Answers one (signed or plain) command as UTF-8 JSON; an empty answer when there is
        /// nothing to give (an unknown local number).
        /// </summary>
        public byte[] Handle(byte[] body)
        {
            var (data, signer) = _documents.Unwrap(body);
            var request = JObject.Parse(data.FromUtf8());
            lock (_state.Sync)
            {
                var answer = Answer(request, request.Value<string>("UID"), signer);
                return answer == null ? Array.Empty<byte>() : JsonConvert.SerializeObject(answer).ToUtf8();
            }
        }

        private object Answer(JObject request, string uid, CertificateInfo signer)
        {
            var command = request.Value<string>("Command");
            switch (command)
            {
                case "ServerState":
                    return new ServerStateResponse { Timestamp = DateTime.Now };
                case "Objects":
                    return new AvailableBusinessUnitsResponse { UniqueId = uid, BusinessUnits = _state.TaxObjectsOf(signer).ToArray() };
                case "Operators":
                    var units = _state.TaxObjectsOf(signer).Select(t => t.TaxObjId).ToList();
                    return new CashierListResponse
                    {
                        UniqueId = uid,
                        Tin = _state.TaxObjectsOf(signer).FirstOrDefault()?.Tin,
                        Operators = _state.Objects.Operators.Where(o => o.TaxObjIds.Any(units.Contains))
                            .Select(o => new Cashier { SubjectKeyId = o.SubjectKeyId, RegNum = o.RegNum, ChiefCashier = o.ChiefCashier }).ToArray()
                    };
                case "CheckExt":
                case "ZRepExt":
                    var owner = Register(request, "RegistrarNumFiscal", signer);
                    // CheckExt finds only checks, ZRepExt only Z reports.
                    var docClass = command == "ZRepExt" ? DocumentClass.ZRep : DocumentClass.Check;
                    var found = owner.Documents.FirstOrDefault(d => d.Info.NumFiscal == request.Value<string>("NumFiscal") && d.Info.DocClass == docClass);
                    return found == null
                        ? new ReceiptExtInfo { UniqueId = uid, ResultCode = ErrorCode.InvalidQueryParameter, ResultText = "Документ не знайдено" }
                        : new ReceiptExtInfo { UniqueId = uid, ResultCode = ErrorCode.Ok, Base64Data = Convert.ToBase64String(found.Signed) };
            }

            var register = Register(request, "NumFiscal", signer);
            var shift = register.Shifts.LastOrDefault();
            switch (command)
            {
                case "TransactionsRegistrarState":
                    var session = register.Session;
                    return new PrroStateResponse
                    {
                        UniqueId = uid,
                        ShiftState = register.OpenShift == null ? DtoShiftState.Closed : DtoShiftState.Opened,
                        ShiftId = shift?.ShiftId ?? 0,
                        OpenShiftFiscalNum = register.OpenShift?.OpenShiftFiscalNumber,
                        ZRepPresent = register.OpenShift?.ZReportFiscalNumber != null,
                        Name = signer?.SubjFullName,
                        SubjectKeyId = signer?.Serial,
                        FirstLocalNum = 1,
                        NextLocalNum = register.NextLocalNum,
                        LastFiscalNum = register.Documents.LastOrDefault()?.Info.NumFiscal,
                        OfflineSupported = true,
                        ChiefCashier = _state.OperatorsOf(signer).Any(o => o.ChiefCashier),
                        OfflineSessionId = session?.Id ?? register.ReservedSessionId,
                        OfflineSeed = session?.Seed ?? register.ReservedSeed,
                        OfflineNextLocalNum = session?.NextLocalNum ?? 1,
                        OfflineSessionDuration = session == null ? 0 : (long)(session.Last - session.First).TotalMinutes,
                        OfflineSessionsMonthlyDuration = register.OfflineMinutes,
                        IsPrroWasDeletedWithOpenedShift = register.Info.IsPrroWasDeletedWithOpenedShift
                    };
                case "LastShiftTotals":
                    return new LastShiftTotalsResponse
                    {
                        UniqueId = uid,
                        ShiftState = shift?.ClosedAt == null && shift != null ? DtoShiftState.Opened : DtoShiftState.Closed,
                        ZRepPresent = shift?.ZReportFiscalNumber != null,
                        Testing = shift?.IsInTestingMode ?? false,
                        Opened = shift?.OpenedAt ?? default,
                        OpenName = shift?.OpenName,
                        OpenSubjectKeyId = shift?.OpenSubjectKeyId,
                        Closed = shift?.ClosedAt,
                        CloseName = shift?.CloseName,
                        CloseSubjectKeyId = shift?.CloseSubjectKeyId,
                        ZRepFiscalNum = shift?.ZReportFiscalNumber,
                        Totals = shift == null ? null : Totals(register.Documents.Where(d => d.ShiftId == shift.ShiftId))
                    };
                case "DocumentInfoByLocalNum":
                    var document = register.Documents.LastOrDefault(d => d.Head.OrderNumber == request.Value<long>("NumLocal"));
                    return document == null ? null : new ReceiptInfo
                    {
                        UniqueId = uid,
                        FiscalNumber = document.Info.NumFiscal,
                        DocClass = document.Info.DocClass,
                        CheckDocType = document.Info.CheckDocType,
                        CheckDocSubType = document.Info.CheckDocSubType,
                        Revoked = document.Info.Revoked,
                        Storned = document.Info.Storned
                    };
                case "Documents":
                    var shiftId = request.Value<long>("ShiftId");
                    var openFiscal = request.Value<string>("OpenShiftFiscalNum");
                    var wanted = register.Shifts.FirstOrDefault(s => shiftId != 0 ? s.ShiftId == shiftId : s.OpenShiftFiscalNumber == openFiscal);
                    return new DocumentsResponse
                    {
                        UniqueId = uid,
                        DocumentList = register.Documents.Where(d => wanted != null && d.ShiftId == wanted.ShiftId).Select(d => d.Info).ToList()
                    };
                case "Shifts":
                    var from = request.Value<DateTime>("From");
                    var to = request.Value<DateTime>("To");
                    return new ShiftsByPeriodResponse { UniqueId = uid, Shifts = register.Shifts.Where(s => s.OpenedAt >= from && s.OpenedAt <= to).ToList() };
                default:
                    throw new TaxError(ErrorCode.InvalidQueryParameter, $"Невідома команда {command}");
            }
        }

        private Register Register(JObject request, string key, CertificateInfo signer)
        {
            var register = _state.Register(request.Value<long>(key));
            _state.CheckAccess(register, signer);
            return register;
        }

        /// <summary>
        /// Totals of a shift's documents (revoked and storned ones left out): sales, refunds,
        /// cash withdrawals, service input and output.
        /// </summary>
        private static ShiftTotals Totals(IEnumerable<FiscalDocument> documents)
        {
            var totals = new ShiftTotals();
            foreach (var document in documents.Where(d => d.Is(DocumentType.Receipt) && d.Info.Revoked != true && d.Info.Storned != true))
            {
                var receipt = (ReceiptBase)document.Entry;
                var sum = receipt.Total?.TotalSum ?? 0;
                switch (document.Check.DocumentSubType)
                {
                    case CheckDocumentSubType.CheckGoods:
                        totals.Sales = Add(totals.Sales, receipt);
                        break;
                    case CheckDocumentSubType.CheckReturn:
                        totals.Return = Add(totals.Return, receipt);
                        break;
                    case CheckDocumentSubType.ServiceDeposit:
                    case CheckDocumentSubType.AdditionalDeposit:
                        totals.ServiceInput += sum;
                        break;
                    case CheckDocumentSubType.ServiceIssue:
                        totals.ServiceOutput += sum;
                        break;
                    case CheckDocumentSubType.CashWithdrawal:
                        totals.CashIssuance ??= new ShiftTotalsCashIssuance();
                        totals.CashIssuance.Sum += sum;
                        totals.CashIssuance.Commission += receipt.Total?.Commission ?? 0;
                        totals.CashIssuance.OrdersCount++;
                        break;
                }
            }

            return totals;
        }

        /// <summary>Adds a receipt to sales or refund totals: sums, payment forms (by code and name), taxes (by letter).</summary>
        private static ShiftTotalsDetails Add(ShiftTotalsDetails totals, ReceiptBase receipt)
        {
            totals ??= new ShiftTotalsDetails { PayForms = new List<ShiftTotalsDetailsPayForm>(), Taxes = new List<ShiftTotalsDetailsTax>() };
            totals.OrdersCount++;
            totals.TotalSum += receipt.Total?.TotalSum ?? 0;
            totals.RoundSum += receipt.Total?.RoundSum ?? 0;
            totals.NoRoundSum += receipt.Total?.NoRoundSum ?? 0;
            totals.PawnshopSumIssued += receipt.Total?.PawnshopSumIssued ?? 0;
            totals.PawnShopSumReceived += receipt.Total?.PawnshopSumReceived ?? 0;
            foreach (var pay in receipt.Pay ?? new List<ReceiptPayItem>())
            {
                var form = totals.PayForms.FirstOrDefault(f => f.Code == pay.Code && f.Name == pay.Name);
                if (form == null)
                {
                    totals.PayForms.Add(form = new ShiftTotalsDetailsPayForm { Code = (int)pay.Code, Name = pay.Name });
                }

                form.Sum += pay.Sum;
            }

            foreach (var tax in receipt.Tax ?? new List<ReceiptTaxItem>())
            {
                var total = totals.Taxes.FirstOrDefault(t => t.Letter == tax.Letter);
                if (total == null)
                {
                    totals.Taxes.Add(total = new ShiftTotalsDetailsTax { Type = (int)tax.Type, Name = tax.Name, Letter = tax.Letter, Percent = tax.Percent, Sign = tax.Sign });
                }

                total.Turnover += tax.Turnover;
                total.TurnoverDiscount += tax.TurnoverDiscount;
                total.SourceSum += tax.SourceSum ?? 0;
                total.Sum += tax.Sum;
            }

            return totals;
        }
    }
}
