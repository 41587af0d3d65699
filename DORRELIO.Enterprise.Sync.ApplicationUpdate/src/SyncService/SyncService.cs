/*
 * Wraps a SOAP web service as a typed client: each public method names one service operation,
 * packs its arguments into an object array, and lets the inherited SoapHttpClientProtocol
 * serialize them to XML, POST them to Url, and turn the reply back into an object array whose
 * element 0 is the return value and whose later elements are out values. Every operation except
 * Login also sends the AuthenticationTokenValue field as a SOAP header, so that field is the one
 * piece of state the calls share. Each operation has a blocking form and a Begin/End pair. In the
 * pair, Begin starts the call and returns an IAsyncResult, and the matching End must receive that
 * same IAsyncResult to get the result or rethrow the failure. The classes below the client are the
 * XML shapes of headers, groups, files and versions that travel in those messages.
 */
namespace DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;

    /// <summary>
    /// The attributes tell the debugger to step over these members and bind the class to the
    /// SyncServiceSoap binding. The XmlInclude of ValueType lets the serializer reach SyncFile,
    /// SyncFileVersion and SyncGroup through that base class. Service faults surface as exceptions
    /// from Invoke or EndInvoke rather than as return values.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SyncServiceSoap", Namespace="http://sync2.vendor.example/SyncService")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ValueType))]
    public class SyncService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Every method marked with SoapHeaderAttribute("AuthenticationTokenValue") sends whatever
        /// this field holds at call time as a header. Nothing in this class assigns it, so the
        /// caller must set it before those calls. The caller must also keep it unchanged while
        /// asynchronous calls that depend on it are still pending.
        /// </summary>
        public AuthenticationToken AuthenticationTokenValue;
        
        /// <summary>
        /// The default endpoint is fixed here, but Url can be reassigned before any call to point
        /// the same client at another server.
        /// </summary>
        public SyncService() {
            this.Url = "http://sync2.vendor.example/syncservice/syncservice.asmx";
        }

        /// <summary>
        /// This is the only operation without the token header, so it can run before
        /// AuthenticationTokenValue holds anything. The returned string is handed back unchanged
        /// and is not stored in the header by this class.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/Login", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Login(string registrationKey, string licenseKey) {
            // Invoke blocks until the response arrives or the inherited Timeout expires. The
            // argument order in the array must match the parameter order of the method, because
            // the serializer maps them by position.
            object[] results = this.Invoke("Login", new object[] {
                        registrationKey,
                        licenseKey});
            // In wrapped document style the single return element comes back as results[0]. A
            // reply of a different type would make this cast throw InvalidCastException.
            return ((string)(results[0]));
        }

        /// <summary>
        /// Returns at once. The callback runs when the reply is in, and EndLogin must then be
        /// called with the same IAsyncResult to read the string or to see any exception.
        /// </summary>
        public System.IAsyncResult BeginLogin(string registrationKey, string licenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Login", new object[] {
                        registrationKey,
                        licenseKey}, callback, asyncState);
        }

        /// <summary>
        /// Blocks if the call has not finished yet, and rethrows here any fault or transport error
        /// from the asynchronous call.
        /// </summary>
        public string EndLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <summary>
        /// The parameter names iParam1 and sParam2 are also the XML element names in the request,
        /// so renaming them changes the message the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/Log", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public void Log(int iParam1, string sParam2) {
            // The operation returns nothing, so the result array from Invoke is discarded; a fault
            // still throws.
            this.Invoke("Log", new object[] {
                        iParam1,
                        sParam2});
        }

        /// <summary>
        /// Same packing as Log, but non-blocking; EndLog completes it.
        /// </summary>
        public System.IAsyncResult BeginLog(int iParam1, string sParam2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Log", new object[] {
                        iParam1,
                        sParam2}, callback, asyncState);
        }

        /// <summary>
        /// Has no value to return, but it must still be called so that any failure of the logged
        /// call is observed.
        /// </summary>
        public void EndLog(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        /// <summary>
        /// Sends a single flag with the token header; nothing returns, and the token field is left
        /// untouched afterwards.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/Disconnect", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public void Disconnect(bool bSyncSuccessful) {
            this.Invoke("Disconnect", new object[] {
                        bSyncSuccessful});
        }

        /// <summary>
        /// Non-blocking form of Disconnect; EndDisconnect with the same IAsyncResult finishes it.
        /// </summary>
        public System.IAsyncResult BeginDisconnect(bool bSyncSuccessful, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Disconnect", new object[] {
                        bSyncSuccessful}, callback, asyncState);
        }

        public void EndDisconnect(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        /// <summary>
        /// An empty argument array is sent because the operation takes no parameters; the identity
        /// comes only from the header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/GetUserName", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public string GetUserName() {
            object[] results = this.Invoke("GetUserName", new object[0]);
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetUserName(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserName", new object[0], callback, asyncState);
        }

        public string EndGetUserName(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <summary>
        /// Returns the groups as deserialized SyncGroup objects. Their GroupID and GroupName can
        /// later be passed back, for example to GrantGroupFileAccess.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/GetGroups", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncGroup[] GetGroups() {
            // The whole array arrives in element 0. The cast to SyncGroup[] depends on the
            // XmlInclude chain that registers SyncGroup.
            object[] results = this.Invoke("GetGroups", new object[0]);
            return ((SyncGroup[])(results[0]));
        }

        public System.IAsyncResult BeginGetGroups(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGroups", new object[0], callback, asyncState);
        }

        public SyncGroup[] EndGetGroups(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncGroup[])(results[0]));
        }

        /// <summary>
        /// The service answers with a SyncFile record describing the new entry. This is the object
        /// to pass to later upload, move or delete calls, since it carries the FileID assigned by
        /// the service.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/CreateBinaryFile", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile CreateBinaryFile(string fileName, string localPath, bool isCompressed) {
            object[] results = this.Invoke("CreateBinaryFile", new object[] {
                        fileName,
                        localPath,
                        isCompressed});
            return ((SyncFile)(results[0]));
        }
        
        public System.IAsyncResult BeginCreateBinaryFile(string fileName, string localPath, bool isCompressed, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateBinaryFile", new object[] {
                        fileName,
                        localPath,
                        isCompressed}, callback, asyncState);
        }
        
        public SyncFile EndCreateBinaryFile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Sends the whole SyncFile record, not just its id, and returns the service's bool
        /// verdict.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/DeleteBinaryFile", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public bool DeleteBinaryFile(SyncFile file) {
            object[] results = this.Invoke("DeleteBinaryFile", new object[] {
                        file});
            // An unboxing cast: the reply element must deserialize to a bool or this line throws.
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginDeleteBinaryFile(SyncFile file, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteBinaryFile", new object[] {
                        file}, callback, asyncState);
        }
        
        public bool EndDeleteBinaryFile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// The argument object is only serialized, not altered; the updated record is the returned
        /// SyncFile, so callers should replace their copy with it.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/ChangeLocalPath", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile ChangeLocalPath(SyncFile file, string fullPath) {
            object[] results = this.Invoke("ChangeLocalPath", new object[] {
                        file,
                        fullPath});
            return ((SyncFile)(results[0]));
        }
        
        public System.IAsyncResult BeginChangeLocalPath(SyncFile file, string fullPath, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ChangeLocalPath", new object[] {
                        file,
                        fullPath}, callback, asyncState);
        }
        
        public SyncFile EndChangeLocalPath(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Like ChangeLocalPath, the new state of the file arrives only in the returned object.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/ChangeFileCompression", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile ChangeFileCompression(SyncFile file, bool compressed) {
            object[] results = this.Invoke("ChangeFileCompression", new object[] {
                        file,
                        compressed});
            return ((SyncFile)(results[0]));
        }

        public System.IAsyncResult BeginChangeFileCompression(SyncFile file, bool compressed, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ChangeFileCompression", new object[] {
                        file,
                        compressed}, callback, asyncState);
        }

        public SyncFile EndChangeFileCompression(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Both the file and the group travel as full XML records; the operation returns nothing,
        /// so success shows only as the absence of an exception.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/GrantGroupFileAccess", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public void GrantGroupFileAccess(SyncFile file, SyncGroup group) {
            this.Invoke("GrantGroupFileAccess", new object[] {
                        file,
                        group});
        }
        
        public System.IAsyncResult BeginGrantGroupFileAccess(SyncFile file, SyncGroup group, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GrantGroupFileAccess", new object[] {
                        file,
                        group}, callback, asyncState);
        }
        
        public void EndGrantGroupFileAccess(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// This is the synchronous call for the service operation named BeginFileUpload, not an
        /// asynchronous method. Together with FileUpload and EndFileUpload it forms a start,
        /// chunks, finish sequence. This class keeps no state between those calls, so the caller
        /// must keep any order the service expects and pass along the SyncFile each step returns.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/BeginFileUpload", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile BeginFileUpload(SyncFile file) {
            object[] results = this.Invoke("BeginFileUpload", new object[] {
                        file});
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// The doubled prefix follows from the operation itself being named BeginFileUpload: this
        /// starts it asynchronously, and EndBeginFileUpload finishes it.
        /// </summary>
        public System.IAsyncResult BeginBeginFileUpload(SyncFile file, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("BeginFileUpload", new object[] {
                        file}, callback, asyncState);
        }
        
        public SyncFile EndBeginFileUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// The chunk is sent as base64 text inside the XML, so the message grows by about a third.
        /// For example, a 3000-byte chunk becomes 4000 characters, and a 3001-byte chunk becomes
        /// 4004 because of padding to a multiple of four.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/FileUpload", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile FileUpload(SyncFile file, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] bytes) {
            object[] results = this.Invoke("FileUpload", new object[] {
                        file,
                        bytes});
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Despite its name this is the asynchronous form of FileUpload, told apart from the
        /// synchronous BeginFileUpload(SyncFile) only by its extra byte[] and callback parameters.
        /// Overload resolution picks between them, so passing the wrong argument list silently
        /// calls the other operation.
        /// </summary>
        public System.IAsyncResult BeginFileUpload(SyncFile file, byte[] bytes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FileUpload", new object[] {
                        file,
                        bytes}, callback, asyncState);
        }
        
        public SyncFile EndFileUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// This is the synchronous call for the service operation EndFileUpload. It is not the
        /// completion of an asynchronous FileUpload; that is EndFileUpload(IAsyncResult) above,
        /// again separated only by parameter type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/EndFileUpload", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile EndFileUpload(SyncFile file) {
            object[] results = this.Invoke("EndFileUpload", new object[] {
                        file});
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start of the EndFileUpload operation; EndEndFileUpload completes it.
        /// </summary>
        public System.IAsyncResult BeginEndFileUpload(SyncFile file, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EndFileUpload", new object[] {
                        file}, callback, asyncState);
        }
        
        public SyncFile EndEndFileUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// This is the synchronous call for the service operation BeginFileDownload; its returned
        /// SyncFile opens the download sequence of BeginFileDownload, FileDownload per chunk, and
        /// EndFileDownload.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/BeginFileDownload", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile BeginFileDownload(SyncFile file) {
            object[] results = this.Invoke("BeginFileDownload", new object[] {
                        file});
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start of the BeginFileDownload operation, named with a doubled prefix for
        /// the same reason as BeginBeginFileUpload.
        /// </summary>
        public System.IAsyncResult BeginBeginFileDownload(SyncFile file, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("BeginFileDownload", new object[] {
                        file}, callback, asyncState);
        }
        
        public SyncFile EndBeginFileDownload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Fetches one chunk chosen by the sequence number; the base64 text in the reply is decoded
        /// back into raw bytes by the serializer.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/FileDownload", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] FileDownload(SyncFile file, int sequence) {
            object[] results = this.Invoke("FileDownload", new object[] {
                        file,
                        sequence});
            return ((byte[])(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of FileDownload. It shares its name with the synchronous
        /// BeginFileDownload(SyncFile) and differs only in the sequence, callback and state
        /// parameters.
        /// </summary>
        public System.IAsyncResult BeginFileDownload(SyncFile file, int sequence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FileDownload", new object[] {
                        file,
                        sequence}, callback, asyncState);
        }
        
        public byte[] EndFileDownload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <summary>
        /// Same chunk request as FileDownload, but the reply carries a second element that comes
        /// out through the chk out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/FileDownloadWithChk", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] FileDownloadWithChk(SyncFile file, int sequence, out byte chk) {
            object[] results = this.Invoke("FileDownloadWithChk", new object[] {
                        file,
                        sequence});
            // Out values follow the return value in the result array, so chk is read from
            // results[1]. It is an unboxing cast, which throws if that element is not a byte.
            chk = ((byte)(results[1]));
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginFileDownloadWithChk(SyncFile file, int sequence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FileDownloadWithChk", new object[] {
                        file,
                        sequence}, callback, asyncState);
        }
        
        /// <summary>
        /// The asynchronous pair can only hand back chk here, since BeginFileDownloadWithChk has no
        /// out parameter to fill.
        /// </summary>
        public byte[] EndFileDownloadWithChk(System.IAsyncResult asyncResult, out byte chk) {
            object[] results = this.EndInvoke(asyncResult);
            chk = ((byte)(results[1]));
            return ((byte[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/EndFileDownload", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile EndFileDownload(SyncFile file) {
            object[] results = this.Invoke("EndFileDownload", new object[] {
                        file});
            return ((SyncFile)(results[0]));
        }
        
        public System.IAsyncResult BeginEndFileDownload(SyncFile file, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EndFileDownload", new object[] {
                        file}, callback, asyncState);
        }
        
        public SyncFile EndEndFileDownload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Returns a whole SyncFile rather than a bare date; the caller reads ModifyDate from the
        /// returned record.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/GetFileModifyDate", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile GetFileModifyDate(SyncFile file) {
            object[] results = this.Invoke("GetFileModifyDate", new object[] {
                        file});
            return ((SyncFile)(results[0]));
        }
        
        public System.IAsyncResult BeginGetFileModifyDate(SyncFile file, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFileModifyDate", new object[] {
                        file}, callback, asyncState);
        }
        
        public SyncFile EndGetFileModifyDate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile)(results[0]));
        }
        
        /// <summary>
        /// Takes no arguments, so which files come back depends only on the identity in the token
        /// header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/GetBinaryFileList", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFile[] GetBinaryFileList() {
            object[] results = this.Invoke("GetBinaryFileList", new object[0]);
            return ((SyncFile[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetBinaryFileList(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBinaryFileList", new object[0], callback, asyncState);
        }
        
        public SyncFile[] EndGetBinaryFileList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFile[])(results[0]));
        }
        
        /// <summary>
        /// Sends an int array, serialized as repeated elements, and returns version records. How
        /// the results relate to the requested ids is decided by the service, not by this method.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.vendor.example/SyncService/GetBinaryFileVersions", RequestNamespace="http://sync2.vendor.example/SyncService", ResponseNamespace="http://sync2.vendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
        public SyncFileVersion[] GetBinaryFileVersions(int[] aiFileIDs) {
            object[] results = this.Invoke("GetBinaryFileVersions", new object[] {
                        aiFileIDs});
            return ((SyncFileVersion[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetBinaryFileVersions(int[] aiFileIDs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBinaryFileVersions", new object[] {
                        aiFileIDs}, callback, asyncState);
        }
        
        public SyncFileVersion[] EndGetBinaryFileVersions(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SyncFileVersion[])(results[0]));
        }
    }
    
    /// <summary>
    /// A header type deriving from SoapHeader. IsNullable=false means the root element is never
    /// written with xsi:nil, so a header object that is sent always appears as a real element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.vendor.example/SyncService")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://sync2.vendor.example/SyncService", IsNullable=false)]
    public class AuthenticationToken : System.Web.Services.Protocols.SoapHeader {
        
        /// <summary>
        /// The only content of the header; the client sends it exactly as set, with no encoding or
        /// checking.
        /// </summary>
        public string InnerToken;
    }
    
    /// <summary>
    /// Inside this namespace the name ValueType means this empty class, not System.ValueType,
    /// because a type in the enclosing namespace wins over one brought in by a using directive. Its
    /// XmlInclude list is what lets the serializer handle the three derived record types wherever
    /// ValueType is referenced.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFile))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFileVersion))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncGroup))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.vendor.example/SyncService")]
    public class ValueType {
    }
    
    /// <summary>
    /// A group as exchanged with the service; GroupID is what identifies it, and GroupName is for
    /// display.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.vendor.example/SyncService")]
    public class SyncGroup : ValueType {
        
        public int GroupID;
        
        public string GroupName;
    }
    
    /// <summary>
    /// The four parts read in order as Major.Minor.Build.Revision, so the values 2, 1, 0 and 5
    /// stand for version 2.1.0.5.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.vendor.example/SyncService")]
    public class SyncFileVersion : ValueType {
        
        public int Major;
        
        public int Minor;
        
        public int Build;
        
        public int Revision;
    }
    
    /// <summary>
    /// The file record passed to and from nearly every operation. Each public field becomes an XML
    /// element of the same name, so renaming or retyping a field changes the message format the
    /// service expects.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.vendor.example/SyncService")]
    public class SyncFile : ValueType {
        
        /// <summary>
        /// The service's identifier for the file; GetBinaryFileVersions takes these ids as its int
        /// array.
        /// </summary>
        public int FileID;
        
        public int GroupID;
        
        public string FullPath;
        
        public string FileName;
        
        public string LocalPath;
        
        public string GroupName;
        
        /// <summary>
        /// Stored as int, so the largest size it can express is 2147483647 bytes, just under 2 GB.
        /// </summary>
        public int Size;
        
        /// <summary>
        /// Sent and received as-is; this client never uses it to drive a loop over FileDownload or
        /// FileUpload calls.
        /// </summary>
        public int Sequences;
        
        /// <summary>
        /// DateTime is a value type, so this element is always written, even when the field was
        /// never set.
        /// </summary>
        public System.DateTime ModifyDate;
        
        public bool IsCompressed;
        
        public bool IsOwner;
        
        public SyncFileStatus Status;
        
        /// <summary>
        /// A null array is omitted from the XML, while an empty array is written with no items, so
        /// the service can tell the two apart.
        /// </summary>
        public string[] FileGroupNames;
        
        public bool PathMayRequireGroupName;
    }
}
