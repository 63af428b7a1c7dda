// Stand-in for the tax office's SOAP gate: the server side of its contract (namespace http://govgate/),
// only the operations the library calls (Send, GetMessages, Receive), in the document/literal wrapped
// form: <Op> holds the parameters, <OpResponse> holds <OpResult> and then the out parameters, the same
// elements as the library's generated client (AltaLia.Prro.Soap) writes and reads.

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace TaxServer.Gate
{
    /// <summary>
    /// The gate's service contract.
    /// </summary>
    [ServiceContract(Name = "GateSoap", Namespace = "http://govgate/")]
    public interface IGateSoap
    {
        /// <summary>Takes one report file (a TRANSPORTABLE container).</summary>
        [OperationContract(Action = "http://govgate/Send", ReplyAction = "*")]
        ProcessResult Send(string fileName, string senderEMail, byte[] data);

        /// <summary>Lists the ids of the messages held for a taxpayer (code as windows-1251 text).</summary>
        [OperationContract(Action = "http://govgate/GetMessages", ReplyAction = "*")]
        ProcessResult GetMessages(byte[] signedEDRPOU, out ArrayOfString messagesList);

        /// <summary>Returns one message by its id (windows-1251 text).</summary>
        [OperationContract(Action = "http://govgate/Receive", ReplyAction = "*")]
        ProcessResult Receive(byte[] signedMsgId, out string fileName, out byte[] messageData);
    }

    /// <summary>Result code of an operation, written by name.</summary>
    [DataContract(Name = "ProcessResult", Namespace = "http://govgate/")]
    public enum ProcessResult
    {
        /// <summary>Done.</summary>
        [EnumMember] SUCCESS,

        /// <summary>The sent file was not taken.</summary>
        [EnumMember] GATE_SEND_FAILED,
    }

    /// <summary>List of message ids.</summary>
    [CollectionDataContract(Name = "ArrayOfString", Namespace = "http://govgate/", ItemName = "string")]
    public class ArrayOfString : List<string>
    {
    }
}
