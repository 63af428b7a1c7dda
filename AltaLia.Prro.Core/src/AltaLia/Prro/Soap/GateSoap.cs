namespace AltaLia.Prro.Soap {
    /// <summary>
    /// Service contract of the tax office's SOAP gate (namespace http://govgate/).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://govgate/", ConfigurationName="AltaLia.Prro.Soap.GateSoap")]
    public interface GateSoap {
        /// <summary>Sends one report file to the gate.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://govgate/Send", ReplyAction="*")]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.SendResponse> SendAsync(AltaLia.Prro.Soap.SendRequest request);
        /// <summary>Lists the ids of the messages waiting for a taxpayer.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://govgate/GetMessages", ReplyAction="*")]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.GetMessagesResponse> GetMessagesAsync(AltaLia.Prro.Soap.GetMessagesRequest request);
        /// <summary>Lists the ids of the messages waiting for a taxpayer and e-mail.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://govgate/GetMessagesEx", ReplyAction="*")]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.GetMessagesExResponse> GetMessagesExAsync(AltaLia.Prro.Soap.GetMessagesExRequest request);
        /// <summary>Returns one message by its id.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://govgate/Receive", ReplyAction="*")]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.ReceiveResponse> ReceiveAsync(AltaLia.Prro.Soap.ReceiveRequest request);
        /// <summary>Returns all waiting messages.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://govgate/ReceiveAll", ReplyAction="*")]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.ReceiveAllResponse> ReceiveAllAsync(AltaLia.Prro.Soap.ReceiveAllRequest request);
        /// <summary>Deletes one message by its id.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://govgate/Delete", ReplyAction="*")]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.DeleteResponse> DeleteAsync(AltaLia.Prro.Soap.DeleteRequest request);
    }
    /// <summary>
    /// Result code of a gate operation, written by name on the wire.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProcessResult", Namespace="http://govgate/")]
    public enum ProcessResult {
        /// <summary>The operation succeeded.</summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUCCESS,
        /// <summary>The gate could not take the sent file.</summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GATE_SEND_FAILED,
    }
    /// <summary>
    /// List of message ids.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfString", Namespace="http://govgate/", ItemName="string")]
    public class ArrayOfString : System.Collections.Generic.List<string> {
    }
    /// <summary>Request of the Send operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Send", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.SendRequestBody Body;
        public SendRequest() {
        }
        public SendRequest(AltaLia.Prro.Soap.SendRequestBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Response of the Send operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendResponse", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.SendResponseBody Body;
        public SendResponse() {
        }
        public SendResponse(AltaLia.Prro.Soap.SendResponseBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Body of the Send response.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class SendResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AltaLia.Prro.Soap.ProcessResult SendResult;
        public SendResponseBody() {
        }
        public SendResponseBody(AltaLia.Prro.Soap.ProcessResult SendResult) {
            this.SendResult = SendResult;
        }
    }
    /// <summary>Request of the GetMessages operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetMessagesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessages", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.GetMessagesRequestBody Body;
        public GetMessagesRequest() {
        }
        public GetMessagesRequest(AltaLia.Prro.Soap.GetMessagesRequestBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Body of the GetMessages request.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class GetMessagesRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] signedEDRPOU;
        public GetMessagesRequestBody() {
        }
        public GetMessagesRequestBody(byte[] signedEDRPOU) {
            this.signedEDRPOU = signedEDRPOU;
        }
    }
    /// <summary>Response of the GetMessages operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetMessagesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessagesResponse", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.GetMessagesResponseBody Body;
        public GetMessagesResponse() {
        }
        public GetMessagesResponse(AltaLia.Prro.Soap.GetMessagesResponseBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Request of the GetMessagesEx operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetMessagesExRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessagesEx", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.GetMessagesExRequestBody Body;
        public GetMessagesExRequest() {
        }
        public GetMessagesExRequest(AltaLia.Prro.Soap.GetMessagesExRequestBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Response of the GetMessagesEx operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetMessagesExResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessagesExResponse", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.GetMessagesExResponseBody Body;
        public GetMessagesExResponse() {
        }
        public GetMessagesExResponse(AltaLia.Prro.Soap.GetMessagesExResponseBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Request of the Receive operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReceiveRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Receive", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.ReceiveRequestBody Body;
        public ReceiveRequest() {
        }
        public ReceiveRequest(AltaLia.Prro.Soap.ReceiveRequestBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Body of the Receive request.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class ReceiveRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] signedMsgId;
        public ReceiveRequestBody() {
        }
        public ReceiveRequestBody(byte[] signedMsgId) {
            this.signedMsgId = signedMsgId;
        }
    }
    /// <summary>Response of the Receive operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReceiveResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReceiveResponse", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.ReceiveResponseBody Body;
        public ReceiveResponse() {
        }
        public ReceiveResponse(AltaLia.Prro.Soap.ReceiveResponseBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Request of the ReceiveAll operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReceiveAllRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReceiveAll", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.ReceiveAllRequestBody Body;
        public ReceiveAllRequest() {
        }
        public ReceiveAllRequest(AltaLia.Prro.Soap.ReceiveAllRequestBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Response of the ReceiveAll operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReceiveAllResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReceiveAllResponse", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.ReceiveAllResponseBody Body;
        public ReceiveAllResponse() {
        }
        public ReceiveAllResponse(AltaLia.Prro.Soap.ReceiveAllResponseBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Request of the Delete operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Delete", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.DeleteRequestBody Body;
        public DeleteRequest() {
        }
        public DeleteRequest(AltaLia.Prro.Soap.DeleteRequestBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Body of the Delete request.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class DeleteRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] signedMsgId;
        public DeleteRequestBody() {
        }
        public DeleteRequestBody(byte[] signedMsgId) {
            this.signedMsgId = signedMsgId;
        }
    }
    /// <summary>Response of the Delete operation.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteResponse", Namespace="http://govgate/", Order=0)]
        public AltaLia.Prro.Soap.DeleteResponseBody Body;
        public DeleteResponse() {
        }
        public DeleteResponse(AltaLia.Prro.Soap.DeleteResponseBody Body) {
            this.Body = Body;
        }
    }
    /// <summary>Body of the Delete response.</summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class DeleteResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AltaLia.Prro.Soap.ProcessResult DeleteResult;
        public DeleteResponseBody() {
        }
        public DeleteResponseBody(AltaLia.Prro.Soap.ProcessResult DeleteResult) {
            this.DeleteResult = DeleteResult;
        }
    }
}
