/*
 * Builds default cashier and PRRO registration forms from the signing key owner's data, sends
 * signed reports through the SOAP gate and stores them, and pulls tax-office tickets back to link
 * them to stored reports. A registration goes form, XML, signed container, SendAsync, then
 * SaveOrUpdateReport. Ticket retrieval goes GetMessages, a storage lookup, ReceiveTicket,
 * decoding, a report match by file name, then SaveTicket. Initialize gives a company id to the
 * storage service that every storage call here uses.
 */
using AltaLia.EuSignCpWrapper.Entities;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.EuSignCpWrapper.Entities.Models;
using AltaLia.Prro.Core.HttpClient;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Core.ReportContainer;
using AltaLia.Prro.Documents;
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Models.XmlForms;
using AltaLia.Prro.Documents.Models.XmlForms;
using AltaLia.Prro.Documents.Utils;
using AltaLia.Prro.Dto.Report;
using AltaLia.Prro.Soap;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Models.KATOTTG;


namespace AltaLia.Prro.Core.Services
{
	public class ServiceDocumentBuilder : BaseDocumentBuilder, IServiceDocumentBuilder
	{
		private readonly IDocumentStorage _storageService;
		private readonly KATOTTGHttpClient        _httpClient;

		public ServiceDocumentBuilder(PrroConfiguration prroConfiguration, GateSoap soap, IDocumentStorage storageService, KATOTTGHttpClient httpClient) : base(prroConfiguration, soap)
		{
			_storageService = storageService;
			_httpClient     = httpClient;
		}

		#region INTERNAL METHODS
		/// <summary>
		/// Passes the company id to the shared storage service, so later storage lookups and saves
		/// run after this call has set it.
		/// </summary>
		public void Initialize(string companyId)
		{
			_storageService.SetCompanyId(companyId);
		}
		#endregion
		/// <summary>
		/// Fills a cashier form from the owner's key data with first-document values: number 1,
		/// count 0, yearly period, and all dates set to now. Unlike the PRRO form, CompanyName
		/// takes SubjOrg even when it is blank.
		/// </summary>
		public CreateCashierForm GetDefaultRegisterCashierBody()
		{
			PrivateKeyInfo ownerInfo = Signaturer.PrivateKeyInfo;
			CreateCashierForm body = new CreateCashierForm();
			body.CompanyName = ownerInfo.Owner.SubjOrg;
			body.CreatedDate = DateTime.Now;
			body.DocumentNumber = 1;
			body.TaxNumber = ownerInfo.Owner.SubjDRFOCode;
			body.TaxNumberFooter = ownerInfo.Owner.SubjDRFOCode;
			body.SignerType = SignerType.Director;
			body.SignerName = ownerInfo.Owner.SubjFullName;
			body.SigningDate = DateTime.Now;
			body.DocumentStan = DocumentStan.No;
			body.DocumentNumberInPeriod = 1;
			body.DocumentCNT = 0;
			body.PeriodType = PeriodType.Year;
			body.ReportingDate = DateTime.Now;
			return body;
		}

		public CreatePrroForm GetDefaultRegisterPrroBody()
		{
			PrivateKeyInfo ownerInfo = Signaturer.PrivateKeyInfo;
			CreatePrroForm body = new CreatePrroForm();
			// When the key has no organisation, for example an individual's key with a blank
			// SubjOrg, the owner's full name becomes the company name.
			body.CompanyName = string.IsNullOrWhiteSpace(ownerInfo.Owner.SubjOrg) ? ownerInfo.Owner.SubjFullName : ownerInfo.Owner.SubjOrg;
			body.CreatedDate = DateTime.Now;
			body.TaxNumber = ownerInfo.Owner.SubjDRFOCode;
			body.TaxNumberFooter = ownerInfo.Owner.SubjDRFOCode;
			body.SignerType = SignerType.Director;
			body.SignerName = ownerInfo.Owner.SubjFullName;
			body.SigningDate = DateTime.Now;
			body.Action = CreatePrroFormActionType.RegisterNew;
			body.DocumentNumberInPeriod = 1;
			body.DocumentCNT = 0;
			body.DocumentStan = DocumentStan.No;
			body.PaymentSystemName = null;
			body.PrroOfflineModeWorkType = PrroOfflineModeWorkType.WORK_USUAL;
			body.PeriodType = PeriodType.Year;
			body.PrroType = PrroType.PaymentTerminalSingle;
			body.ReportingDate = DateTime.Now;
			return body;
		}

		public async Task<List<KATOTTGItem>> GetTopLevelKATOTTG()
		{
			// A page size of Int32.MaxValue asks for every area-level entry in one page. If the
			// client returns null, the result is null rather than an empty list.
			return (await _httpClient.GetByTopLevel(new Filter { Level = TerritoryLevel.Area, Page = 1, PageSize = Int32.MaxValue }))?.Results;
		}

		public async Task<List<KATOTTGItem>> GetKATOTTGByParentCode(string katottg)
		{
			// Returns all children of the given code in a single page, or null when the client
			// returns null.
			return (await _httpClient.GetByParentCode(new Filter { Page = 1, PageSize = Int32.MaxValue, ParentCode = katottg }))?.Results;
		}

