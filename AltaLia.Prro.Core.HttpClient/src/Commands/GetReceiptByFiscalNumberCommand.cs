/*
 * Requests a receipt or a Z report by its fiscal number. The request is the JSON form of
 * FindSettings, signed when a signer is given. The reply is read as unverified UTF-8 JSON. The
 * embedded data bytes are returned together with the Z-report flag.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Enums;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.Receipt;
using Newtonsoft.Json;
using System.Text;
using AltaLia.Prro.Documents.Enums;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    public class GetReceiptByFiscalNumberCommand : BaseCommand, ICommand<(byte[] Data, bool IsZReport)>, IPrroCommand
    {
        private readonly bool _isZReport;

        public GetReceiptByFiscalNumberCommandInstance FindSettings { get;  }

        public GetReceiptByFiscalNumberCommand(IDigitalSignaturer signature, bool isZReport = false) : base(signature)
        {
            _isZReport = isZReport;
            CommandType = PrroCommandType.JsonToXml;
            FindSettings = new GetReceiptByFiscalNumberCommandInstance(isZReport);
            IsNeedVerifyResponse = false;
        }


        public (byte[] Data, bool IsZReport) GetAnswer()
        {
            // Answer must be set through SetAnswer first, and this path ignores CommandType and
            // verification.
            var info = JsonConvert.DeserializeObject<ReceiptExtInfo>(Encoding.UTF8.GetString(Answer));
            // A reply that deserializes to null, or any result code other than NoError, yields
            // null data with the flag still set.
            if (info?.ResultCode == ErrorCode.NoError)
                return (info.GetDataBytes(), _isZReport);
            return (null, _isZReport);
        }

        public byte[] GetCommand() => GetCommand(FindSettings);
    }

}
