/*
 * Acts as a SOAP client for a remote sync service: each remote operation gets a blocking method
 * plus a Begin/End pair, all of which pack their arguments into an object array for Invoke or
 * BeginInvoke and cast the first returned element back to the declared type. Login is the one
 * operation sent without the AuthenticationTokenValue header. Every other call sends whatever
 * token object that field holds at the moment of the call, and Login does not fill that field
 * itself. The method names describe begin, chunk and end steps for uploads and downloads, but each
 * call is an independent request and nothing here enforces that order. The data classes at the end
 * are XML-serialized in the service namespace and share the ValueType base, which registers them
 * with the serializer.
 */
namespace SyncUpdate.SyncService
{
	using System;
	using System.Web.Services;
	using System.Diagnostics;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	using System.ComponentModel;
	
	
	
	/// <summary>
	/// DebuggerStepThrough makes the debugger step over these method bodies, and WebServiceBinding
	/// names the SOAP binding that every SoapDocumentMethod below belongs to. XmlInclude(ValueType)
	/// makes the serializer aware of the ValueType family, so SyncFile, SyncGroup and
	/// SyncFileVersion objects can be read from and written to messages.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="SyncServiceSoap", Namespace="http://sync2.syncvendor.example/SyncService")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ValueType))]
	public class SyncService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        		
		/// <summary>
		/// This is the member that each SoapHeaderAttribute("AuthenticationTokenValue") names, so
		/// the string there must match this field's name exactly. With the attribute's default
		/// direction the header is only sent in requests, so responses never overwrite this field.
		/// </summary>
		public AuthenticationToken AuthenticationTokenValue;
		
		public SyncService() {
			// The endpoint is fixed when the object is built, and callers can reassign Url before
			// the first call to target another server.
			this.Url = "http://sync2.syncvendor.example/syncservice/syncservice.asmx";
		}
		
		/// <summary>
		/// Login has no SoapHeader attribute, so it works before any token exists. Wrapped and
		/// Literal mean the parameters travel as child elements of one Login element, named after
		/// the parameters.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/Login", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string Login(string registrationKey, string licenseKey) {
			// The string passed to Invoke must equal the name of this attributed method, because
			// Invoke looks up the message layout by that name. The array must list the arguments
			// in signature order. A SOAP fault from the server comes back as a thrown exception,
			// not as a result.
			object[] results = this.Invoke("Login", new object[] {
                                                                     registrationKey,
                                                                     licenseKey});
			// Element 0 of the results always holds the return value, and out parameters follow it
			// in later slots.
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Starts the same request as Login without blocking. The callback and state are handed
		/// straight to BeginInvoke.
		/// </summary>
		public System.IAsyncResult BeginLogin(string registrationKey, string licenseKey, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("Login", new object[] {
                                                              registrationKey,
                                                              licenseKey}, callback, asyncState);
		}
		
		/// <summary>
		/// Must receive the IAsyncResult returned by BeginLogin. It waits for completion and
		/// rethrows any failure from the call before the cast.
		/// </summary>
		public string EndLogin(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// From here on, every synchronous operation carries the token header and the same
		/// Wrapped/Literal message style.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/Log", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public void Log(int iParam1, string sParam2) {
			// The operation returns nothing, so the results from Invoke are discarded, but a
			// server fault still throws here.
			this.Invoke("Log", new object[] {
                                                iParam1,
                                                sParam2});
		}
		
		public System.IAsyncResult BeginLog(int iParam1, string sParam2, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("Log", new object[] {
                                                            iParam1,
                                                            sParam2}, callback, asyncState);
		}
		
		/// <summary>
		/// Still needs to be called: it completes the call and rethrows any fault, even though
		/// there is no value to return.
		/// </summary>
		public void EndLog(System.IAsyncResult asyncResult) {
			this.EndInvoke(asyncResult);
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/Disconnect", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public void Disconnect(bool bSyncSuccessful) {
			// The single bool is sent as it stands. Its meaning is decided by the server.
			this.Invoke("Disconnect", new object[] {
                                                       bSyncSuccessful});
		}
		
		public System.IAsyncResult BeginDisconnect(bool bSyncSuccessful, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("Disconnect", new object[] {
                                                                   bSyncSuccessful}, callback, asyncState);
		}
		
