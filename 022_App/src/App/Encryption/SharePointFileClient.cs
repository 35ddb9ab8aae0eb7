/*
 * Drives document-library work against a SharePoint site over two channels. One is form-encoded
 * RPC posts that are built in requestBuilder, sent by SendRpcRequest and checked by
 * CheckRpcStatus. The other is SOAP calls assembled with BuildSoapResponsePath, SendEscapedRequest
 * and base.ExecuteRequest, whose XML reply is walked with L and ReadStringValue. The upload,
 * folder, check-in/out, remove, download, list, move, copy and version methods call EnsureLibrary
 * first, and the resolved library name it caches prefixes each document path. File content can
 * pass through a symmetric cipher, either staged in a temporary file or applied on a stream.
 * Settings and listing results are read and written by name through ResolveRequest, and connection
 * and transfer events go to an optional DocumentEventListener.
 */
namespace App.Encryption {
	using System;
	using System.Security.Cryptography;

	/// <summary>WSS document library client.</summary>
	internal sealed class SharePointFileClient : SharePointConnection {
		// mirror variables for properties
		private bool checkOutToLocal;
		/// <summary>
		/// When true, check-in and check-out go through the CheckInFile and CheckOutFile web
		/// service calls instead of RPC posts. Set through the UseSOAP option.
		/// </summary>
		private bool useSoap;
		/// <summary>
		/// While true (ApplyCredentials sets it so), listing sends a fixed order-by-ID query and
		/// ignores the text of the Query option.
		/// </summary>
		private bool includeOrderById;
		/// <summary>
		/// The constructor sets -1, which keeps the CheckinType parameter out of the SOAP check-in.
		/// Any other value is sent as its text.
		/// </summary>
		private int checkInType;
		/// <summary>
		/// Set only by the upload method just before its RPC call, so SendRpcRequest attaches the
		/// local file to that one request. SendRpcRequest clears it again in its finally block.
		/// </summary>
		private bool pendingUpload;
		/// <summary>
		/// Chooses how MapLibraryName builds a URL segment: by a GetListCollection lookup when
		/// true, or by dropping characters outside 0x01–0x80 when false. It also gates the mapping
		/// of the listing subfolder and of the copy/rename target folder.
		/// </summary>
		private bool resolveLibraryNames;
		/// <summary>
		/// When true, each listing clears and refills the document* columns, so the Document*
		/// options can be read by index afterwards.
		/// </summary>
		private bool storeDocumentList;
		/// <summary>
		/// Selector with values 0–9. LoadKeyAndIv uses it to pick key and IV sizes, CreateDecryptor
		/// to pick the decryptor class, and ApplyCipher reads it through GetAuthStatus.
		/// ApplyCredentials resets it to 0.
		/// </summary>
		private int encryptionAlgorithm;
		/// <summary>
		/// Status number parsed by the last CheckRpcStatus, or 0 when the reply has no status
		/// marker. It can only be read, through the RPCStatusCode option.
		/// </summary>
		private int rpcStatusCode;

		// variables for managing internal state.
		private DocumentEventListener listener = null;
		private TextBuffer libraryName = new TextBuffer();					//document lib
		private TextBuffer rawEntry = new TextBuffer();						//rawentry
		private TextBuffer subfolder = new TextBuffer();					//subfolder
		private TextBuffer pagingId = new TextBuffer();						//pagingID
		private TextBuffer scope = new TextBuffer();						//scope
		private TextBuffer docMetaInfo = new TextBuffer();					//doc metainfo
		private TextBuffer docComment = new TextBuffer();					//doc comment
		private TextBuffer rowLimit = new TextBuffer();						//row limit
		/// <summary>
		/// Cache of the mapped library name; an empty value means it is not resolved yet.
		/// AppendRequest empties it whenever the library name changes, so the next EnsureLibrary
		/// maps the name again.
		/// </summary>
		private TextBuffer resolvedLibraryName = new TextBuffer();			//libraryname
		private TextBuffer viewId = new TextBuffer();						//viewid
		/// <summary>
		/// Sent as the lastmodified parameter on the SOAP check-out.
		/// </summary>
		private TextBuffer lastModified = new TextBuffer();					//LastModifiedFileName
		private TextBuffer query = new TextBuffer();						//query
		/// <summary>
		/// Cleared and refilled by the version listing ReadStringValue(remoteFile) and handed out
		/// by ValidateSiteUrl.
		/// </summary>
		private PairCollection versions = new PairCollection();				//All versions

		// internal temporary variables
		private TextBuffer rpcResponse = new TextBuffer();
		/// <summary>
		/// rpcRequest and rpcResponse carry the post body and the raw reply between each RPC
		/// builder, SendRpcRequest and CheckRpcStatus.
		/// </summary>
		private TextBuffer rpcRequest = new TextBuffer();
		/// <summary>
		/// Shared scratch for every RPC body and download URL; each builder starts with r(...), S()
		/// or Z(...) on it. Two operations running at once on one instance would overwrite each
		/// other here.
		/// </summary>
		private TextBuffer requestBuilder = new TextBuffer();
		/// <summary>
		/// Filled by ExecuteRequest with the document ID found in the item's meta-info.
		/// </summary>
		private TextBuffer documentId = new TextBuffer();
		private TextBuffer localFile = new TextBuffer();
		/// <summary>
		/// Set through the VersionURL option. DownloadDocument fetches this URL instead of the
		/// library path and then empties it, so it applies to a single download.
		/// </summary>
		private TextBuffer versionUrl = new TextBuffer();
		// tempory translator output containers
		private StringColumn documentFileNames = new StringColumn();
		private StringColumn documentFileRefs = new StringColumn();
		private StringColumn documentCreated = new StringColumn();
		private StringColumn documentModified = new StringColumn();
		private StringColumn documentAuthors = new StringColumn();
		private StringColumn documentCheckedOutBy = new StringColumn();
		private StringColumn documentVersions = new StringColumn();
		private StringColumn documentIsFolder = new StringColumn();
		// variables for encryption
		private TextBuffer encryptionKey = new TextBuffer();
		private TextBuffer encryptionIv = new TextBuffer();
		private TextBuffer encryptionPassword = new TextBuffer();
		/// <summary>
		/// Folder handed to FileSource.J in ReadTempPathContent to name the intermediate file for
		/// encrypted transfers.
		/// </summary>
		private TextBuffer tempPath = new TextBuffer();

		/// <summary>SharePointFileClient constructor.</summary>
		public SharePointFileClient(object owner, object context) : base(owner, context) {
			// Any other owner type leaves listener null, and events then reach only the base
			// class.
			if (owner is DocumentEventListener) {
				listener = (DocumentEventListener) owner;
			}

			try {
				// ApplyCredentials resets the request state. The flags after it sit in the same
				// try, and a CryptoException from it is swallowed so construction still finishes.
				this.ApplyCredentials();
                resolveLibraryNames = false;
                checkOutToLocal = false;
                useSoap = false;
                // -1 means SOAP check-in sends no CheckinType until the CheckInType option sets a
                // value.
                checkInType = -1;
                storeDocumentList = false;
            }
			catch (CryptoException) { /* ignore any exceptions */ }
		}

		public PairCollection ValidateSiteUrl() { //getAllVersions
			// Returns the versions collection itself; it is cleared at the start of each version
			// listing.
			return versions;
		}

		public string GetRequest() { //local file name
			// Returns localFile, the local path used as the upload source and the download target.
			return localFile.o();
		}

		private string GetLibraryName() { //library name
			return libraryName.o();
		}

		private string ResolveLibraryName() { //resolved libary name
			// Maps the library name lazily, with the same steps as EnsureLibrary. If mapping
			// yields nothing, the raw name is used; for example, with resolveLibraryNames off, a
			// name made only of characters above 0x80 maps to empty and falls back to itself.
			if (resolvedLibraryName.a() == 0) {
				MapLibraryName(libraryName.o(), resolvedLibraryName);
				if (resolvedLibraryName.a() == 0) {
					resolvedLibraryName.r(libraryName.o());
				}
			}
			return resolvedLibraryName.o();
		}

