namespace AltaLia.Prro.Soap {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Message", Namespace="http://govgate/")]
    public class Message {
        private byte[] bodyField;
        private string fileNameField;
        private string idField;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public byte[] body {
            get {
                return this.bodyField;
            }
            set {
                this.bodyField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string fileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        public Message() {
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class SendRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string fileName;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string senderEMail;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] data;
        public SendRequestBody() {
        }
        public SendRequestBody(string fileName, string senderEMail, byte[] data) {
            this.fileName = fileName;
            this.senderEMail = senderEMail;
            this.data = data;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class GetMessagesResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AltaLia.Prro.Soap.ProcessResult GetMessagesResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public AltaLia.Prro.Soap.ArrayOfString messagesList;
        public GetMessagesResponseBody() {
        }
        public GetMessagesResponseBody(AltaLia.Prro.Soap.ProcessResult GetMessagesResult, AltaLia.Prro.Soap.ArrayOfString messagesList) {
            this.GetMessagesResult = GetMessagesResult;
            this.messagesList = messagesList;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class GetMessagesExRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] signedEDRPOU;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string senderEmail;
        public GetMessagesExRequestBody() {
        }
        public GetMessagesExRequestBody(byte[] signedEDRPOU, string senderEmail) {
            this.signedEDRPOU = signedEDRPOU;
            this.senderEmail = senderEmail;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class GetMessagesExResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AltaLia.Prro.Soap.ProcessResult GetMessagesExResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public AltaLia.Prro.Soap.ArrayOfString messagesList;
        public GetMessagesExResponseBody() {
        }
        public GetMessagesExResponseBody(AltaLia.Prro.Soap.ProcessResult GetMessagesExResult, AltaLia.Prro.Soap.ArrayOfString messagesList) {
            this.GetMessagesExResult = GetMessagesExResult;
            this.messagesList = messagesList;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class ReceiveResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AltaLia.Prro.Soap.ProcessResult ReceiveResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string fileName;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] messageData;
        public ReceiveResponseBody() {
        }
        public ReceiveResponseBody(AltaLia.Prro.Soap.ProcessResult ReceiveResult, string fileName, byte[] messageData) {
            this.ReceiveResult = ReceiveResult;
            this.fileName = fileName;
            this.messageData = messageData;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class ReceiveAllRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] signedEmail;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public byte needDelete;
        public ReceiveAllRequestBody() {
        }
        public ReceiveAllRequestBody(byte[] signedEmail, byte needDelete) {
            this.signedEmail = signedEmail;
            this.needDelete = needDelete;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://govgate/")]
    public class ReceiveAllResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AltaLia.Prro.Soap.ProcessResult ReceiveAllResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.Generic.List<AltaLia.Prro.Soap.Message> messages;
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public byte complete;
        public ReceiveAllResponseBody() {
        }
        public ReceiveAllResponseBody(AltaLia.Prro.Soap.ProcessResult ReceiveAllResult, System.Collections.Generic.List<AltaLia.Prro.Soap.Message> messages, byte complete) {
            this.ReceiveAllResult = ReceiveAllResult;
            this.messages = messages;
            this.complete = complete;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class GateSoapClient : System.ServiceModel.ClientBase<AltaLia.Prro.Soap.GateSoap>, AltaLia.Prro.Soap.GateSoap {
        
        public GateSoapClient(GateSoapClient.EndpointConfiguration endpointConfiguration) : 
                base(GateSoapClient.GetBindingForEndpoint(endpointConfiguration), GateSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public GateSoapClient() : 
                base(GateSoapClient.GetBindingForEndpoint(GateSoapClient.EndpointConfiguration.GateSoap), GateSoapClient.GetEndpointAddress(GateSoapClient.EndpointConfiguration.GateSoap)) {
            this.Endpoint.Name = EndpointConfiguration.GateSoap.ToString();
        }
        
        public GateSoapClient(GateSoapClient.EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(GateSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public GateSoapClient(GateSoapClient.EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(GateSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public GateSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.SendResponse> AltaLia.Prro.Soap.GateSoap.SendAsync(AltaLia.Prro.Soap.SendRequest request) {
            return base.Channel.SendAsync(request);
        }
        
        public System.Threading.Tasks.Task<AltaLia.Prro.Soap.SendResponse> SendAsync(string fileName, string senderEMail, byte[] data) {
            AltaLia.Prro.Soap.SendRequest inValue = new AltaLia.Prro.Soap.SendRequest();
            inValue.Body = new AltaLia.Prro.Soap.SendRequestBody();
            inValue.Body.fileName = fileName;
            inValue.Body.senderEMail = senderEMail;
            inValue.Body.data = data;
            return ((AltaLia.Prro.Soap.GateSoap)(this)).SendAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.GetMessagesResponse> AltaLia.Prro.Soap.GateSoap.GetMessagesAsync(AltaLia.Prro.Soap.GetMessagesRequest request) {
            return base.Channel.GetMessagesAsync(request);
        }
        
        public System.Threading.Tasks.Task<AltaLia.Prro.Soap.GetMessagesResponse> GetMessagesAsync(byte[] signedEDRPOU) {
            AltaLia.Prro.Soap.GetMessagesRequest inValue = new AltaLia.Prro.Soap.GetMessagesRequest();
            inValue.Body = new AltaLia.Prro.Soap.GetMessagesRequestBody();
            inValue.Body.signedEDRPOU = signedEDRPOU;
            return ((AltaLia.Prro.Soap.GateSoap)(this)).GetMessagesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.GetMessagesExResponse> AltaLia.Prro.Soap.GateSoap.GetMessagesExAsync(AltaLia.Prro.Soap.GetMessagesExRequest request) {
            return base.Channel.GetMessagesExAsync(request);
        }
        
        public System.Threading.Tasks.Task<AltaLia.Prro.Soap.GetMessagesExResponse> GetMessagesExAsync(byte[] signedEDRPOU, string senderEmail) {
            AltaLia.Prro.Soap.GetMessagesExRequest inValue = new AltaLia.Prro.Soap.GetMessagesExRequest();
            inValue.Body = new AltaLia.Prro.Soap.GetMessagesExRequestBody();
            inValue.Body.signedEDRPOU = signedEDRPOU;
            inValue.Body.senderEmail = senderEmail;
            return ((AltaLia.Prro.Soap.GateSoap)(this)).GetMessagesExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.ReceiveResponse> AltaLia.Prro.Soap.GateSoap.ReceiveAsync(AltaLia.Prro.Soap.ReceiveRequest request) {
            return base.Channel.ReceiveAsync(request);
        }
        
        public System.Threading.Tasks.Task<AltaLia.Prro.Soap.ReceiveResponse> ReceiveAsync(byte[] signedMsgId) {
            AltaLia.Prro.Soap.ReceiveRequest inValue = new AltaLia.Prro.Soap.ReceiveRequest();
            inValue.Body = new AltaLia.Prro.Soap.ReceiveRequestBody();
            inValue.Body.signedMsgId = signedMsgId;
            return ((AltaLia.Prro.Soap.GateSoap)(this)).ReceiveAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.ReceiveAllResponse> AltaLia.Prro.Soap.GateSoap.ReceiveAllAsync(AltaLia.Prro.Soap.ReceiveAllRequest request) {
            return base.Channel.ReceiveAllAsync(request);
        }
        
        public System.Threading.Tasks.Task<AltaLia.Prro.Soap.ReceiveAllResponse> ReceiveAllAsync(byte[] signedEmail, byte needDelete) {
            AltaLia.Prro.Soap.ReceiveAllRequest inValue = new AltaLia.Prro.Soap.ReceiveAllRequest();
            inValue.Body = new AltaLia.Prro.Soap.ReceiveAllRequestBody();
            inValue.Body.signedEmail = signedEmail;
            inValue.Body.needDelete = needDelete;
            return ((AltaLia.Prro.Soap.GateSoap)(this)).ReceiveAllAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AltaLia.Prro.Soap.DeleteResponse> AltaLia.Prro.Soap.GateSoap.DeleteAsync(AltaLia.Prro.Soap.DeleteRequest request) {
            return base.Channel.DeleteAsync(request);
        }
        
        public System.Threading.Tasks.Task<AltaLia.Prro.Soap.DeleteResponse> DeleteAsync(byte[] signedMsgId) {
            AltaLia.Prro.Soap.DeleteRequest inValue = new AltaLia.Prro.Soap.DeleteRequest();
            inValue.Body = new AltaLia.Prro.Soap.DeleteRequestBody();
            inValue.Body.signedMsgId = signedMsgId;
            return ((AltaLia.Prro.Soap.GateSoap)(this)).DeleteAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.GateSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.GateSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.GateSoap)) {
                return new System.ServiceModel.EndpointAddress("http://soap.tax.gov.ua/WebSrvGate/gate.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.GateSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://soap.tax.gov.ua/WebSrvGate/gate.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            GateSoap,
            
            GateSoap12,
        }
    }
}