		public void EndDisconnect(System.IAsyncResult asyncResult) {
			this.EndInvoke(asyncResult);
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/GetUserName", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string GetUserName() {
			// An operation with no parameters sends an empty array, not null.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/GetGroups", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncGroup[] GetGroups() {
			// The cast expects the response element to deserialize as a SyncGroup array, so a
			// mismatched response fails here with an invalid cast.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/CreateBinaryFile", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile CreateBinaryFile(string fileName, string localPath, bool isCompressed) {
			// The server builds the returned SyncFile. Only the name, path and compression flag
			// travel in the request.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/DeleteBinaryFile", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool DeleteBinaryFile(SyncFile file) {
			// The whole SyncFile is serialized into the request, so every public field of the
			// argument is sent, not just an identifier.
			object[] results = this.Invoke("DeleteBinaryFile", new object[] {
                                                                                file});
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/ChangeLocalPath", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile ChangeLocalPath(SyncFile file, string fullPath) {
			// The result is a separate SyncFile read from the response. The fields of the argument
			// object are not updated by this call, so callers must use the returned instance.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/ChangeFileCompression", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile ChangeFileCompression(SyncFile file, bool compressed) {
			// As with ChangeLocalPath, the changed state comes back only in the returned object.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/GrantGroupFileAccess", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public void GrantGroupFileAccess(SyncFile file, SyncGroup group) {
			// Returns nothing. Success shows only as the absence of an exception.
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
		/// The remote operation is itself called BeginFileUpload. Its synchronous method therefore
		/// carries that name, and its asynchronous pair becomes BeginBeginFileUpload and
		/// EndBeginFileUpload.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/BeginFileUpload", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile BeginFileUpload(SyncFile file) {
			object[] results = this.Invoke("BeginFileUpload", new object[] {
                                                                               file});
			return ((SyncFile)(results[0]));
		}
		
		/// <summary>
		/// This is the asynchronous start of the BeginFileUpload operation. Do not confuse it with
		/// the BeginFileUpload overload that takes a byte array.
		/// </summary>
		public System.IAsyncResult BeginBeginFileUpload(SyncFile file, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("BeginFileUpload", new object[] {
                                                                       file}, callback, asyncState);
		}
		
		public SyncFile EndBeginFileUpload(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((SyncFile)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/FileUpload", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile FileUpload(SyncFile file, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] bytes) {
			object[] results = this.Invoke("FileUpload", new object[] {
                                                                          file,
                                                                          bytes});
			return ((SyncFile)(results[0]));
		}
		
		/// <summary>
		/// This overload starts the FileUpload operation asynchronously. It differs from the
		/// synchronous BeginFileUpload(SyncFile) only by its parameter list.
		/// </summary>
		public System.IAsyncResult BeginFileUpload(SyncFile file, byte[] bytes, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("FileUpload", new object[] {
                                                                   file,
                                                                   bytes}, callback, asyncState);
		}
		
		/// <summary>
		/// This completes an asynchronous FileUpload. The overload taking a SyncFile is instead the
		/// synchronous EndFileUpload operation.
		/// </summary>
		public SyncFile EndFileUpload(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((SyncFile)(results[0]));
		}
		
		/// <summary>
		/// This is the synchronous call for the remote EndFileUpload operation. Overload resolution
		/// on the argument type decides between it and the IAsyncResult completion above.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/EndFileUpload", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile EndFileUpload(SyncFile file) {
			object[] results = this.Invoke("EndFileUpload", new object[] {
                                                                             file});
			return ((SyncFile)(results[0]));
		}
		