		public void SetUserName(string value) { 
			// Writes localFile, the value GetRequest returns.
			localFile.r(value);
		}
		
		public int GetAuthStatus() {
            // Returns encryptionAlgorithm; ApplyCipher passes it to SetMode.
            return this.encryptionAlgorithm;
		}

        public string GetEncryptionKey() {
            return encryptionKey.o();
        }

        public void SetPassword(string value) {
            // Writes encryptionKey; the EncryptionKey option uses this setter.
            encryptionKey.r(value);
        }

        public string InitializeEndpoints() {
            return encryptionIv.o();
        }

        public void SetSiteUrl(string value) {
            // Writes encryptionIv; the EncryptionIV option uses this setter.
            encryptionIv.r(value);
        }

        public string EnsureFormCookies() {
            // Returns encryptionPassword. When it is non-empty, ApplyCipher gives it precedence
            // over the key and IV.
            return encryptionPassword.o();
        }

        public string GetTempPath() {
            return tempPath.o();
        }

        public void SetTempPath(string value) {
            tempPath.r(value);
        }

        public void ApplyCredentials() {
            // Empties the per-operation buffers, the version list, the listing columns and the
            // encryption values. It does not touch docMetaInfo, docComment, rowLimit,
            // lastModified, versionUrl, resolvedLibraryName or the useSoap, checkOutToLocal,
            // checkInType, resolveLibraryNames and storeDocumentList flags.
            localFile.r("");
            documentId.r("");
            libraryName.r("");
            rawEntry.r("");
            subfolder.r("");
            pagingId.r("");
            scope.r("");
            versions.Clear();
            rpcResponse.r("");
            rpcRequest.r("");
            requestBuilder.r("");
            viewId.r("");
            query.r("");

            //encryption
            encryptionKey.S();
            encryptionIv.S();
            encryptionPassword.S();
            tempPath.S();
            
            documentFileNames.k();
			documentFileRefs.k();
			documentCreated.k();
			documentModified.k();
			documentAuthors.k();
			documentCheckedOutBy.k();
			documentVersions.k();
			documentIsFolder.k();

			pendingUpload = false;
            includeOrderById = true;
            rpcStatusCode = 0;
            encryptionAlgorithm = 0;
			// The base class's own reset runs last, after all local state here has been cleared.
			base.InitializeEndpoints();
		}

		private void CheckRpcStatus(string response) { /* statusCode*/
			// An empty reply is an error in itself: 909 is thrown before any parsing.
			if (((BatchContext)this).m(response) == 0) {
				throw new CryptoException(909, "Request error, empty http response.");
			}

			TextBuffer message = new TextBuffer();
			TextBuffer status = new TextBuffer();
			// message receives Dq(response), and status is a separate copy. The status marker
			// search therefore leaves message as it was for the msg= search below.
			message.Dq(response);
			status.Z(message);

			// A match at position 0 fails the > 0 test and is treated like no marker, so
			// rpcStatusCode becomes 0.
			int statusIndex = status.A("<li>status="); /* liStatusIndex*/
			if (statusIndex > 0) {
				// 11 is the length of "<li>status=", so the start offset lands just past the
				// marker; the end offset comes from v('\n', statusIndex).
				status.m(statusIndex + 11, status.v('\n', statusIndex));
				rpcStatusCode = status.G(); /* _statusCode = */
			}
			else {
				rpcStatusCode = 0; /* _statusCode = */
			}

			// rpcStatusCode is stored before this check, so an error handler can still read
			// RPCStatusCode after the throw below.
			int messageIndex = message.A("msg=");
			if (messageIndex > 0) {
				// 4 is the length of "msg=". Any reply carrying this marker becomes a 909
				// CryptoException whose text is the extracted message.
				message.m(messageIndex + 4, message.v('\n', messageIndex));
				throw new CryptoException(909, message.o());
			}
		}

		private void SendRpcRequest(TextBuffer request, TextBuffer response) { /* request, response*/
			// Every RPC post gets the same setup: credentials as headers, the urlencoded content
			// type in both the normal and the X-Vermeer header, a zero content length, and the
			// form and online cookies.
			base.GetResponse();
			base.ys(1);
			base.SetHeaderUserName(this.GetUserName());
			base.SetHeaderPassword(GetPassword());
			Mb("application/x-vermeer-urlencoded");
			yw("X-Vermeer-Content-Type: application/x-vermeer-urlencoded");
			yn((long) 0); //content legth
			base.EnsureFormCookies();
			base.EnsureSpOnlineCookies();

			bool encrypted = false; /* bAddedCustomHeader*/
			TextBuffer tempFile = new TextBuffer(); /* encrypted temp file*/
			// The local file goes with the post only for a pending upload with no tj set. A tj set
			// takes the second branch below instead.
			if (localFile.a() > 0 && tj == null && pendingUpload) {
				// With key material present, the local file is encrypted into a fresh temp file,
				// and that temp name goes to m instead of the plain path.
				if (encryptionPassword.a() > 0 || (encryptionKey.a() > 0 && encryptionIv.a() > 0)) { /* getting key*/
					encrypted = true;
					ReadTempPathContent(tempFile);
					ApplyCipherToFile(tempFile.o(), true);
					m(tempFile.o());
				}
				else {
					m(GetRequest());
				}
			}
			
			// When tj is set and key material exists, ApplyCipher reads from tj into a temp file.
			// base.g(null) runs before the temp file name is passed to m.
			if(tj != null && (encryptionPassword.a() > 0 || (encryptionKey.a() > 0 && encryptionIv.a() > 0))) { /* getting key*/
				encrypted = true;
				ReadTempPathContent(tempFile);
				ApplyCipher(tempFile.o(), true, tj); 
				base.g(null);
				m(tempFile.o());
			}
			
			try {
			MR(request.P());
			// A non-empty SiteUrl is used as the endpoint as-is; otherwise the endpoint is
			// author.dll under SiteBaseUrl.
			if (SiteUrl.a() > 0) {
				base.SetUrl(SiteUrl.o());
				MP(2);
			}
			else {
				TextBuffer externalUrl = new TextBuffer(); /* externalUrl */
				externalUrl.r(SiteBaseUrl.o());
				externalUrl.g("_vti_bin/_vti_aut/author.dll");
				base.SetUrl(externalUrl.o());
				MP(2);
			}

			// response receives LQ(), which CheckRpcStatus then parses.
			response.q(LQ());
			}
			finally {
			// Runs even when the post throws, so an encrypted temp file is passed to
			// ReadBooleanValue and the upload flag is cleared on every path.
			if (encrypted) {
				this.ReadBooleanValue(tempFile.o());
			}
			// Clearing the flag here keeps later posts, such as the check-in that follows an
			// upload, from attaching the file again.
			pendingUpload = false;
			}
			
		}

		private void EscapeBrackets(string name, TextBuffer result) {
			// Puts a backslash before each '[' or ']' that does not already follow one. Example:
			// x\[y] becomes x\[y\], since '[' already follows '\' and ']' follows 'y'.
			int length = ((BatchContext)this).m(name); /* copy the string filename and replace all "[": "\\[" and "]": "\\]" */

			for (int index = 0; index < length; index++) {
				char current = name[index];
				if ((current == '[' || current == ']')) {
					char previous = (index > 0) ? name[index - 1] : '\0';
					if (previous != '\\') {
						result.y('\\');
					}
				}
				result.y(current);
			}
		}

