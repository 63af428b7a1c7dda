/*
 * Builds request bodies and reads server responses for PRRO commands. A GetCommand overload
 * serializes its input as UTF-8 JSON or as Windows-1251 XML, then signs the bytes when a signer is
 * present. The caller sends those bytes and passes the raw reply back through SetAnswer. GetAnswer
 * then verifies the reply if needed, picks a decoder based on CommandType and deserializes it.
 * Derived commands change CommandType and IsNeedVerifyResponse in their constructors to choose how
 * the reply is decoded.
 */
using AltaLia.EuSignCpWrapper.Entities.Enums;
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Enums;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ZReport;
using AltaLia.Prro.Documents.Utils;
using Newtonsoft.Json;
using System;
using AltaLia.Prro.Core.HttpClient.Interfaces;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class BaseCommand
    {
        public PrroCommandType CommandType { get; set; }
        protected IDigitalSignaturer Signature { get; }
        
        /// <summary>
        /// When true, GetAnswer unwraps the signed reply with Verify and deserializes its Data
        /// instead of the raw bytes.
        /// </summary>
        protected bool IsNeedVerifyResponse { get; set; } = false;
        protected byte[] Answer { get; set; }

        public BaseCommand(IDigitalSignaturer signature, bool signatureRequired = false)
        {
            // A null signer is rejected only when signatureRequired is true; otherwise it is
            // accepted and requests go out unsigned.
            if (signatureRequired && signature == null)
                throw new ArgumentNullException(nameof(signature), "Signature is required");

            Signature = signature;
            CommandType = PrroCommandType.Json;
        }

        /// <summary>
        /// Метод для ручного установлення відповіді від сервера.
        /// Необхідно для реалізації паралельних запитів, без створення екземпляра HttpClient. Дивіться PrroHttpClient.
        /// </summary>
        public void SetAnswer(byte[] answer)
        {
            Answer = answer;
        }

        public T GetAnswer<T>()
        {
            // Verification is skipped when there is no signer or no reply, so a null Answer falls
            // through to the empty check below.
            byte[] responseData = IsNeedVerifyResponse && Signature != null && Answer?.Length > 0
                ? Signature.Verify(Answer).Data
                : Answer;

            // A missing or empty reply returns default(T), which is null for reference types,
            // instead of throwing.
            if (responseData == null || responseData.Length == 0)
                return default(T);

            switch (CommandType)
            {
                case PrroCommandType.Json:
                    return JsonConvert.DeserializeObject<T>(responseData.FromUtf8());
                // JsonToXml shares the XML branch, so its reply is decoded as Windows-1251 XML
                // rather than as JSON.
                case PrroCommandType.JsonToXml:
                case PrroCommandType.XmlSingle:
                case PrroCommandType.XmlMulti:
                    return XmlConvertor.Deserialize<T>(responseData.FromW1251());
                default:
                    throw new NotImplementedException($"GetAnswer for CommandType \"{CommandType:G}\" not implemented");
            }
        }

        public byte[] GetCommand(BaseInstance cmd)
        {
            byte[] data = cmd.ToJson().ToUtf8();
            return Signature == null
                ? data
                : Signature.Sign(data);
        }

        public byte[] GetCommand(ReceiptBase cmd)
        {
            // The receipt is converted to its internal model before serialization, and the XML is
            // encoded in Windows-1251.
            var xml = XmlConvertor.Serialize(cmd.ToInternalModel()).ToW1251();

            return Signature == null
                ? xml
                : Signature.Sign(xml);
        }

        public byte[] GetCommand(ZReportContent cmd)
        {
            var xml = XmlConvertor.Serialize(cmd.ToInternalModel()).ToW1251();

            return Signature == null
                ? xml
                : Signature.Sign(xml);
        }
    }
}
