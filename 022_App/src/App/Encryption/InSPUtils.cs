using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace App.Encryption {
internal partial class SharePointConnection : SoapClientBase {
protected internal bool IsActive;
protected internal bool UsesFormAuth;
protected internal bool UsesSpOnlineAuth;
protected internal bool UsesSpOnlineSso;
protected internal bool LoggingEnabled;
protected internal int AdfsAuthScheme;
private bool parseCustomResponse;
private XPathNavigator xmlNavigator;
private const int NameUserPrincipal = 8;
[DllImport("advapi32.dll",
EntryPoint = "CredReadW",
CharSet = CharSet.Unicode,
SetLastError = true)]
private static extern bool CredRead(String target, CredentialType type, int flags, out IntPtr cred);
[DllImport("advapi32.dll",
EntryPoint = "CredFree",
CharSet = CharSet.Unicode,
SetLastError = true)]
private static extern void CredFree(IntPtr cred);
[DllImport("secur32.dll",
EntryPoint = "GetUserNameEx",
CharSet = CharSet.Auto)]
internal static extern int GetUserNameEx(int NameFormat,
StringBuilder NameBuffer, ref int nSize);
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
private struct CredentialInfo {
public int Flags;
public int Type;
[MarshalAs(UnmanagedType.LPWStr)] public string TargetName;
[MarshalAs(UnmanagedType.LPWStr)] public string Comment;
public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
public int CredentialBlobSize;
public IntPtr CredentialBlob;
public int Persist;
public int AttributeCount;
public IntPtr Attributes;
[MarshalAs(UnmanagedType.LPWStr)] public string TargetAlias;
[MarshalAs(UnmanagedType.LPWStr)] public string UserName;
}
protected internal TextBuffer RequestBuffer = new TextBuffer();
protected internal TextBuffer ResponseBuffer = new TextBuffer();
protected internal TextBuffer StsEndpoint = new TextBuffer();
private ServerContext serverContext = null;
protected internal TextBuffer IncludedFields = new TextBuffer();
protected internal TextBuffer ListsUrl = new TextBuffer();
protected internal TextBuffer ViewsUrl = new TextBuffer();
protected internal TextBuffer WebsUrl = new TextBuffer();
protected internal TextBuffer UserGroupUrl = new TextBuffer();
protected internal TextBuffer AdminUrl = new TextBuffer();
protected internal TextBuffer WorkflowUrl = new TextBuffer();
protected internal TextBuffer SpSearchUrl = new TextBuffer();
protected internal TextBuffer SearchUrl = new TextBuffer();
protected internal TextBuffer CopyUrl = new TextBuffer();
protected internal TextBuffer VersionsUrl = new TextBuffer();
protected internal TextBuffer AuthenticationUrl = new TextBuffer();
protected internal TextBuffer UserName = new TextBuffer();
protected internal TextBuffer Password = new TextBuffer();
protected internal TextBuffer SiteBaseUrl = new TextBuffer();
protected internal TextBuffer SiteUrl = new TextBuffer();
protected internal TextBuffer SpOnlineCookies = new TextBuffer();
protected internal TextBuffer FormBasedCookies = new TextBuffer();
public SharePointConnection(object owner, object context) : base(owner, context) {
if (owner is ServerContext) {
serverContext = (ServerContext)owner;
}
WebsUrl = new TextBuffer();
ListsUrl = new TextBuffer();
try {
this.InitializeEndpoints();
SetAuthenticationMode(4);
AdfsAuthScheme = 4;
parseCustomResponse = false;
LoggingEnabled = false;
UsesFormAuth = false;
xmlNavigator = new XPathNavigator(null, context);
StsEndpoint.r("https://login.microsoftonline.com/rst2.srf");
} catch (CryptoException) { }
}
/** @brief Initializes all locally stored values to defaults. */
public void InitializeEndpoints() {
IsActive = true;
UsesSpOnlineAuth = false;
UsesSpOnlineSso = false;
UsesFormAuth = false;
IncludedFields.r("Title,ID,Created");
// defaults
WebsUrl.r("_vti_bin/Webs.asmx");
ListsUrl.r("_vti_bin/Lists.asmx");
this.ViewsUrl.r("_vti_bin/Views.asmx");
UserGroupUrl.r("_vti_bin/UserGroup.asmx");
AdminUrl.r("_vti_adm/Admin.asmx");
WorkflowUrl.r("_vti_bin/Workflow.asmx");
SpSearchUrl.r("_vti_bin/spsearch.asmx");
SearchUrl.r("_vti_bin/search.asmx");
CopyUrl.r("_vti_bin/copy.asmx");
VersionsUrl.r("_vti_bin/versions.asmx");
AuthenticationUrl.r("_vti_bin/authentication.asmx");
yw("");
SpOnlineCookies.S();
FormBasedCookies.S();
this.ApplyCredentials();
}
/** @brief Initializes all messaging objects. */
public void ApplyCredentials() {
base.X();
yn(0);
SetHeaderUserName(UserName.o());
SetHeaderPassword(Password.o());
}
protected internal override void ProcessRequest(RequestContext request) {
if (IsActive) { base.ProcessRequest(request); }
}
public override void ApplyCookieHeaders(string name, bool[] handled) {
if ((!handled[0]))
{
if ((UsesFormAuth && FormBasedCookies.a() > 0))
{
RequestOption option = new RequestOption("HttpCookies=" + FormBasedCookies.o());
ResolveRequest(option);
}
if ((UsesSpOnlineAuth && SpOnlineCookies.a() > 0))
{
RequestOption option = new RequestOption("HttpCookies=" + SpOnlineCookies.o());
ResolveRequest(option);
}
}
}
/** @brief Returns the complete outbound request, including all headers and payloads */
public String GetRequestText() { return base.R(); }
/** @brief Sets the Username SharePoint uses to connect to the customer's site. */
public void SetUserName(String value) { UserName.r(value); }
/** @brief Sets the Password SharePoint uses to connect to the customer's site. */
public void SetPassword(String value) { Password.r(value); }
/** @brief Sets the URL of the SharePoint instance. */
public void SetSiteUrl(String url) {
SiteBaseUrl.r(url);
if ((false == SiteBaseUrl.P("/"))) SiteBaseUrl.g("/");
}
/** @brief Sets which authentication should be performed to connect to SharePoint Server. */
public void SetAuthenticationMode(int mode) {
if ((mode == 6))
{
SetFormBasedAuth(true);
}
else if ((mode == 7))
{
SetSpOnlineAuth(true);
}
else
{
MH(mode);
}
}
protected internal void SetHeaderUserName(String value) {
MK(value);
}
protected internal void SetHeaderPassword(String value) {
ME(value);
}
protected internal void SetUrl(String url) {
Mg(url);
}
protected internal void SetSpOnlineAuth(bool enabled) {
if (enabled)
{
UsesSpOnlineAuth = true;
MH(0);
}
else
{
UsesSpOnlineAuth = false;
MH(4);
}
}
protected internal void SetFormBasedAuth(bool enabled) {
if (enabled)
{
UsesFormAuth = true;
MH(0);
}
else
{
UsesFormAuth = false;
MH(4);
}
}
/** @brief Gets the Username SharePoint uses to connect to the customer's site. */
public String GetUserName() { return UserName.o(); }
/** @brief Gets the Password SharePoint uses to connect to the customer's site. */
public String GetPassword() { return Password.o(); }
/** @brief Gets the URL of the SharePoint instance. */
public String GetSiteUrl() { return SiteBaseUrl.o(); }
/** @brief Gets which authentication to connect to the customer's site. */
public int GetAuthStatus() {
if (UsesFormAuth) return 6;
else if (UsesSpOnlineAuth) return 7;
return LH();
}
/** @brief Enables or disables logging. */
public void SetLogging(bool enabled) {
LoggingEnabled = enabled;
if (LoggingEnabled)
{
RequestBuffer.S();
ResponseBuffer.S();
}
}
/** @brief Gets whether or not logging is enabled. */
public bool IsLogging() { return LoggingEnabled; }
/** @brief Outbound HTTP Request. */
public void AppendRequest(String text) { RequestBuffer.g(text); }
/** @brief Log for inbound HTTP Response. */
public void AppendResponse(byte[] data, int length) {
ResponseBuffer.g(CertificateHelper.z(data));
}
/** @brief Outbound HTTP Request. */
public String GetRequest() { return RequestBuffer.o(); }
/** @brief Length of outbound HTTP Request. */
public int GetRequestLength() { return RequestBuffer.a(); }
/** @brief Inbound HTTP Response. */
public String GetResponse() { return ResponseBuffer.o(); }
/** @brief Length of inbound HTTP Response. */
public int GetResponseLength() { return ResponseBuffer.a(); }
protected internal void ValidateSiteUrl() {
if (((SiteBaseUrl.a() == 0) && (SiteUrl.a() == 0)))
{
throw new CryptoException(905, "Please provide a URL for the SharePoint server.");
}
}
protected internal void CheckSoapErrors(String methodName, String resultNode) {
TextBuffer node = new TextBuffer();
node.r(resultNode);
TextBuffer path = new TextBuffer();
path.r("/soap:Envelope/soap:Body/");
path.g(methodName);
path.g("Response/");
path.g(methodName);
path.g("Result/Results/");
if ((node.a() != 0))
{
path.g(resultNode);
path.g("/");
}
if ((base.B(path.o())))
{
TextBuffer itemPath = new TextBuffer();
this.L(path.o());
int count = base.D();
int index;
for (index = 1; (index <= count); index++)
{
itemPath.r(path.o());
itemPath.g("[");
itemPath.X(index);
itemPath.g("]/ErrorText");
if ((base.B(itemPath.o())))
{
this.L(itemPath.o());
throw new CryptoException(909, base.o());
}
}
}
}
protected internal void DecodeEscapedChar(TextBuffer encoded, TextBuffer decoded) {
bool matched = encoded.F("_x0020_");
if ( matched ) { decoded.r(" "); } else {
matched = encoded.F("_x0026_");
if ( matched ) { decoded.r("&"); } else {
matched = encoded.F("_x0027_");
if ( matched ) { decoded.r("\'"); } else {
matched = encoded.F("_x002d_");
if ( matched ) { decoded.r("-"); } else {
matched = encoded.F("_x007b_");
if ( matched ) { decoded.r("{"); } else {
matched = encoded.F("_x007d_");
if ( matched ) { decoded.r("}"); } else {
decoded.r(encoded.o());
}}}}}}
}
protected internal void DecodeXmlName(TextBuffer encoded, TextBuffer decoded) {
decoded.S();
TextBuffer pending = new TextBuffer();
int state = 0;
for (int index = 0; (index < encoded.a()); index++)
{
char current = encoded.DD(index);
bool isHexDigit = ((current >= '0' && current <= '9') || (current >= 'a' && current <= 'f') || (current >= 'A' && current <= 'F'));
bool invalid = false;
switch (state)
{
case 0:
if ((current == '_')) { pending.y(current); state = 1; }
else { decoded.y(current); }
break;
case 1:
if ((current == 'x')) { pending.y(current); state = 2; }
else { invalid = true; }
break;
case 2:
if (isHexDigit) { pending.y(current); state = 3; }
else { invalid = true; }
break;
case 3:
if (isHexDigit) { pending.y(current); }
else if ((current == '_')) { pending.y(current); state = 4; }
else { invalid = true; }
break;
}
if (invalid)
{
decoded.g(pending.o());
pending.S();
decoded.y(current);
state = 0;
}
if ((state == 4))
{
TextBuffer character = new TextBuffer();
DecodeEscapedChar(pending, character);
pending.S();
decoded.g(character.o());
state = 0;
}
if (((index == encoded.a() - 1) && (state != 0)))
{
decoded.g(pending.o());
pending.S();
state = 0;
}
}
if ((decoded.c("ows_")))
{
decoded.i(4);
}
}
protected internal void EncodeXmlName(TextBuffer name, TextBuffer encoded) {
encoded.S();
for (int index = 0; (index < name.a()); index++)
{
if ((name.DD(index) == ' ')) {
encoded.g("_x0020_");
}else if ((name.DD(index) == '&')) {
encoded.g("_x0026_");
}else if ((name.DD(index) == '\'')) {
encoded.g("_x0027_");
}else if ((name.DD(index) == '-')) {
encoded.g("_x002d_");
}else if ((name.DD(index) == '{')) {
encoded.g("_x007b_");
}else if ((name.DD(index) == '}')) {
encoded.g("_x007d_");
}else {
encoded.y(name.DD(index));
}
}
}
/** @brief Prepares an outbound SharePoint SOAP request. */
protected internal void BuildSoapResponsePath(String methodName, TextBuffer resultPath) {
BuildSoapRequest(methodName, "", resultPath);
}
protected internal void BuildSoapRequest(String methodName, String namespaceSuffix, TextBuffer resultPath) {
TextBuffer methodNamespace = new TextBuffer();
TextBuffer soapAction = new TextBuffer();
((BatchContext)this).D("MethodNamespacePrefix=");
w(methodName);
methodNamespace.r("http://schemas.microsoft.com/sharepoint/soap/");
methodNamespace.g(namespaceSuffix);
SetHeaderPassword(GetPassword());
SetHeaderUserName(GetUserName());
soapAction.r("http://schemas.microsoft.com/sharepoint/soap/");
soapAction.g(namespaceSuffix);
soapAction.g(methodName);
base.v(methodNamespace.o());
o(soapAction.o());
resultPath.r("/soap:Envelope/soap:Body/");
resultPath.g(methodName);
resultPath.g("Response/");
resultPath.g(methodName);
resultPath.g("Result");
}
protected internal void EnsureSpOnlineCookies()
{
if (UsesSpOnlineAuth)
{
if ((SpOnlineCookies.a() == 0))
AuthenticateSpOnline();
if ((SpOnlineCookies.a() == 0))
throw new CryptoException(909, "Failed to get security cookies of SPOnline.");
RequestOption option = new RequestOption("HttpCookies=" + SpOnlineCookies.o());
ResolveRequest(option);
}
}
protected internal void EnsureFormCookies()
{
if (UsesFormAuth)
{
if ((FormBasedCookies.a() == 0))
LoginFormBased();
if ((FormBasedCookies.a() == 0))
throw new CryptoException(909, "Failed to get Form-based cookies.");
SetAuthenticationMode(0);
RequestOption option = new RequestOption("HttpCookies=" + FormBasedCookies.o());
ResolveRequest(option);
}
}
/** @brief Invokes a built-in method on a SharePoint server, for those methods which do not explicitly correspond to any of our existing methods. */
public String ExecuteCall(String url, String body, String headers) {
string result;
base.E();
IsActive = false;
ys(1);
SetHeaderUserName(GetUserName());
SetHeaderPassword(GetPassword());
yn(0);
EnsureFormCookies();
EnsureSpOnlineCookies();
if ((headers != null))
{
yw(headers);
}
if ((body != null))
{
MR(CertificateHelper.iK(body));
SetUrl(url);
MP(2);
}
else
{
((ClientBase)this).D(url);
SetUrl(url);
MP(1);
}
IsActive = true;
result = CertificateHelper.z(LQ());
if ((parseCustomResponse))
{
TextBuffer response = new TextBuffer();
response.r(result);
xmlNavigator.A();
xmlNavigator.o(true);
xmlNavigator.z(response.o());
}
return result;
}
protected internal void CopyStream(DataStream source, AttachmentData target) {
byte[] buffer = new byte[30720];
try
{
int read = source.f(buffer, 0, buffer.Length);
while ((read > 0))
{
target.X(CertificateHelper.m(buffer, 0, read));
buffer = new byte[30720];
read = source.f(buffer, 0, buffer.Length);
}
} catch (IOException) {
throw new CryptoException(901, "Could not read data from upload stream.");
}
}
protected internal void CopyFile(String fileName, AttachmentData target) {
try {
FileSource file = new FileSource(fileName);
BufferedReader reader = new BufferedReader(file);
long remaining = file.c();
byte[] chunk = null;
while ((remaining > 0))
{
int size = (int)((remaining > 30720) ? 30720 : remaining);
chunk = new byte[size];
reader.f(chunk, 0, size);
remaining -= size;
target.X(CertificateHelper.m(chunk, 0, size));
}
reader.M();
} catch (FileNotFoundException) {
throw new CryptoException(901, "The file " + fileName + " could not be found.");
} catch (IOException) {
throw new CryptoException(901, "The file " + fileName + " could not be opened.");
}
}
protected internal void ExecuteRequest(String path) {
this.SendRequest(path, false);
}
protected internal void SendRequest(String path, bool resetBody) {
TextBuffer url = new TextBuffer();
TextBuffer error = new TextBuffer();
TextBuffer message = new TextBuffer();
try {
this.ValidateSiteUrl();
if ((SiteUrl.a() > 0))
{
this.SetUrl(SiteUrl.o());
}
else
{
url.r(SiteBaseUrl.o());
url.g(path);
this.SetUrl(url.o());
}
this.EnsureFormCookies();
EnsureSpOnlineCookies();
base.J(1);
N();
if ((resetBody))
{
MR(BatchContext.B);
}
}
catch (CryptoException ex)
{
error.r(dQ());
if ((error.A("xml") > -1))
{
message.r(bA());
if (((BatchContext)this).m(bV()) > 0)
{
message.g(" (");
message.g(bV());
message.g(")");
}
else if (message.J("Guid should contain 32 digits with 4 dashes (xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx)."))
{
message.g("  Please check the list name.");
}
else if ((((BatchContext)this).m(message.o()) == 0) && (((BatchContext)this).m(bX()) > 0) && (((BatchContext)this).m(bN()) > 0))
{
message.r(bX());
message.g(" (");
message.g(bN());
message.g(")");
}
throw new CryptoException(909, message.o());
}
if (((LQ().Length > 0) && (ex.g() == 201)))
{
throw new CryptoException(910, "The response did not contain valid XML.");
}
throw ex;
}
}
protected internal String ReadStringValue(String path) {
String value = base.y(path);
return value;
}
protected internal bool ReadBooleanValue(String path) {
String value = this.ReadStringValue(path);
if ((P(value, "") == 0))
return false;
if ((P(value, "1") == 0))
return true;
if ((P(value, "TRUE") == 0))
return true;
return false;
}
protected internal int ReadIntValue(String path) {
String value = this.ReadStringValue(path);
return ((BatchContext)this).J(value);
}
protected internal void EscapeXml(TextBuffer text) {
TextBuffer escaped = new TextBuffer();
int index = 0;
while ((index < text.a()))
{
if ((text.DD(index) == '&'))
{
if ((index < (text.a() - 4) && ((text.DD((index + 1)) == 'a') && (text.DD((index + 2)) == 'm') && (text.DD((index + 3)) == 'p')) && text.DD((index + 4)) == ';')) {
escaped.g("&amp;");
index += 4;
}else if ((index < (text.a() - 5) && ((text.DD((index + 1)) == 'a') && (text.DD((index + 2)) == 'p') && (text.DD((index + 3)) == 'o') && (text.DD((index + 4)) == 's')) && text.DD((index + 5)) == ';')) {
escaped.g("&apos;");
index += 5;
}else if ((index < (text.a() - 5) && ((text.DD((index + 1)) == 'q') && (text.DD((index + 2)) == 'u') && (text.DD((index + 3)) == 'o') && (text.DD((index + 4)) == 't')) && text.DD((index + 5)) == ';')) {
escaped.g("&quot;");
index += 5;
}else if ((index < (text.a() - 3) && ((text.DD((index + 1)) == 'l') && (text.DD((index + 2)) == 't')) && text.DD((index + 3)) == ';')) {
escaped.g("&lt;");
index += 3;
}else if ((index < (text.a() - 3) && ((text.DD((index + 1)) == 'g') && (text.DD((index + 2)) == 't')) && text.DD((index + 3)) == ';')) {
escaped.g("&gt;");
index += 3;
}else {
escaped.g("&amp;");
}
}else if ((text.DD(index) == '\'')) {
escaped.g("&apos;");
}else if ((text.DD(index) == '\"')) {
escaped.g("&quot;");
}else if ((text.DD(index) == '<')) {
escaped.g("&lt;");
}else if ((text.DD(index) == '>')) {
escaped.g("&gt;");
}else {
escaped.y(text.DD(index));
}
index++;
}
text.Z(escaped);
}
protected internal void SendEscapedRequest(String path, String body) {
TextBuffer content = new TextBuffer();
content.r(body);
EscapeXml(content);
this.S(path, content.o());
}
protected internal void SendBinaryRequest(String path, byte[] data, int length) {
B(path, data, length);
}
protected internal void SendRequestWithBody(String path, String body) {
this.S(path, body);
}
private void GetTimestamps(TextBuffer created, TextBuffer expires) {
DateFormatter formatter = new DateFormatter();
String format = "yyyy-MM-dd\'T\'HH:mm:ss\'Z\'";
created.r(formatter.u(format));
expires.r(formatter.u(format));
}
protected internal void AuthenticateSpOnline() {
XPathNavigator navigator = new XPathNavigator(null, new object());
HttpRequest request = new HttpRequest(this, new object());
string realmUrl = "https://login.microsoftonline.com/GetUserRealm.srf";
TextBuffer siteRoot = new TextBuffer();
TextBuffer idcrlUrl = new TextBuffer();
TextBuffer body = new TextBuffer();
bool found = true;
if (IsLogging())
{
request.Mo(true);
}
request.Mg(SiteBaseUrl.o());
request.ys(1);
siteRoot.r(SiteBaseUrl.o());
navigator.o(true);
if ((((BatchContext)this).m(request.du()) > 0) && (e(request.du(), "/") != 0))
{
int position = siteRoot.A(request.du());
if (position != -1)
{
siteRoot.m(0, position);
}
}
if ((false == siteRoot.P("/")))
{
siteRoot.y('/');
}
idcrlUrl.r(siteRoot.o());
idcrlUrl.g("_vti_bin/idcrl.svc/");
request.Mg("");
SpOnlineCookies.S();
if (false == UsesSpOnlineSso)
{
TextBuffer created = new TextBuffer();
TextBuffer expires = new TextBuffer();
GetTimestamps(created, expires);
body.g("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
body.g("\r\n<S:Envelope xmlns:S=\"http://www.w3.org/2003/05/soap-envelope\" ");
body.g("\r\n    xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\" ");
body.g("\r\n    xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\" ");
body.g("\r\n    xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\" ");
body.g("\r\n    xmlns:wsa=\"http://www.w3.org/2005/08/addressing\" ");
body.g("\r\n    xmlns:wst=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">");
body.g("\r\n  <S:Header>");
body.g("\r\n    <wsa:Action S:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</wsa:Action>");
body.g("\r\n    <wsa:To S:mustUnderstand=\"1\">PARAM_STSENDPOINT</wsa:To>");
body.g("\r\n    <ps:AuthInfo xmlns:ps=\"http://schemas.microsoft.com/LiveID/SoapServices/v1\" Id=\"PPAuthInfo\">");
body.g("\r\n      <ps:BinaryVersion>5</ps:BinaryVersion>");
body.g("\r\n      <ps:HostingApp>Managed IDCRL</ps:HostingApp>");
body.g("\r\n    </ps:AuthInfo>");
body.g("\r\n    <wsse:Security>");
body.g("\r\n      <wsse:UsernameToken wsu:Id=\"user\">");
body.g("\r\n         <wsse:Username>PARAM_USERNAME</wsse:Username>");
body.g("\r\n         <wsse:Password>PARAM_PASSWORD</wsse:Password>");
body.g("\r\n      </wsse:UsernameToken>");
body.g("\r\n      <wsu:Timestamp Id=\"Timestamp\">");
body.g("\r\n        <wsu:Created>PARAM_CREATEDTIME</wsu:Created>");
body.g("\r\n        <wsu:Expires>PARAM_EXPIREDTIME</wsu:Expires>");
body.g("\r\n      </wsu:Timestamp>");
body.g("\r\n    </wsse:Security>");
body.g("\r\n  </S:Header>");
body.g("\r\n  <S:Body>");
body.g("\r\n    <wst:RequestSecurityToken xmlns:wst=\"http://schemas.xmlsoap.org/ws/2005/02/trust\" Id=\"RST0\">");
body.g("\r\n      <wst:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</wst:RequestType>");
body.g("\r\n      <wsp:AppliesTo>");
body.g("\r\n        <wsa:EndpointReference>");
body.g("\r\n          <wsa:Address>sharepoint.com</wsa:Address>");
body.g("\r\n        </wsa:EndpointReference>");
body.g("\r\n      </wsp:AppliesTo>");
body.g("\r\n      <wsp:PolicyReference URI=\"MBI\"></wsp:PolicyReference>");
body.g("\r\n    </wst:RequestSecurityToken>");
body.g("\r\n  </S:Body>");
body.g("\r\n</S:Envelope>");
body.N("PARAM_STSENDPOINT", StsEndpoint.o());
body.N("PARAM_CREATEDTIME", created.o());
body.N("PARAM_EXPIREDTIME", expires.o());
body.N("PARAM_USERNAME", GetUserName());
body.N("PARAM_PASSWORD", GetPassword());
request.MH(0);
request.Mb("application/soap+xml; charset=utf-8");
request.MR(CertificateHelper.iK(body.o()));
request.Mg(StsEndpoint.o());
request.MP(2);
}
else
{
TextBuffer userName = new TextBuffer();
if ((((BatchContext)this).m(GetUserName()) == 0))
{
TextBuffer currentUser = new TextBuffer();
GetCurrentUserPrincipalName(currentUser);
if ((currentUser.a() == 0))
{
throw new CryptoException(913, "Username is empty, please check your credentials.");
}
userName.Z(currentUser);
}
else
{
userName.r(GetUserName());
}
body.S();
body.g("login=");
body.Dr(userName.o());
body.g("");
request.Mb("application/x-www-form-urlencoded");
request.MR(CertificateHelper.iK(body.o()));
request.J(realmUrl);
navigator.A();
navigator.z(CertificateHelper.z(request.LQ()));
found = navigator.k("/RealmInfo/STSAuthURL/");
if ((false == found))
{
throw new CryptoException(913, "Unrecognized response when getting SharePoint online SSO authentication URL, please check your credentials.");
}
navigator.WI("/RealmInfo/STSAuthURL/");
TextBuffer authUrl = new TextBuffer();
authUrl.r(navigator.Nv());
if ((((BatchContext)this).m(GetUserName()) != 0) && (((BatchContext)this).m(GetPassword()) == 0))
{
TextBuffer target = new TextBuffer();
TextBuffer storedUser = new TextBuffer();
bool otherUser = false;
request.Mg(authUrl.o());
target.r(request.dA());
ReadStoredCredentialUser(target.o(), storedUser);
if ((storedUser.a() != 0))
{
bool[] matches = new bool[1];
matches[0] = false;
MatchUserNames(userName.o(), storedUser.o(), matches);
if ((!matches[0]))
{
otherUser = true;
}
}
if (otherUser)
{
throw new CryptoException(913, "Found another user in credential manager, please check your credentials.");
}
}
request.Mb("application/soap+xml");
request.kl = kl;
((HttpTransport)request).B = ((HttpTransport)this).B;
body.S();
body.g("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
body.g("\r\n<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://www.w3.org/2005/08/addressing\" xmlns:u=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">");
body.g("\r\n  <s:Header>");
body.g("\r\n    <a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>");
body.g("\r\n    <a:ReplyTo>");
body.g("\r\n      <a:Address>http://www.w3.org/2005/08/addressing/anonymous</a:Address>");
body.g("\r\n    </a:ReplyTo>");
body.g("\r\n    <a:To s:mustUnderstand=\"1\">TOURL</a:To>");
body.g("\r\n    <o:Security s:mustUnderstand=\"1\" xmlns:o=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">");
body.g("\r\n      <o:UsernameToken>");
body.g("\r\n        <o:Username>USERNAME</o:Username>");
body.g("\r\n        <o:Password>PASSWORD</o:Password>");
body.g("\r\n      </o:UsernameToken>");
body.g("\r\n    </o:Security>");
body.g("\r\n  </s:Header>");
body.g("\r\n  <s:Body>");
body.g("\r\n    <t:RequestSecurityToken xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">");
body.g("\r\n      <wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\">");
body.g("\r\n        <a:EndpointReference>");
body.g("\r\n          <a:Address>urn:federation:MicrosoftOnline</a:Address>");
body.g("\r\n        </a:EndpointReference>");
body.g("\r\n      </wsp:AppliesTo>");
body.g("\r\n      <t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>");
body.g("\r\n      <t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>");
body.g("\r\n    </t:RequestSecurityToken>");
body.g("\r\n  </s:Body>");
body.g("\r\n</s:Envelope>");
body.N("USERNAME", userName.o());
body.N("PASSWORD", GetPassword());
body.N("TOURL", authUrl.o());
request.MR(CertificateHelper.iK(body.o()));
request.J(authUrl.o());
navigator.A();
navigator.z(CertificateHelper.z(request.LQ()));
found = navigator.WW("/Envelope/Body/t:RequestSecurityTokenResponse/t:RequestedSecurityToken/saml:Assertion");
if ((false == found))
{
throw new CryptoException(913, "0 Unrecognized response when getting Federated Active Directory authentication, please check your credentials.");
}
navigator.WI("/Envelope/Body/t:RequestSecurityTokenResponse/t:RequestedSecurityToken/saml:Assertion");
body.S();
body.g("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
body.g("\r\n<S:Envelope xmlns:S=\"http://www.w3.org/2003/05/soap-envelope\" ");
body.g("\r\n    xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\" ");
body.g("\r\n    xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\" ");
body.g("\r\n    xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\" ");
body.g("\r\n    xmlns:wsa=\"http://www.w3.org/2005/08/addressing\" ");
body.g("\r\n    xmlns:wst=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">");
body.g("\r\n  <S:Header>");
body.g("\r\n    <wsa:Action S:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</wsa:Action>");
body.g("\r\n    <wsa:To S:mustUnderstand=\"1\">PARAM_STSENDPOINT</wsa:To>");
body.g("\r\n    <ps:AuthInfo xmlns:ps=\"http://schemas.microsoft.com/LiveID/SoapServices/v1\" Id=\"PPAuthInfo\">");
body.g("\r\n      <ps:BinaryVersion>5</ps:BinaryVersion>");
body.g("\r\n      <ps:HostingApp>Managed IDCRL</ps:HostingApp>");
body.g("\r\n    </ps:AuthInfo>");
body.g("\r\n    <wsse:Security>PARAM_ASSERTION</wsse:Security>");
body.g("\r\n  </S:Header>");
body.g("\r\n  <S:Body>");
body.g("\r\n    <wst:RequestSecurityToken xmlns:wst=\"http://schemas.xmlsoap.org/ws/2005/02/trust\" Id=\"RST0\">");
body.g("\r\n      <wst:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</wst:RequestType>");
body.g("\r\n      <wsp:AppliesTo>");
body.g("\r\n        <wsa:EndpointReference>");
body.g("\r\n          <wsa:Address>sharepoint.com</wsa:Address>");
body.g("\r\n        </wsa:EndpointReference>");
body.g("\r\n      </wsp:AppliesTo>");
body.g("\r\n      <wsp:PolicyReference URI=\"MBI\"></wsp:PolicyReference>");
body.g("\r\n      <wst:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</wst:KeyType>\r\n");
body.g("\r\n      <wst:TokenType>urn:oasis:names:tc:SAML:1.0:assertion</wst:TokenType>\r\n");
body.g("\r\n    </wst:RequestSecurityToken>");
body.g("\r\n  </S:Body>");
body.g("\r\n</S:Envelope>");
body.N("PARAM_STSENDPOINT", StsEndpoint.o());
body.N("PARAM_ASSERTION", navigator.Nb());
request.MH(0);
request.Mb("application/soap+xml; charset=utf-8");
request.MR(CertificateHelper.iK(body.o()));
request.Mg(StsEndpoint.o());
request.MP(2);
}
navigator.A();
navigator.z(CertificateHelper.z(request.LQ()));
found = navigator.k("/S:Envelope/S:Body/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken/wsse:BinarySecurityToken/");
if ((false == found))
{
throw new CryptoException(913, "Unrecognized response when getting SharePoint online security cookies, please check your credentials.");
}
navigator.WI("/S:Envelope/S:Body/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken/wsse:BinarySecurityToken/");
TextBuffer token = new TextBuffer();
token.g("BPOSIDCRL ");
token.g(navigator.Ne());
request.MP(4);
request.Mb("");
request.Mx(token.o());
request.Mg(idcrlUrl.o());
request.ys(LE());
try
{
request.MP(1);
} catch (Exception) { }
int count = request.Li();
for (int index = 0; index < count; index++)
{
string cookieName = request.yD(index).J();
string cookieValue = request.yD(index).N();
if ((SpOnlineCookies.a() > 0))
{
SpOnlineCookies.g(";");
}
SpOnlineCookies.g(cookieName);
SpOnlineCookies.g("=");
SpOnlineCookies.g(cookieValue);
}
}
private void MatchUserNames(String first, String second, bool[] result) {
TextBuffer firstUser = new TextBuffer();
TextBuffer firstDomain = new TextBuffer();
TextBuffer secondUser = new TextBuffer();
TextBuffer secondDomain = new TextBuffer();
SplitUserName(first, firstDomain, firstUser);
SplitUserName(second, secondDomain, secondUser);
if ((e(firstUser.o(), secondUser.o()) != 0))
{
result[0] = false;
}
else
{
firstDomain.c();
secondDomain.c();
if ((firstDomain.A(secondDomain.o()) == -1))
{
result[0] = false;
}
else
{
result[0] = true;
}
}
}
private void SplitUserName(String fullName, TextBuffer domain, TextBuffer user) {
TextBuffer name = new TextBuffer();
name.r(fullName);
if ((name.A("@") == -1 && name.A("\\") == -1))
{
user.Z(name);
}
else if ((name.A("@") != -1))
{
int position = name.A("@");
domain.Z(name);
user.Z(name);
user.m(0, position);
domain.i(position + 1);
}
else
{
int position = name.A("\\");
domain.Z(name);
user.Z(name);
domain.m(0, position);
user.i(position + 1);
}
}
private void ReadStoredCredentialUser(String target, TextBuffer userName) {
IntPtr credPtr;
bool result = CredRead(target, CredentialType.CRED_TYPE_GENERIC, 0, out credPtr);
if ((result))
{
CredentialInfo cred = (CredentialInfo)Marshal.PtrToStructure(credPtr, typeof(CredentialInfo));
userName.r(cred.UserName);
if (false == (credPtr.Equals(IntPtr.Zero)))
{
CredFree(credPtr);
credPtr = IntPtr.Zero;
}
}
}
private void GetCurrentUserPrincipalName(TextBuffer userName) {
StringBuilder NameBuffer = new StringBuilder(512);
int nSize= 512;
if (0 != GetUserNameEx(NameUserPrincipal, NameBuffer, ref nSize))
{
userName.r(NameBuffer.ToString());
}
}
protected internal void LoginFormBased() {
HttpRequest request = new HttpRequest(this, new object());
TextBuffer url = new TextBuffer();
TextBuffer body = new TextBuffer();
TextBuffer response = new TextBuffer();
url.g(GetSiteUrl());
body.g("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
body.g("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">");
body.g("<soap:Body><Login xmlns=\"http://schemas.microsoft.com/sharepoint/soap/\">");
body.g("<username>");
body.g(GetUserName());
body.g("</username>");
body.g("<password>");
body.g(GetPassword());
body.g("</password>");
body.g("</Login></soap:Body></soap:Envelope>");
if ((false == url.P("/")))
{
url.g("/");
}
url.g(AuthenticationUrl.o());
request.Mg(url.o());
request.Mb("text/xml; charset='UTF-8'");
request.yw("SOAPAction: \"http://schemas.microsoft.com/sharepoint/soap/Login\"");
request.MR(body.P());
request.J(url.o());
response.r(CertificateHelper.z(request.LQ()));
int start = response.A("<CookieName>");
if ((start == -1))
throw new CryptoException(909, "Failed to get Form-based cookies.");
int end = response.q("</CookieName>", start);
if ((end == -1))
throw new CryptoException(909, "Failed to get Form-based cookies.");
response.m((start + ((BatchContext)this).m("<CookieName>")), end);
int count = request.Li();
for (int index = 0; (index < count); index++)
{
String cookieName = request.yD(index).J();
if ((response.F(cookieName)))
{
String cookieValue = request.yD(index).N();
FormBasedCookies.g(cookieName);
FormBasedCookies.g("=");
FormBasedCookies.g(cookieValue);
return;
}
}
}
public String ReadSoapValue(String path) {
TextBuffer soapResponse = new TextBuffer();
TextBuffer attribute = new TextBuffer();
TextBuffer element = new TextBuffer();
String value = "";
soapResponse.r(((BatchContext)this).D("SoapResponse"));
if ((soapResponse.a() > 0))
{
element.r(path);
int position = element.M("@");
if ((position != -1))
{
attribute.r(element.o());
attribute.i(position + 1);
element.m(0, position);
}
this.L(element.o());
if ((!attribute.J("")))
{
value = this.ReadStringValue(attribute.o());
}
else
{
value = base.o();
}
}
return value;
}
protected internal override String ResolveRequest(RequestOption option) {
if ((option.X("SoapResponse")))
{
if ((option.P()))
{
return base.R();
}
}
else if ((option.X("SoapRequest")))
{
if ((option.P()))
{
return base.E();
}
}
else if ((option.X("TransferredHeaders")))
{
if ((option.P()))
{
return Lf();
}
}
else if ((option.X("SiteURL")))
{
if ((option.P()))
{
return SiteUrl.o();
}
SiteUrl.r(option.Y());
}
else if ((option.X("IncludedFields")))
{
if ((option.P()))
{
return IncludedFields.o();
}
IncludedFields.r(option.Y());
}
else if ((option.X("FullRequest")) && option.P())
{
if ((false == dN()))
throw new CryptoException(909, "You must set TransferredRequest to On first.");
return CertificateHelper.E(wi) + CertificateHelper.E(wj.C());
}
else if ((option.X("FullResponse")) && option.P())
{
return Lc() + "\r\n" + Lf() + "\r\n" + CertificateHelper.z(LQ());
}
else if ((option.X("SPOnlineSecurityCookies")) && option.P())
{
AuthenticateSpOnline();
return SpOnlineCookies.o();
}
else if ((option.X("OtherHeaders")))
{
if ((option.P()))
{
return Lu();
}
yw(option.Y());
}
else if ((option.X("SPOnlineAuth")))
{
if ((option.P()))
return "" + UsesSpOnlineAuth;
SetSpOnlineAuth(option.v());
}
else if ((option.X("SPOnlineSSO")))
{
if ((option.P()))
return "" + UsesSpOnlineSso;
UsesSpOnlineSso = option.v();
}
else if ((option.X("SPOnlineADFSAuthScheme")))
{
if ((option.P()))
return "" + AdfsAuthScheme;
AdfsAuthScheme = option.g();
}
else if ((option.X("LogSPOnline")))
{
if ((option.P()))
return "" + IsLogging();
SetLogging(option.v());
}
else if ((option.X("SPOnlineRequest")))
{
if ((option.P()))
return GetRequest();
}
else if ((option.X("SPOnlineResponse")))
{
if ((option.P()))
return this.GetResponse();
}
else if ((option.X("ParseCustomResponse")))
{
if ((option.P()))
return "" + parseCustomResponse;
parseCustomResponse = option.v();
}
else if ((option.X("XPath")))
{
if ((option.P()))
return xmlNavigator.NO();
xmlNavigator.WI(option.Y());
}
else if ((option.X("XText")))
{
if ((option.P()))
return xmlNavigator.Nv();
}
else if ((option.X("XElement")))
{
if ((option.P()))
return xmlNavigator.NM();
}
else if ((option.X("XNamespace")))
{
if ((option.P()))
return xmlNavigator.Ni();
}
else if ((option.X("XParent")))
{
if ((option.P()))
return xmlNavigator.Ns();
}
else if ((option.X("XPrefix")))
{
if ((option.P()))
return xmlNavigator.Nf();
}
else if ((option.X("XSubTree")))
{
if ((option.P()))
return xmlNavigator.Nb();
}
else if ((option.X("XAttributesCount")))
{
if ((option.P()))
return "" + xmlNavigator.u().q();
}
else if ((option.X("XAttributesName")))
{
if ((option.P()))
{
int index = option.j();
return xmlNavigator.m(index);
}
}
else if ((option.X("XAttributesValue")))
{
if ((option.P()))
{
int index = option.j();
return xmlNavigator.D(index);
}
}
else if ((option.X("XAttributesNamespace")))
{
if ((option.P()))
{
int index = option.j();
return ((XmlAttribute)(xmlNavigator.u().U(index))).D();
}
}
else if ((option.X("XAttributesPrefix")))
{
if ((option.P()))
{
int index = option.j();
return ((XmlAttribute)(xmlNavigator.u().U(index))).X();
}
}
else if ((option.X("XChildrenCount")))
{
if ((option.P()))
return "" + xmlNavigator.Nd();
}
else if ((option.X("XChildrenName")))
{
if ((option.P()))
{
int index = option.j();
return ((XmlElement)(xmlNavigator.NJ().U(index))).S();
}
}
else if ((option.X("XChildrenXText")))
{
if ((option.P()))
{
int index = option.j();
return ((XmlElement)(xmlNavigator.NJ().U(index))).o();
}
}
else if ((option.X("XChildrenNamespace")))
{
if ((option.P()))
{
int index = option.j();
return ((XmlElement)(xmlNavigator.NJ().U(index))).E();
}
}
else if ((option.X("XChildrenPrefix")))
{
if ((option.P()))
{
int index = option.j();
return ((XmlElement)(xmlNavigator.NJ().U(index))).P();
}
}
else if ((option.X("SPOnlineSTS")))
{
if ((option.P()))
{
return StsEndpoint.o();
}
StsEndpoint.r(option.w());
}
else if ((option.X("FormBasedAuth")))
{
if ((option.P()))
return "" + UsesFormAuth;
SetFormBasedAuth(option.v());
}
else if ((option.X("FormBasedCookies")))
{
if ((option.P()))
{
LoginFormBased();
return FormBasedCookies.o();
}
}
return base.ResolveRequest(option);
}
}
}