        /// <summary>Uploads the local file as the given remote document.</summary>
        public void SetHeaderPassword(string remoteFile) {
            TextBuffer fileName = new TextBuffer();
            // An empty remoteFile is rejected by ValidateFileNames below before fileName is used.
            fileName.r(remoteFile);
            EnsureLibrary();
            // Both names are checked here, but an empty local name passes when tj is set.
            ValidateFileNames(GetRequest(), remoteFile);
            if (fileName.a() == 0) { /* use the local file name */
                fileName.r(GetRequest());
                // When fileName.a() is 0, the name comes from the part of the local path after the
                // separator found at the larger position, either backslash or slash; if neither is
                // found, the whole path is kept.
                int backslash = fileName.o('\\'),
                slash = fileName.o('/');
                if (backslash != -1 && backslash > slash) {
                    fileName.DU(backslash + 1);
                }
                else if (slash != -1) {
                    fileName.DU(slash + 1);
                }
            }

            // Must be set before SendRpcRequest, which reads it to decide whether to attach the
            // local file.
            pendingUpload = true;

            TextBuffer escapedName = new TextBuffer();
			this.EscapeBrackets(fileName.o(), escapedName);

            // Builds a put-document body that overwrites any existing file. The target is the
            // resolved library name, a slash and the escaped file name; meta_info and comment come
            // from the DocMetaInfo and DocComment options.
            requestBuilder.r("method=put+document%3a5%2e0%2e2%2e6738&service_name=&document=[document_name=");
            requestBuilder.Dy(this.ResolveLibraryName());
            requestBuilder.g("/");
            requestBuilder.Dy(escapedName.o());
            requestBuilder.g(";meta_info=[");
            requestBuilder.Dy(this.docMetaInfo.o());
            requestBuilder.g("]]&put_option=overwrite&comment=");
            requestBuilder.Dy(docComment.o());
            requestBuilder.g("&keep_checked_out=false\n");
            rpcRequest.r(requestBuilder.o());
            this.SendRpcRequest(rpcRequest, rpcResponse);
            // A reply carrying msg= turns into a 909 CryptoException here.
            CheckRpcStatus(rpcResponse.o());
        }

		/// <summary>mkdir.</summary>
		public void SetUrl(string folderName) {
			EnsureLibrary();

			// An empty folder name fails with 903 before any request is built.
			if (((BatchContext)this).m(folderName) <= 0) {
				throw new CryptoException(903, "The folder name you provided was invalid.");
			}

			TextBuffer escapedName = new TextBuffer();
			this.EscapeBrackets(folderName, escapedName);
			
			requestBuilder.S();
			// Creates the folder under the resolved library and marks it browsable and scriptable
			// through its meta-info.
			requestBuilder.g("method=create+url-directories%3a5%2e0%2e2%2e6738&urldirs=[[url=");
            requestBuilder.Dy(this.ResolveLibraryName());
            requestBuilder.g("/");
            requestBuilder.Dy(escapedName.o());
			requestBuilder.g(";meta_info=[vti_isbrowsable;BR|true;");
            requestBuilder.g("vti_isscriptable;BR|true]]]");
			rpcRequest.r(requestBuilder.o());
			this.SendRpcRequest(rpcRequest, rpcResponse);
			CheckRpcStatus(rpcResponse.o());
		}

		public void SendRequestWithBody(string remoteFile, string comment) {
			EnsureLibrary();

            // Null and empty names are both rejected with 908, before any upload.
            if (remoteFile == null || remoteFile.Length == 0) {
                throw new CryptoException(908, "The remote filename you provided is invalid.");
            }

            // When a local file is set, it is uploaded under remoteFile first, so check-in can
            // publish new content in one call.
            if (localFile.a() != 0) {
                SetHeaderPassword(remoteFile);
            }

            // Only the SOAP path uses checkInType; the RPC body has no check-in type field.
            if (useSoap) {
                this.CheckInViaSoap(remoteFile, comment, checkInType);
            }
            else {
                TextBuffer escapedName = new TextBuffer();
                this.EscapeBrackets(remoteFile, escapedName);
                // RPC check-in names the document as the resolved library, a slash and the
                // bracket-escaped name.
                requestBuilder.r("method=checkin+document%3a5%2e0%2e2%2e6738&document_name=");
                requestBuilder.Dy(this.ResolveLibraryName());
                requestBuilder.g("/");
                requestBuilder.Dy(escapedName.o());
                requestBuilder.g("&comment=");
                requestBuilder.Dy(comment);
                requestBuilder.g("&keep_checked_out=false\n");
                this.SendRpcRequest(requestBuilder, rpcResponse);
                CheckRpcStatus(rpcResponse.o());
            }
        }

        private void CheckInViaSoap(string remoteFile, string comment, int type) {
            // Checks in the file through the CheckInFile web service method.  The "CheckinType" parameter is only sent
            // when a check-in type has been set.

            TextBuffer responsePath = new TextBuffer();
            TextBuffer pageUrl = new TextBuffer();
            TextBuffer typeText = new TextBuffer();
            TextBuffer result = new TextBuffer();
            // typeText is filled even when type is -1; it is only sent when the test below passes.
            typeText.X(type);
            pageUrl.r(SiteBaseUrl.o());
            pageUrl.Dy(this.ResolveLibraryName());
            pageUrl.g("/");
            // The SOAP pageUrl is absolute (SiteBaseUrl prefix), and the remote name goes in
            // without bracket escaping, unlike the RPC paths.
            pageUrl.Dy(remoteFile);

            // base.ApplyCredentials starts a fresh SOAP message before the method name and
            // parameters are added.
            base.ApplyCredentials();
            BuildSoapResponsePath("CheckInFile", responsePath);
            SendEscapedRequest("pageUrl", pageUrl.o());
            SendEscapedRequest("comment", comment);
            if (type != -1) {
                SendEscapedRequest("CheckinType", typeText.o());
            }

            base.ExecuteRequest(ListsUrl.o());
            this.L(responsePath.o());
            result.r(((WebServiceContext)this).o());
            // Success is decided by J("true") on the reply after q(). Anything else throws 909.
            result.q();
            if (!result.J("true")) throw new CryptoException(909, "Check in file failed.");
        }
        
		/// <summary>Checks out the given remote file.</summary>
		public void CheckOutDocument(string remoteFile) {
			EnsureLibrary();

            if (useSoap) {
                // Passes the CheckOutToLocal and LastModified option values to the web service
                // call.
                this.CheckOutViaSoap(remoteFile, checkOutToLocal, lastModified.o());
            }
            else {
                TextBuffer escapedName = new TextBuffer();
                this.EscapeBrackets(remoteFile, escapedName);
                // The RPC check-out body has no local-copy or timestamp fields; it carries only
                // the escaped document path.
                requestBuilder.r("method=checkout+document%3a5%2e0%2e2%2e6738&document_name=");
                requestBuilder.Dy(this.ResolveLibraryName());
                requestBuilder.g("/");
                requestBuilder.Dy(escapedName.o());
                this.SendRpcRequest(requestBuilder, rpcResponse);
                CheckRpcStatus(rpcResponse.o());
            }
        }


        private void CheckOutViaSoap(string remoteFile, bool toLocal, string modified) {
            // Checks out the file through the CheckOutFile web service method, passing the "checkoutToLocal" flag and
            // the last modified time.

            TextBuffer responsePath = new TextBuffer();
            TextBuffer pageUrl = new TextBuffer();
            TextBuffer result = new TextBuffer();

            pageUrl.r(SiteBaseUrl.o());
            pageUrl.Dy(this.ResolveLibraryName());
            pageUrl.g("/");
            pageUrl.Dy(remoteFile);

            base.ApplyCredentials();
            BuildSoapResponsePath("CheckOutFile", responsePath);
            SendEscapedRequest("pageUrl", pageUrl.o());
            // The flag goes as the literal text "true" or "false".
            SendEscapedRequest("checkoutToLocal", toLocal ? "true" : "false");
            SendEscapedRequest("lastmodified", modified);

            base.ExecuteRequest(ListsUrl.o());
            this.L(responsePath.o());
            result.r(((WebServiceContext)this).o());
            result.q();
            if (!result.J("true"))
                throw new CryptoException(909, "Check out file failed.");
        }

