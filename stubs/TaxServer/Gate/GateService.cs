// Stand-in for the tax office's SOAP gate: takes the reports sent to the tax office, opens them with
// the tax office's key and answers each with the tax office's two receipts (No. 1 "delivered",
// No. 2 "processed"), held for the sender and handed out by GetMessages / Receive.

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using AltaLia.EuSignCpWrapper.Entities;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Documents.Utils;

namespace TaxServer.Gate
{
    /// <summary>
    /// The gate: one instance for the server's life, state in memory.
    /// </summary>
    public class GateService : IGateSoap
    {
        private readonly IEuSignCpLibrary _taxOffice;
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<string>> _idsBySender = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, GateMessage> _messages = new Dictionary<string, GateMessage>();

        /// <summary>
        /// Takes the signing library with the tax office's key loaded.
        /// </summary>
        public GateService(IEuSignCpLibrary taxOffice)
        {
            _taxOffice = taxOffice;
        }

        /// <inheritdoc />
        public ProcessResult Send(string fileName, string senderEMail, byte[] data)
        {
            lock (_lock)
            {
                TaxReceiptData report;
                try
                {
                    // Only a signed container addressed to the tax office is taken.
                    report = _taxOffice.UnProtectTaxReceipt(data);
                }
                catch (Exception)
                {
                    return ProcessResult.GATE_SEND_FAILED;
                }

                if (report?.Signer?.RawData == null || string.IsNullOrEmpty(fileName) || fileName.Contains("RPL"))
                {
                    return ProcessResult.GATE_SEND_FAILED;
                }

                var sender = report.Signer.SubjDRFOCode ?? string.Empty;
                var replyName = fileName.Replace("XML", "RPL");
                var xml = ReadXml(report.Data);
                var accepted = CheckReport(xml, out var reason);
                AddReply(sender, replyName, report, senderEMail, 1, MakeReceipt(xml, fileName, senderEMail, 1,
                    "Документ доставлено до ДПС", null));
                AddReply(sender, replyName, report, senderEMail, 2, MakeReceipt(xml, fileName, senderEMail, 2,
                    accepted ? "Документ прийнято" : "Документ не прийнято", reason));
                return ProcessResult.SUCCESS;
            }
        }

        /// <inheritdoc />
        public ProcessResult GetMessages(byte[] signedEDRPOU, out ArrayOfString messagesList)
        {
            // The code is read as plain windows-1251 text and no signature on it is checked,
            // unlike the tax office's gate, which takes this code signed with the taxpayer's key.
            var sender = (signedEDRPOU ?? new byte[0]).FromW1251();
            messagesList = new ArrayOfString();
            lock (_lock)
            {
                if (_idsBySender.TryGetValue(sender, out var ids))
                {
                    messagesList.AddRange(ids);
                }
            }

            return ProcessResult.SUCCESS;
        }

        /// <inheritdoc />
        public ProcessResult Receive(byte[] signedMsgId, out string fileName, out byte[] messageData)
        {
            // As in GetMessages, the id is read as plain windows-1251 text with no signature
            // check, while the tax office's gate takes it signed.
            var id = (signedMsgId ?? new byte[0]).FromW1251();
            GateMessage message;
            lock (_lock)
            {
                if (!_messages.TryGetValue(id, out message))
                {
                    throw new FaultException($"No message {id}");
                }
            }

            fileName = message.FileName;
            messageData = message.Data;
            return ProcessResult.SUCCESS;
        }

        private void AddReply(string sender, string replyName, TaxReceiptData report, string email, int receiptNumber, XDocument receipt)
        {
            // The receipt number travels as the container file name's last extension.
            var data = _taxOffice.ProtectTaxReport(email, report.Signer.RawData, $"{replyName}.{receiptNumber}",
                ("<?xml version=\"1.0\" encoding=\"windows-1251\"?>\r\n" + receipt.ToString()).ToW1251());
            var id = Guid.NewGuid().ToString("N");
            _messages[id] = new GateMessage { FileName = replyName, Data = data };
            if (!_idsBySender.TryGetValue(sender, out var ids))
            {
                _idsBySender[sender] = ids = new List<string>();
            }

            ids.Add(id);
        }