		/// <summary>
		/// These are the asynchronous pair for the EndFileUpload operation, hence the doubled
		/// prefixes.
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
		/// This follows the same naming pattern as the upload: the synchronous method for the
		/// BeginFileDownload operation, paired with BeginBeginFileDownload and
		/// EndBeginFileDownload.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/BeginFileDownload", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile BeginFileDownload(SyncFile file) {
			object[] results = this.Invoke("BeginFileDownload", new object[] {
                                                                                 file});
			return ((SyncFile)(results[0]));
		}
		
		public System.IAsyncResult BeginBeginFileDownload(SyncFile file, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("BeginFileDownload", new object[] {
                                                                         file}, callback, asyncState);
		}
		
		public SyncFile EndBeginFileDownload(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((SyncFile)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/FileDownload", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
		public byte[] FileDownload(SyncFile file, int sequence) {
			object[] results = this.Invoke("FileDownload", new object[] {
                                                                            file,
                                                                            sequence});
			return ((byte[])(results[0]));
		}
		
		/// <summary>
		/// This overload starts the FileDownload operation asynchronously. The version taking only
		/// a SyncFile is the separate BeginFileDownload operation.
		/// </summary>
		public System.IAsyncResult BeginFileDownload(SyncFile file, int sequence, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("FileDownload", new object[] {
                                                                     file,
                                                                     sequence}, callback, asyncState);
		}
		
		/// <summary>
		/// This completes an asynchronous FileDownload and returns the chunk bytes. The overload
		/// taking a SyncFile is the EndFileDownload operation.
		/// </summary>
		public byte[] EndFileDownload(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((byte[])(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/FileDownloadWithChk", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
		public byte[] FileDownloadWithChk(SyncFile file, int sequence, out byte chk) {
			object[] results = this.Invoke("FileDownloadWithChk", new object[] {
                                                                                   file,
                                                                                   sequence});
			// The byte value from the response sits in the second result slot, after the return
			// value in slot 0. It is assigned before the return, as an out parameter requires.
			chk = ((byte)(results[1]));
			return ((byte[])(results[0]));
		}
		
		/// <summary>
		/// This has no out parameter, because the extra byte only exists once the call completes.
		/// EndFileDownloadWithChk delivers it.
		/// </summary>
		public System.IAsyncResult BeginFileDownloadWithChk(SyncFile file, int sequence, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("FileDownloadWithChk", new object[] {
                                                                            file,
                                                                            sequence}, callback, asyncState);
		}
		
		/// <summary>
		/// It reads the same two result slots as the synchronous version, in the same order.
		/// </summary>
		public byte[] EndFileDownloadWithChk(System.IAsyncResult asyncResult, out byte chk) {
			object[] results = this.EndInvoke(asyncResult);
			chk = ((byte)(results[1]));
			return ((byte[])(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/EndFileDownload", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile EndFileDownload(SyncFile file) {
			object[] results = this.Invoke("EndFileDownload", new object[] {
                                                                               file});
			return ((SyncFile)(results[0]));
		}
		
		/// <summary>
		/// This is the asynchronous pair for the EndFileDownload operation.
		/// </summary>
		public System.IAsyncResult BeginEndFileDownload(SyncFile file, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("EndFileDownload", new object[] {
                                                                       file}, callback, asyncState);
		}
		
		public SyncFile EndEndFileDownload(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((SyncFile)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/GetFileModifyDate", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile GetFileModifyDate(SyncFile file) {
			// It returns a whole SyncFile, not a date value. ModifyDate is the date field that
			// SyncFile carries.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/GetBinaryFileList", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFile[] GetBinaryFileList() {
			// Takes no arguments, so the list depends only on the token in the header.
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
		
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationTokenValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sync2.syncvendor.example/SyncService/GetBinaryFileVersions", RequestNamespace="http://sync2.syncvendor.example/SyncService", ResponseNamespace="http://sync2.syncvendor.example/SyncService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public SyncFileVersion[] GetBinaryFileVersions(int[] aiFileIDs) {
			// The whole int array is sent as one parameter element. The proxy itself sets no size
			// limit.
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
	/// Deriving from SoapHeader is what lets an instance of this class be sent as a header through
	/// the SoapHeaderAttribute members above.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.syncvendor.example/SyncService")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://sync2.syncvendor.example/SyncService", IsNullable=false)]
	public class AuthenticationToken : System.Web.Services.Protocols.SoapHeader {
		
		/// <summary>
		/// This single string is the header's only content. It is sent exactly as the caller set
		/// it.
		/// </summary>
		public string InnerToken;
	}
	
	/// <summary>
	/// Inside this namespace, an unqualified ValueType means this class, not System.ValueType,
	/// because types in the enclosing namespace take precedence over using directives. The
	/// XmlInclude attributes list its three subclasses, so the serializer can recognize them when a
	/// message is typed as ValueType.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.syncvendor.example/SyncService")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFile))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFileVersion))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncGroup))]
	public class ValueType {
	}
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.syncvendor.example/SyncService")]
	public class SyncGroup : ValueType {
		
		public int GroupID;
		
		public string GroupName;
	}
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.syncvendor.example/SyncService")]
	public class SyncFileVersion : ValueType {
		
		public int Major;
		
		public int Minor;
		
		public int Build;
		
		public int Revision;
	}
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.syncvendor.example/SyncService")]
	public class SyncFile : ValueType {
		
		public int FileID;
		
		public int GroupID;
		
		public string FullPath;
		
		public string FileName;
		
		public string LocalPath;
		
		public string GroupName;
		
		/// <summary>
		/// Because Size is an int, it cannot represent more than 2,147,483,647.
		/// </summary>
		public int Size;
		
		public int Sequences;
		
		/// <summary>
		/// Being a value type, this field is always serialized and holds DateTime.MinValue when
		/// nothing has set it.
		/// </summary>
		public System.DateTime ModifyDate;
		
		public bool IsCompressed;
		
		public bool IsOwner;
		
		public SyncFileStatus Status;
		
		public string[] FileGroupNames;
		
		public bool PathMayRequireGroupName;
	}
}