		/// <summary>Cancels the check out of the given remote file.</summary>
		public void UndoCheckOut(string remoteFile) {
			EnsureLibrary();

            // A null remoteFile fails at .Length, not with the 908 below.
            if (remoteFile.Length == 0) {
                throw new CryptoException(908, "The remote filename you provided is invalid.");
            }

            TextBuffer escapedName = new TextBuffer();
            this.EscapeBrackets(remoteFile, escapedName);
            // Cancels the check-out with rlsshortterm=false and the escaped document path.
            requestBuilder.r("method=uncheckout+document%3a5%2e0%2e2%2e6738&rlsshortterm=false&document_name=");
            requestBuilder.Dy(this.ResolveLibraryName());
            requestBuilder.g("/");
            requestBuilder.Dy(escapedName.o());
            this.SendRpcRequest(requestBuilder, rpcResponse);
            CheckRpcStatus(rpcResponse.o());
        }

		/// <summary>rm.</summary>
		public override void RemoveDocument(string remoteFile) {
			EnsureLibrary();

            if (remoteFile.Length == 0) {
                throw new CryptoException(908, "The remote filename you provided is invalid.");
            }

            TextBuffer escapedName = new TextBuffer();
            this.EscapeBrackets(remoteFile, escapedName);
            // url_list holds a single bracketed entry: the resolved library, a slash and the
            // escaped name.
            requestBuilder.r("method=remove+documents%3a5%2e0%2e2%2e6738&url_list=[");
            requestBuilder.Dy(this.ResolveLibraryName());
            requestBuilder.g("/");
            requestBuilder.Dy(escapedName.o());
            requestBuilder.g("]");
            this.SendRpcRequest(requestBuilder, rpcResponse);
            CheckRpcStatus(rpcResponse.o());
        }

        /// <summary>Downloads the given remote file to the local file or stream.</summary>
		public void DownloadDocument(string remoteFile) {
			EnsureLibrary();

            // Needs either a local file name or a tl target; with neither, it fails with 908.
            if (localFile.a() == 0 && tl == null) {
                throw new CryptoException(908, "The local filename you provided is invalid.");
            }

            if (remoteFile.Length == 0) {
                throw new CryptoException(908, "The remote filename you provided is invalid.");
            }

            // The download uses the same credential and cookie setup as SendRpcRequest, but no RPC
            // content headers.
            base.GetResponse();
            base.ys(1);
            base.SetHeaderUserName(this.GetUserName());
            base.SetHeaderPassword(GetPassword());
            base.EnsureFormCookies();
            base.EnsureSpOnlineCookies();

            bool decryptAfter = false;
            TextBuffer tempFile = new TextBuffer();

            // With no tl, the download goes to a file: a temp file when key material exists,
            // decrypted afterwards, or the local file directly otherwise.
            if (tl == null) {
                if (encryptionPassword.a() > 0 || (encryptionKey.a() > 0 && encryptionIv.a() > 0)) { /* getting key*/
                    decryptAfter = true;
                    ReadTempPathContent(tempFile);
                    this.S(tempFile.o());
                }
                else {
                    this.S(GetRequest());
                }
            }
            else {
                // With tl set and key material present, tl is wrapped in an EncryptingStream over
                // CreateDecryptor's cipher and passed to R. The key then comes from LoadKeyAndIv,
                // not from ApplyCipher.
                if (encryptionPassword.a() > 0 || (encryptionKey.a() > 0 && encryptionIv.a() > 0)) {
                    SymmetricCipher cipher = CreateDecryptor();
                    DataStream target = tl;
                    EncryptingStream stream = new EncryptingStream(target, cipher);
                    R(stream);
                }
            }
            
            // Without VersionURL, the URL is SiteBaseUrl, the resolved library, a slash and
            // remoteFile, with no bracket escaping. With VersionURL, that value is copied in.
            if (versionUrl.a() == 0) {
                requestBuilder.r(SiteBaseUrl.o());
                requestBuilder.Dy(this.ResolveLibraryName());
                requestBuilder.g("/");
                requestBuilder.Dy(remoteFile);
            }
            else {
                requestBuilder.Z(versionUrl);
            }

            base.SetUrl(requestBuilder.o());

            // Posts use MP(2); this download uses MP(1).
            MP(1);

            if (versionUrl.a() > 0) {
                // Clears VersionURL so the next download returns to the library path.
                versionUrl.S();
            }

            if (decryptAfter) {
                // Decrypts the temp file into the local file, then passes the temp file to
                // ReadBooleanValue.
                ApplyCipherToFile(tempFile.o(), false);
                this.ReadBooleanValue(tempFile.o());
            }

        }