        private static XDocument ReadXml(byte[] data)
        {
            try
            {
                return XDocument.Parse(data.FromW1251());
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The gate processes the registration forms F1316604 (PRRO) and F1391802 (cashiers) whose head
        /// names the tax office of its region and district (C_STI_ORIG = C_REG and C_RAJ, two digits each).
        /// </summary>
        private static bool CheckReport(XDocument xml, out string reason)
        {
            var head = xml?.Root?.Element("DECLARHEAD");
            var form = head == null
                ? null
                : $"{(string)head.Element("C_DOC")}{(string)head.Element("C_DOC_SUB")}{((string)head.Element("C_DOC_VER"))?.PadLeft(2, '0')}";
            if (head == null || xml.Root.Name != "DECLAR" || xml.Root.Element("DECLARBODY") == null)
            {
                reason = "Документ не є звітом DECLAR";
            }
            else if (!new[] { "F1316604", "J1316604", "F1391802", "J1391802" }.Contains(form))
            {
                reason = $"Невідомий документ {form}";
            }
            else if (Number(head, "C_STI_ORIG") != Number(head, "C_REG") * 100 + Number(head, "C_RAJ"))
            {
                reason = "Код ДПІ (C_STI_ORIG) не відповідає C_REG і C_RAJ";
            }
            else
            {
                reason = null;
            }

            return reason == null;
        }

        private static int Number(XElement head, string name)
        {
            return int.TryParse((string)head.Element(name), out var number) ? number : -1;
        }

        /// <summary>
        /// The tax office's receipt (J14/F14 99102) on a sent report.
        /// </summary>
        private static XDocument MakeReceipt(XDocument report, string fileName, string email, int receiptNumber, string result, string text)
        {
            var now = DateTime.Now;
            var sentHead = report?.Root?.Element("DECLARHEAD");
            var sentBody = report?.Root?.Element("DECLARBODY");
            var code = (string)sentHead?.Element("C_DOC") ?? "F13";
            var tin = (string)sentHead?.Element("TIN");
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            var head = new XElement("DECLARHEAD",
                new XElement("TIN", tin),
                new XElement("C_DOC", code.Replace("13", "14")),
                new XElement("C_DOC_SUB", "991"),
                new XElement("C_DOC_VER", "2"),
                new XElement("C_DOC_TYPE", "0"),
                new XElement("C_DOC_CNT", receiptNumber),
                new XElement("C_REG", (string)sentHead?.Element("C_REG")),
                new XElement("C_RAJ", (string)sentHead?.Element("C_RAJ")),
                new XElement("PERIOD_MONTH", now.Month),
                new XElement("PERIOD_TYPE", "1"),
                new XElement("PERIOD_YEAR", now.Year),
                new XElement("C_STI_ORIG", (string)sentHead?.Element("C_STI_ORIG")),
                new XElement("C_DOC_STAN", "1"),
                new XElement("D_FILL", now.ToString("ddMMyyyy")));
            var body = new XElement("DECLARBODY",
                new XElement("HTIN", tin),
                new XElement("HDOCKODE", $"{code}{(string)sentHead?.Element("C_DOC_SUB")}{((string)sentHead?.Element("C_DOC_VER"))?.PadLeft(2, '0')}"),
                new XElement("HNAME", (string)sentBody?.Element("HNAME")),
                new XElement("HEMAIL", email),
                new XElement("HFILENAME", fileName),
                new XElement("HDOCSTAN", (string)sentHead?.Element("C_DOC_STAN")),
                new XElement("HPERIOD", (string)sentHead?.Element("PERIOD_TYPE")),
                new XElement("HZY", (string)sentHead?.Element("PERIOD_YEAR") ?? now.Year.ToString()),
                new XElement("HRESULT", result),
                new XElement("HDATE", now.ToString("ddMMyyyy")),
                new XElement("HTIME", now.ToString("HH:mm:ss")),
                new XElement("HSENDER", "ДПС України"),
                text == null ? null : new XElement("TEXT", text));
            return new XDocument(new XElement("DECLAR",
                new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                new XAttribute(xsi + "noNamespaceSchemaLocation", $"{code.Replace("13", "14")}99102.XSD"),
                head, body));
        }

        private class GateMessage
        {
            public string FileName { get; set; }

            public byte[] Data { get; set; }
        }
    }
}