		public async Task<bool> RegisterPrro(CreatePrroForm createPrroForm)
		{
			RegisterPrroForm form = new RegisterPrroForm(createPrroForm);
			// SenderEmail is used both in the signed container and as the sender in the gate
			// request.
			return await SendAndSaveReport(form, createPrroForm.SenderEmail);
		}

		public async Task<bool> RegisterCashier(CreateCashierForm createCashierForm)
		{
				RegisterCashierForm form = new RegisterCashierForm(createCashierForm);
				return await SendAndSaveReport(form, createCashierForm.SenderEmail);
		}

		public async Task<List<Ticket>> GetTicketsFromTax()
		{
				List<Ticket> tickets = new List<Ticket>();
				// GetMessages gives an empty list when the gate fails, so then no tickets are
				// returned.
				List<string> messages = await GetMessages();
				foreach (string message in messages)
				{
						Ticket ticketFromStorage = await _storageService.GetTicketByNumber(message);
						// Tickets already in storage are skipped, so only newly received ones are
						// saved and returned.
						if (ticketFromStorage == null)
						{
								ReceiveResponseBody response = await ReceiveTicket(message);
								TaxReportContainerBuilder containerBuilder = new TaxReportContainerBuilder(Signaturer);
								Models.Internal.ResponseTicket responseTicket = containerBuilder.GetResponse(response.messageData);
								// The reply's file name leads to the sent report by replacing
								// every "RPL" with "XML". For example, "A1.RPL" becomes "A1.XML".
								string fileName = response.fileName.Replace("RPL", "XML");
								Dto.Report.Report report = await _storageService.GetReportByFileName(fileName);
								if (report == null)
								{
										// Throwing ends the loop. Tickets saved in earlier passes
										// stay in storage, but the list is not returned.
										throw new Exception("Unable to find the document with name " + fileName + " to which flowering ticket " + message);
								}
								Ticket ticket = new Ticket
								{
										Response = responseTicket.Message,
										Type = responseTicket.Type,
										DocumentId = report.Id,
										Number = message
								};
								bool isSavedTicket = await _storageService.SaveTicket(ticket);
								if (!isSavedTicket)
								{
										throw new Exception("Error saving ticket");
								}
								tickets.Add(ticket);
						}
				}
				return tickets;
		}

		#region PRIVATE METHODS    
		/// <summary>
		/// Serializes the form, signs and packs it with the recipient certificate, sends it, and
		/// stores the report only after the gate reports success.
		/// </summary>
		private async Task<bool> SendAndSaveReport<T>(BaseTaxReport<T> form, string senderEmail) where T : TaxReportBody
		{
			string fileName = form.Head.GetFileName();
			string xml = XmlConvertor.Serialize(form);
			TaxReportContainerBuilder containerBuilder = new TaxReportContainerBuilder(Signaturer, senderEmail, RecipientCertificate);
			byte[] bytes = containerBuilder.GetContainer(xml, fileName);
			SendResponse sendResponse = await SoapClient.SendAsync(new SendRequest
			{
				Body = new SendRequestBody
				{
					senderEMail = senderEmail,
					fileName = fileName,
					data = bytes
				}
			});
			// A null response is reported as GATE_SEND_FAILED. Any other result that is not
			// SUCCESS becomes the exception message by its name.
			if (sendResponse == null)
			{
				throw new Exception(ProcessResult.GATE_SEND_FAILED.ToString());
			}
			if (sendResponse.Body.SendResult != ProcessResult.SUCCESS)
			{
				throw new Exception(sendResponse.Body.SendResult.ToString());
			}
			// The stored Type is the numeric value of the head's SubType, and the result of the
			// save becomes the method's result.
			return await _storageService.SaveOrUpdateReport(new Dto.Report.Report
			{
				CreatedAt = DateTime.Now,
				FileName = fileName,
				Xml = xml,
				Type = (int)form.Head.SubType
			});
		}

		private async Task<List<string>> GetMessages()
		{
			// The EDRPOU field of the request is filled with the owner's DRFO code, converted by
			// EncodingHelper.ToW1251.
			GetMessagesResponse getMessagesResponse = await SoapClient.GetMessagesAsync(new GetMessagesRequest
			{
				Body = new GetMessagesRequestBody
				{
					signedEDRPOU = EncodingHelper.ToW1251(Signaturer.PrivateKeyInfo.Owner.SubjDRFOCode)
				}
			});

			// Failure gives an empty list instead of an exception, so ticket polling just finds
			// nothing.
			if (getMessagesResponse == null || getMessagesResponse.Body.GetMessagesResult != ProcessResult.SUCCESS)
			{
				return new List<string>();
			}

			return getMessagesResponse.Body.messagesList;
		}

		private async Task<ReceiveResponseBody> ReceiveTicket(string message)
		{
			ReceiveResponse response = await SoapClient.ReceiveAsync(new ReceiveRequest
			{
				Body = new ReceiveRequestBody
				{
					signedMsgId = EncodingHelper.ToW1251(message)
				}
			});

			// Unlike GetMessages, a failed receive throws: a null response gives
			// ArgumentNullException, and any other result that is not SUCCESS throws with its
			// name.
			if (response == null)
			{
				throw new ArgumentNullException(nameof(response));
			}

			if (response.Body.ReceiveResult != ProcessResult.SUCCESS)
			{
				throw new Exception(response.Body.ReceiveResult.ToString());
			}

			return response.Body;
		}

		#endregion        
	}
}