        /// <summary>Lists the documents of the library.</summary>
        public void GetResponseLength() {
            // Sends a "GetListItems" message to the server and fires an event for each file and folder returned.

            TextBuffer responsePath = new TextBuffer();
            // itemPath is reused, first for the rs:data node and then for each row's indexed path.
            TextBuffer itemPath = new TextBuffer();
            TextBuffer queryOptions = new TextBuffer();
            EnsureLibrary();
            base.ApplyCredentials();
            BuildSoapResponsePath("GetListItems", responsePath);
            SendEscapedRequest("listName", this.GetLibraryName());
            SendEscapedRequest("viewName", viewId.o());
            // With IncludeOrderById on (the default after ApplyCredentials), the Query option is
            // ignored and items come sorted by ID.
            base.SendRequestWithBody("query", includeOrderById ? "<Query><OrderBy><FieldRef Name=\"ID\" /></OrderBy></Query>" : query.o());
            TextBuffer viewFields = new TextBuffer();
            viewFields.r("<ViewFields><FieldRef Name=\"LinkFilename\" />");
			viewFields.g("<FieldRef Name=\"FileRef\" /><FieldRef Name=\"Created_x0020_Date\" />");
            viewFields.g("<FieldRef Name=\"Last_x0020_Modified\" /><FieldRef Name=\"Editor\" />");
            viewFields.g("<FieldRef Name=\"CheckoutUser\" /><FieldRef Name=\"owshiddenversion\" />");
            viewFields.g("<FieldRef Name=\"FSObjType\" /></ViewFields>");
            // When a ViewId is set, no view field list is sent, and the fields come from that
            // view.
            base.SendRequestWithBody("viewFields", viewId.a() > 0 ? "" : viewFields.o());
            SendEscapedRequest("rowLimit", rowLimit.o());
            queryOptions.r("<QueryOptions>");
            // Folder is sent only when a Subfolder is set.
            if (subfolder.a() > 0) {
                TextBuffer folder = new TextBuffer();
                // When subfolder.c(...) holds for the library name and resolveLibraryNames is on,
                // the resolved name is put in front of the subfolder text that remains after
                // i(length of the library name). Otherwise the subfolder is sent unchanged.
                if (subfolder.c(this.GetLibraryName()) && resolveLibraryNames) {
                    TextBuffer remainder = new TextBuffer();
                    remainder.g(subfolder.o());
                    remainder.i(((BatchContext)this).m(this.GetLibraryName()));
                    folder.g(this.ResolveLibraryName());
                    folder.g(remainder.o());
                }
                else {
                    folder.r(subfolder.o());
                }

                queryOptions.g("<Folder>");
                queryOptions.g(folder.o());
                queryOptions.g("</Folder>");
            }

            // The PagingId from the previous call continues a paged listing from that item ID.
            if (pagingId.a() > 0) {
                queryOptions.g("<Paging ListItemCollectionPositionNext=\"Paged=TRUE&amp;p_ID=");
                queryOptions.g(pagingId.o());
                queryOptions.g("\" />");
            }

            if (scope.a() > 0) {
                queryOptions.g("<ViewAttributes Scope=\"");
                queryOptions.g(scope.o());
                queryOptions.g("\" />");
            }

            queryOptions.g("</QueryOptions>");
            base.SendRequestWithBody("queryOptions", queryOptions.o());
            SendEscapedRequest("webID", "");
            base.ExecuteRequest(ListsUrl.o());
            itemPath.r(responsePath.o());
            itemPath.g("/listitems/rs:data/");
            this.L(itemPath.o());
            TextBuffer nextPosition = new TextBuffer();

            // Cleared before the new position is read, so PagingId is non-empty afterwards only
            // when the server reports another page.
            pagingId.S();

            nextPosition.r(base.ReadStringValue("ListItemCollectionPositionNext"));

            if (nextPosition.A("Paged=TRUE") > -1) {
				// 5 is the length of "p_ID=". The ID runs to the next '&', or to the end of the
				// text when q finds none.
				int start = nextPosition.A("p_ID=") + 5, end = nextPosition.q("&", start);
                nextPosition.m(start, end > 0 ? end : nextPosition.a());
                pagingId.r(nextPosition.o());
            }

            // Columns are cleared per call, so they hold only the latest page.
            if (storeDocumentList) {
                documentFileNames.k();
                documentFileRefs.k();
                documentCreated.k();
                documentModified.k();
                documentAuthors.k();
                documentCheckedOutBy.k();
                documentVersions.k();
                documentIsFolder.k();
            }

			int count = ((WebServiceContext)this).D();
			// The XPath index is 1-based, hence index + 1.
			for(int index = 0; index < count; index++) {
                itemPath.r(responsePath.o());
                itemPath.g("/listitems/rs:data/[");
                itemPath.X(index + 1);
                itemPath.g("]");
                this.L(itemPath.o());
                // rawEntry holds the current row while the event fires, so a handler can read it
                // through the RawEntry option. It is emptied right after.
                rawEntry.r(((WebServiceContext)this).L());
                TextBuffer fileName = new TextBuffer(); /* filename */
                TextBuffer fileRef = new TextBuffer(); /* fileref */
                TextBuffer created = new TextBuffer(); /* createDate */
                TextBuffer modified = new TextBuffer(); /* modifyDate */
                TextBuffer editor = new TextBuffer(); /* editor */
                TextBuffer checkoutUser = new TextBuffer(); /* checkoutUser */
                TextBuffer hiddenVersion = new TextBuffer(); /* shiddedversion */
                TextBuffer objectType = new TextBuffer(); /* FSObjType */

                this.ReadLookupValue("ows_LinkFilename", fileName);
                // Folders and items with no LinkFilename fall back to ows_NameOrTitle.
                if (fileName.a() == 0) {
                    this.ReadLookupValue("ows_NameOrTitle", fileName);
                }

                this.ReadLookupValue("ows_FileRef", fileRef);
                this.ReadLookupValue("ows_Created_x0020_Date", created);
                this.ReadLookupValue("ows_Last_x0020_Modified", modified);
                this.ReadLookupValue("ows_Editor", editor);
                this.ReadLookupValue("ows_CheckoutUser", checkoutUser);
                this.ReadLookupValue("ows_owshiddenversion", hiddenVersion);
                this.ReadLookupValue("ows_FSObjType", objectType);
                // The folder flag comes from P(objectType, "1") == 0, comparing the FSObjType
                // value after its lookup prefix is removed.
                RaiseDocumentEvent(fileName.o(), fileRef.o(), created.o(), modified.o(), editor.o(), checkoutUser.o(), hiddenVersion.o(), this.P(objectType.o(), "1") == 0);
                rawEntry.S();

                if (storeDocumentList) {
                    documentFileNames.m(fileName.o());
                    documentFileRefs.m(fileRef.o());
                    documentCreated.m(created.o());
                    documentModified.m(modified.o());
                    documentAuthors.m(editor.o());
                    documentCheckedOutBy.m(checkoutUser.o());
                    documentVersions.m(hiddenVersion.o());
                    // The stored column keeps the flag as the text "True" or "False".
                    documentIsFolder.m(P(objectType.o(), "1") == 0 ? "True" : "False");
                }
            }

            ((BatchContext)this).D();
		}

        /// <summary>mv.</summary>
        public void MoveDocument(string source, string destination) {
            EnsureLibrary();
            TextBuffer escapedSource = new TextBuffer();
			TextBuffer escapedDestination = new TextBuffer();
			this.EscapeBrackets(source, escapedSource);
			this.EscapeBrackets(destination, escapedDestination);

            requestBuilder.S();
            // Unlike MoveOrCopyDocument, this sends service_name=/ and put_option=edit, has no
            // docopy field, and keeps the source and destination inside the resolved library.
            requestBuilder.g("method=move+document%3a5%2e0%2e2%2e6738&service_name=/&oldUrl=");
            requestBuilder.Dy(this.ResolveLibraryName());
            requestBuilder.g("/");
			requestBuilder.Dy(escapedSource.o());
            requestBuilder.g("&newUrl=");
            requestBuilder.Dy(this.ResolveLibraryName());
			requestBuilder.g("/");
			requestBuilder.Dy(escapedDestination.o());
            requestBuilder.g("&url_list=[]&rename_option=findbacklinks&put_option=edit");
            rpcRequest.r(requestBuilder.o());
            this.SendRpcRequest(rpcRequest, rpcResponse);
            CheckRpcStatus(rpcResponse.o());
        }

		private void ReadLookupValue(string fieldName, TextBuffer value) {
			// Lookup values come as an ID, ";#" and text. When the separator ends the value, the
			// value is emptied. When it is found elsewhere, i drops everything up to and including
			// it. When it is absent, the value is left as read.
			TextBuffer separator = new TextBuffer();
			value.r(base.ReadStringValue(fieldName));
			separator.r(";#");
			int index = value.A(separator.o());
			if (index >= 0) {
				if ((index + separator.a() == value.a())) {
					value.S();
				}
				else {
					value.i(index + separator.a());
				}
			}
		}

 
		private void ValidateFileNames(string localName, string remoteName) { /* check for errors including empty parameter */
			// An empty local name is allowed only when tj is set.
			if (localName.Length == 0 && tj == null) {
				throw new CryptoException(908, "The local filename you provided is invalid.");
			}

			if (remoteName.Length == 0) {
				throw new CryptoException(908, "The remote filename you provided is invalid.");
			}
		}

        private void EnsureLibrary() {
            // base.ValidateSiteUrl runs before the library check, so site checks fail first.
            base.ValidateSiteUrl();
            // An empty library name fails with 904 before anything is sent.
            if (libraryName.a() == 0) {
                throw new CryptoException(904, "No Library has been specified.");
            }

            if (resolvedLibraryName.a() == 0) {
                // Same lazy mapping as ResolveLibraryName. With resolveLibraryNames on, this can
                // itself make a GetListCollection SOAP call.
                MapLibraryName(libraryName.o(), resolvedLibraryName);

                if (resolvedLibraryName.a() == 0) {
                    resolvedLibraryName.r(libraryName.o());
                }
            }
		}

        public string EnsureSpOnlineCookies() {
            // Returns the library name as set, not the resolved one.
            return libraryName.o();
        }

        public void AppendRequest(string value) { //Library name setter
            // Setting a name that e() finds equal to the current one keeps the cached resolution;
            // a different name clears the cache.
            if (e(value, libraryName.o()) != 0) {
                resolvedLibraryName.S();
                libraryName.r(value);
            }
        }

        public void CopyDocument(string source, string folder, string destination) { //copy document
            // Shares MoveOrCopyDocument with RenameDocument; here docopy=true.
            MoveOrCopyDocument(source, folder, destination, true);
		}

		/// <summary>getDocumentId.</summary>
		public string ExecuteRequest(string fileName) {
			TextBuffer rowPath = new TextBuffer();
			TextBuffer queryText = new TextBuffer();
			TextBuffer metaInfo = new TextBuffer();
			TextBuffer entry = new TextBuffer();

			// Emptied up front, so a file with no matching row or no _dlc_DocId entry leads to the
			// 909 below rather than an old value.
			documentId.r("");
			queryText.r("<Query><Where><Eq><FieldRef Name='LinkFilename'/><Value Type='Text'>");
			// SecurityElement.Escape escapes XML characters such as &, < and > in the name, so the
			// name cannot break the CAML query.
			queryText.g(System.Security.SecurityElement.Escape(fileName));
			queryText.g("</Value></Eq></Where></Query>");
			base.ApplyCredentials();
			BuildSoapResponsePath("GetListItems", rowPath);
			// The list is queried by the library name as set, not the resolved name, and
			// EnsureLibrary is not called first.
			SendEscapedRequest("listName", GetLibraryName());
			base.SendRequestWithBody("query", queryText.o());
			base.ExecuteRequest(ListsUrl.o());
			rowPath.g("/listitems/rs:data");
			this.L(rowPath.o());
			// When ItemCount is "0", the row is skipped and the method ends with 909.
			if (e(base.ReadStringValue("ItemCount"), "0") != 0) {
				rowPath.g("/z:row");
				this.L(rowPath.o());
				metaInfo.r(base.ReadStringValue("ows_MetaInfo"));

				if (metaInfo.a() > 0) {
					DelimitedTokenizer tokenizer = new DelimitedTokenizer();
					// The meta-info is split on CRLF, and the first line for which c("_dlc_DocId")
					// holds supplies the ID after i(14).
					tokenizer.w(metaInfo.o(), "\r\n");

					while (tokenizer.w()) {
						entry.r(tokenizer.R());
						if (entry.c("_dlc_DocId")) {
							entry.i(14);
                            documentId.Z(entry);
							break;
						}
                    }
                }
            }

            if (documentId.a() == 0) {
                throw new CryptoException(909, "Cannot retrieve the Document ID. Please make sure the Document ID Service has been properly configured.");
            }

			return documentId.o();
        }

        /// <summary>Lists the versions of the given remote file.</summary>
        public void ReadStringValue(string remoteFile) {
            // Creates a list of the available versions of a file and fires an event for each of them.

            TextBuffer responsePath = new TextBuffer();
            TextBuffer filePath = new TextBuffer();
            TextBuffer resultPath = new TextBuffer();
            EnsureLibrary();
            // Cleared before the request, so a failure leaves an empty list rather than an older
            // file's versions.
            versions.Clear();
            base.ApplyCredentials();
            BuildSoapResponsePath("GetVersions", responsePath);
            filePath.r(this.ResolveLibraryName());

            // A slash is added only when the resolved name does not already pass P("/"), which
            // avoids a doubled separator.
            bool endsWithSlash = filePath.P("/");
            if (!endsWithSlash) {
                filePath.g("/");
            }

            filePath.Dy(remoteFile);

            SendEscapedRequest("fileName", filePath.o());
            base.ExecuteRequest(base.VersionsUrl.o());
            responsePath.g("/results");
            this.L(responsePath.o());

            // The loop runs D() - 3 times, counting from result[1].
            int count = ((WebServiceContext) this).D() - 3;
            for (int index = 0; index < count; index++) {
                ViewSummary version = new ViewSummary();
                resultPath.r(responsePath.o());
                resultPath.g("/result[");
                resultPath.X(index + 1);
                resultPath.g("]");
                this.L(resultPath.o());
                // ViewSummary fields carry version data: ViewId is the version, ViewUrl the url,
                // ViewName createdBy, ListName comments, ViewType created and ViewCount the size
                // from J.
                version.ViewId = base.ReadStringValue("version");
                version.ViewUrl = base.ReadStringValue("url");
                version.ViewName = base.ReadStringValue("createdBy");
                version.ListName = base.ReadStringValue("comments");
                version.ViewType = base.ReadStringValue("created");
                version.ViewCount = ((BatchContext)this).J(base.ReadStringValue("size"));
                versions.Add(version);
                // The event gets the same values in the order comments, createdBy, created, size,
                // url, version.
                RaiseVersionEvent(version.ListName, version.ViewName, version.ViewType, (long) version.ViewCount, version.ViewUrl, version.ViewId);
            }
            
            ((BatchContext)this).D();
        }

		/// <summary>Renames the given remote document.</summary>
		public void RenameDocument(string source, string folder, string destination) { 
			// Same request as CopyDocument, with docopy=false.
			MoveOrCopyDocument(source, folder, destination, false);
		}

        private void MoveOrCopyDocument(string source, string folder, string destination, bool copy) {
            EnsureLibrary();

            TextBuffer oldUrl = new TextBuffer();
            TextBuffer newUrl = new TextBuffer();
            TextBuffer escapedSource = new TextBuffer();
            TextBuffer escapedDestination = new TextBuffer();

            // Empty source or destination names fail with 908 before any URL is built.
            if (((BatchContext)this).m(source) == 0) {
                throw new CryptoException(908, "The document name you provided is invalid.");
            }

            if (((BatchContext)this).m(destination) == 0) {
                throw new CryptoException(908, "The new document name you provided is invalid.");
            }

			this.EscapeBrackets(source, escapedSource);
			oldUrl.r(this.ResolveLibraryName());
			oldUrl.g("/");
			oldUrl.Dy(escapedSource.o());

            // The target folder is the resolved library when folder is empty, the folder as given
            // when resolveLibraryNames is off, or MapLibraryName's result otherwise. The folder is
            // never bracket-escaped; source and destination names are.
            if (folder == null || folder.Length == 0) {
                newUrl.r(this.ResolveLibraryName());
            }
            else if (!resolveLibraryNames) {
                newUrl.r(folder);
            }
            else {
                TextBuffer mappedFolder = new TextBuffer();
                MapLibraryName(folder, mappedFolder);
                newUrl.r(mappedFolder.o());
            }

			this.EscapeBrackets(destination, escapedDestination);
			newUrl.g("/");
			newUrl.Dy(escapedDestination.o());

			requestBuilder.r("method=move+document%3a5%2e0%2e2%2e6738&service_name=&oldUrl=");
			requestBuilder.g(oldUrl.o());
			requestBuilder.g("&newUrl=");
			requestBuilder.g(newUrl.o());
			// The same move method serves copy and rename, differing only in docopy.
			requestBuilder.g("&url_list=[]&rename_option=findbacklinks&docopy=");
			requestBuilder.g(copy ? "true" : "false");
			requestBuilder.g("\n");
 
			rpcRequest.r(requestBuilder.o());
			this.SendRpcRequest(rpcRequest, rpcResponse);
			CheckRpcStatus(rpcResponse.o());
		}

		private void MapLibraryName(string name, TextBuffer result) { /* mapLibraryName*/
			// Lookup mode splits the name at the first "/": the part before it is matched against
			// the site's lists, and the part from the slash on is appended to the result.
			if (resolveLibraryNames) { 
				TextBuffer responsePath = new TextBuffer(), listPath = new TextBuffer(), title = new TextBuffer(), viewUrl = new TextBuffer(),
					listName = new TextBuffer(), remainder = new TextBuffer();
				listName.r(name);

				int slash = listName.A("/");
				if (slash != -1) {
					remainder.r(name);
					listName.m(0, slash);
					remainder.i(slash);
				}

				base.ApplyCredentials();
				BuildSoapResponsePath("GetListCollection", responsePath);

				base.ExecuteRequest(ListsUrl.o());
				listPath.r(responsePath.o());
				listPath.g("/Lists");
				this.L(listPath.o());

				int count = ((WebServiceContext) this).D();
				for (int index = 0; index < count; index++) {
					listPath.r(responsePath.o());
					listPath.g("/Lists/[");
					listPath.X(index + 1);
					listPath.g("]");
					this.L(listPath.o());
					viewUrl.r(base.ReadStringValue("DefaultViewUrl"));
					title.r(base.ReadStringValue("Title"));

					// A DefaultViewUrl of /sites/a/Shared Documents/Forms/AllItems.aspx is cut
					// before "/Forms/" and then after its last "/", giving Shared Documents. URLs
					// without "/Forms/" are emptied and never match.
					if (viewUrl.A("/Forms/") > 0) {
						viewUrl.m(0, viewUrl.M("/Forms/"));
						viewUrl.i(viewUrl.M("/") + 1);
					}
					else {
						viewUrl.S();
					}

					// The first list whose Title or cut URL passes J against the name wins, and
					// its URL segment becomes the result.
					if (viewUrl.a() > 0 && (title.J(listName.o()) || viewUrl.J(listName.o()))) {
						result.r(viewUrl.o());
						break;
					}
				}

				// The remainder is appended even when no list matched.
				if (remainder.a() > 0) {
					result.g(remainder.o());
				}

			}
			else {
				TextBuffer source = new TextBuffer();
				// Without lookup, only characters from 0x01 to 0x80 are kept. For example, Café
				// Docs becomes Caf Docs.
				result.S();
				source.r(name);
				
				for(int index = 0; index < source.a(); index++) {
					char current = source.DD(index);

					if (current > 0x00 && current <= 0x80) {// ansi only
						result.y(current);
					}
				}
			}
		}

		private void ApplyCipherToFile(string file, bool encrypt) {
			ApplyCipher(file, encrypt, null);
		}

		private void ApplyCipher(string file, bool encrypt, DataStream source) { /* encrypt or decrypt a file*/
			// Both directions build one TeaCipherSettings. Encrypting, the source is source via Ks
			// or the local file via Q, and file goes to m. Decrypting sets w(true), passes file to
			// Q and the local file to m.
			TeaCipherSettings settings = new TeaCipherSettings(null, hl);
			if (encrypt) {
				if (source != null) {
                    settings.Ks(source);
                    settings.m(file);
                }
				else {
					settings.Q(GetRequest());
					settings.m(file);
					}
				
			}
			else {
				settings.w(true);
				settings.Q(file);
                settings.m(GetRequest());
            }

			settings.SetMode(GetAuthStatus());

			// A password takes precedence; otherwise the IV and key are decoded with DecodeBytes
			// and passed as T and X.
			if (encryptionPassword.a() > 0) {
				settings.z(this.EnsureFormCookies());
			}
			else {
                TextBuffer iv = new TextBuffer();
                TextBuffer key = new TextBuffer();
                this.DecodeBytes(encryptionIv.P(), iv);
                this.DecodeBytes(encryptionKey.P(), key);
				settings.T(iv.P());
				settings.X(key.P());
            }

            if (encrypt) {
                settings.J();
            }
            else {
                settings.Q();
            }

            // w(false) runs after the operation in both directions.
            settings.w(false);
		}

        public void ReadBooleanValue(string path) {
            // Null or empty paths do nothing, and any exception from FileSource is swallowed, so
            // cleanup after a transfer cannot throw.
            if (path == null || path.Length == 0) {
                return;
            }

            try {
                (new FileSource(path)).S();
            }
            catch (Exception) { }
        }

        private int DecodeBytes(byte[] value, TextBuffer result) {
            // The status is 0 on every path. Decoded bytes go to result via q. If X() throws a
            // CryptoException, BatchContext.B is written before the decoder output.
            int status = 0;
            CipherStream decoder = new CipherStream(null, new System.Object());
            decoder.m(false);
            decoder.S(value);
            decoder.D(8);
            try {
                decoder.X();
            }
            catch (CryptoException) {
                result.q(BatchContext.B);
            }
            result.q(decoder.B());

            return status;
        }

        /// <summary>Gets or sets a configuration value by name.</summary>
        protected internal override string ResolveRequest(RequestOption option) {
            // Dispatches on option name. When option.P() holds, the named value is returned.
            // Otherwise the new value is stored and "" is returned.
            if (option.X("RowLimit")) {
                if (option.P()) {
                    return rowLimit.o();
                }
                rowLimit.r(option.Y());
            }
            else if (option.X("RawEntry")) {
                if (option.P()) {
                    return rawEntry.o();
                }
                rawEntry.r(option.Y());
            }
            else if (option.X("Subfolder")) {
                if (option.P()) {
                    return subfolder.o();
                }
                subfolder.r(option.Y());
            }
            else if (option.X("DocMetaInfo")) {
                if (option.P()) {
                    return docMetaInfo.o();
                }
                docMetaInfo.r(option.Y());
            }
            else if (option.X("DocComment")) {
                if (option.P()) {
                    return docComment.o();
                }
                docComment.r(option.Y());
            }
            else if (option.X("PagingId")) {
                if (option.P()) {
                    return pagingId.o();
                }
                pagingId.r(option.Y());
            }
            else if (option.X("Scope")) {
                if (option.P()) {
                    return scope.o();
                }
                scope.r(option.Y());
            }
            else if (option.X("VersionURL")) {
                if (option.P()) {
                    return versionUrl.o();
                }
                // VersionURL, LibraryName, LastModified, Query and the encryption values are read
                // with option.w(); most other text options use option.Y().
                versionUrl.r(option.w());
            }
            else if (option.X("ResolveLibraryNames")) {
                if (option.P()) {
                    return string.Concat("", resolveLibraryNames);
                }
                resolveLibraryNames = option.v();
            }
            else if (option.X("LibraryName")) {
                if (option.P()) {
                    // Reading LibraryName resolves it first, so the read may trigger a SOAP lookup
                    // and fail with 904 when no library is set.
                    EnsureLibrary();
                    return resolvedLibraryName.o();
                }
                // Writing LibraryName overrides the cached resolved name directly and leaves
                // libraryName unchanged.
                resolvedLibraryName.r(option.w());
            }
            else if (option.X("ViewId")) {
                if (option.P()) {
                    return viewId.o();
                }
                viewId.r(option.Y());
            }
            else if (option.X("UseSOAP")) {
                if (option.P()) {
                    return string.Concat("", useSoap);
                }
                useSoap = option.v();
            }
            else if (option.X("CheckInType")) {
                if (option.P()) {
                    return string.Concat("", checkInType);
                }
                // Any value is accepted, and -1 means the SOAP check-in sends no CheckinType.
                checkInType = option.g();
            }
            else if (option.X("CheckOutToLocal")) {
                if (option.P()) {
                    return string.Concat("", checkOutToLocal);
                }
                checkOutToLocal = option.v();
            }
            else if (option.X("LastModified")) {
                if (option.P()) {
                    return string.Concat("", lastModified.o());
                }
                lastModified.r(option.w());
            }
            else if (option.X("StoreDocumentList")) {
                if (option.P()) {
                    return string.Concat("", storeDocumentList);
                }
                storeDocumentList = option.v();
            }
            else if (option.X("DocumentCount")) {
                if (option.P()) {
                    // DocumentCount and the Document* options can only be read; setting them
                    // returns "" and changes nothing. The count reflects the last listing made
                    // with StoreDocumentList on.
                    return string.Concat("", documentFileNames.X());
                }
            }
            else if (option.X("DocumentFileName")) {
                if (option.P()) {
                    int index = option.j();
                    // An index outside 0 to count-1 returns "" instead of throwing.
                    return (index >= 0 && index < documentFileNames.X()) ? documentFileNames.X(index) : "";
                }
            }
            else if (option.X("DocumentFileReference")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentFileRefs.X()) ? documentFileRefs.X(index) : "";
                }
            }
            else if (option.X("DocumentCreated")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentCreated.X()) ? documentCreated.X(index) : "";
                }
            }
            else if (option.X("DocumentModified")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentModified.X()) ? documentModified.X(index) : "";
                }
            }
            else if (option.X("DocumentAuthor")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentAuthors.X()) ? documentAuthors.X(index) : "";
                }
            }
            else if (option.X("DocumentCheckedOutBy")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentCheckedOutBy.X()) ? documentCheckedOutBy.X(index) : "";
                }
            }
            else if (option.X("DocumentSourceControlVersion")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentVersions.X()) ? documentVersions.X(index) : "";
                }
            }
            else if (option.X("DocumentIsFolder")) {
                if (option.P()) {
                    int index = option.j();
                    return (index >= 0 && index < documentIsFolder.X()) ? documentIsFolder.X(index) : "";
                }
            }
            else if (option.X("IncludeOrderById")) {
                if (option.P()) {
                    return string.Concat("", includeOrderById);
                }
                includeOrderById = option.v();
            }
            else if (option.X("Query")) {
                if (option.P()) {
                    return query.o();
                }
                query.r(option.w());
            }
            else if (option.X("EncryptionKey")) {
                if (option.P()) {
                    return GetEncryptionKey();
                }
                SetPassword(option.w());
            }
            else if (option.X("EncryptionIV")) {
                if (option.P()) {
                    return this.InitializeEndpoints();
                }
                SetSiteUrl(option.w());
            }
            else if (option.X("TempPath")) {
                if (option.P()) {
                    return GetTempPath();
                }
                SetTempPath(option.w());
            }
            else if (option.X("RPCStatusCode")) {
                if (option.P()) {
                    return string.Concat("", rpcStatusCode);
                }
            }
            else { //all other names are handled by the base class
                // Option names not matched above are handled by the base class.
                return base.ResolveRequest(option);
            }
            return "";
        }

        /// <summary>FireConnected.</summary>
        public override void OnConnected(int code, string description) {
			// Each forward calls the base handler first, then the listener when present.
			base.OnConnected(code, description);
			if (listener != null) {
				listener.FireConnected(code, description);
			}
		}

		/// <summary>FireDisconnected.</summary>
		public override void OnDisconnected(int code, string description) {
			base.OnDisconnected(code, description);
			if (listener != null) {
				listener.FireDisconnected(code, description);
			}
		}

		/// <summary>FireDocument.</summary>
		public void RaiseDocumentEvent(string name, string fileRef, string created, string modified, string author, string checkedOutBy, string version, bool isFolder) {
			if (listener != null) {
				listener.FireDocument(name, fileRef, created, modified, author, checkedOutBy, version, isFolder);
			}
		}

		/// <summary>FireEndTransfer.</summary>
		public override void OnEndTransfer(int direction) {
			base.OnEndTransfer(direction);
			if (listener != null) {
				listener.FireEndTransfer(direction);
			}
		}

		/// <summary>FireError.</summary>
		public override void OnError(int code, string description) {
			base.OnError(code, description);
			if (listener != null) {
				listener.FireError(code, description);
			}
		}

		/// <summary>FireStartTransfer.</summary>
		public override void OnStartTransfer(int direction) {
			base.OnStartTransfer(direction);
			if (listener != null) {
				listener.FireStartTransfer(direction);
			}
		}

		/// <summary>FireTransfer.</summary>
		public override void OnDataBlock(int direction, long bytesTransferred, byte[] text) {
            // The percent value comes from g[direction].X(bytesTransferred) before it is forwarded
            // to OnTransfer.
            OnTransfer(direction, bytesTransferred, ((TransferHost)this).g[direction].X(bytesTransferred), text);
		}

		/// <summary>FireTransfer.</summary>
		public override void OnTransfer(int direction, long bytesTransferred, int percentDone, byte[] text) {
			base.OnTransfer(direction, bytesTransferred, percentDone, text);
			if (listener != null) {
				listener.FireTransfer(direction, bytesTransferred, percentDone, text);
			}
		}

		/// <summary>FireSSLStatus.</summary>
		public override void FireSSLStatus(string message) {
			base.FireSSLStatus(message);
			if (listener != null) {
				listener.FireSSLStatus(message);
			}
		}

		/// <summary>FireSSLServerAuthentication.</summary>
		public override void FireSSLServerAuthentication(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
			base.FireSSLServerAuthentication(certEncoded, certSubject, certIssuer, status, accept);
			if (listener != null) {
				listener.FireSSLServerAuthentication(certEncoded, certSubject, certIssuer, status, accept);
			}
		}

		/// <summary>FireVersion.</summary>
		public void RaiseVersionEvent(string comments, string createdBy, string created, long size, string url, string version) {
			if (listener != null) {
				listener.FireVersion(comments, createdBy, created, size, url, version);
			}
		}
		#region Encryption helper methods

		/// <summary>Gets the name of a new temporary file in the temp path.</summary>
		public void ReadTempPathContent(TextBuffer result) {
            // result receives file.q() from the FileSource built on tempPath, after file.S().
            // SendRpcRequest and DownloadDocument use that name as the intermediate encrypted
            // file.
            FileSource file = FileSource.J(tempPath.o());
			string name = file.q();
			file.S();
            result.r(name);
        }

		private void LoadKeyAndIv(TextBuffer key, TextBuffer iv) { /* decode the key and IV, or derive them from the password. */
			// Supplies the key and IV for CreateDecryptor. Stored key and IV are used when both
			// are set; otherwise they are derived from encryptionPassword.
			KeyGenerator generator = new KeyGenerator();
			byte[] rawKey = null; /* rawkey*/
			byte[] rawIv = null; /* rawIV*/

			if (encryptionKey.a() > 0 && encryptionIv.a() > 0) {
				DecodeBytes(encryptionKey.P(), key);
                DecodeBytes(encryptionIv.P(), iv);
            }
			else {
				generator.M(encryptionPassword.o());
				// Sizes per selector: for example, 0 and 9 give a 32-byte key with a 16-byte IV, 1
				// gives 56 and 8, 3 gives 8 and 8, 8 gives 24 and 8, and 6 gives a 128-byte key
				// with an empty IV.
				if (encryptionAlgorithm == 0) { rawKey = new byte[32]; rawIv = new byte[16]; }
				else if (encryptionAlgorithm == 1) { rawKey = new byte[56]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 2) { rawKey = new byte[16]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 3) { rawKey = new byte[8]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 4) { rawKey = new byte[16]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 5) { rawKey = new byte[16]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 6) { rawKey = new byte[128]; rawIv = new byte[0]; }
				else if (encryptionAlgorithm == 7) { rawKey = new byte[16]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 8) { rawKey = new byte[24]; rawIv = new byte[8]; }
				else if (encryptionAlgorithm == 9) { rawKey = new byte[32]; rawIv = new byte[16]; }

				try {
					// Any exception while generating the key or IV is turned into CryptoException
					// 2801.
					generator.w(10, rawKey, rawIv, false);
					key.q(rawKey);
					iv.q(rawIv);
				}
				catch (Exception) {
					throw new CryptoException(2801, "Error when get key and iv.");
				}
			}
		}

		private SymmetricCipher CreateDecryptor() { /* Decrypting */
			// Selector 0 gives Aes256Decryptor and 1 DesDecryptor; each class uses CBC with PKCS7
			// padding. Any value outside 0–9 throws 2801.
			TextBuffer key = new TextBuffer();
			TextBuffer iv = new TextBuffer();
			LoadKeyAndIv(key, iv);

			if (encryptionAlgorithm == 0) {
				return new Aes256Decryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 1) {
				return new DesDecryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 2) {
				return new Aes128Decryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 3) {
				return new TripleDesDecryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 4) {
				return new Rc2Decryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 5) {
				return new Aes192Decryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 6) {
				return new RijndaelDecryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 7) {
				// Selector 7 is the only one that passes an extra argument, 64.
				return new Rc4Decryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 64);
			}
			else if (encryptionAlgorithm == 8) {
				return new BlowfishDecryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else if (encryptionAlgorithm == 9) {
				return new Aes64Decryptor(key.P(), iv.P(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
			}
			else throw new CryptoException(2801, "Error when get decryptor.");
        }
        #endregion
    }
}
