/*
 * Connects a chat plugin to a CRM organization service and moves visitor contacts and chat
 * transcripts between the two. Public methods such as UpdateContactAsync, UpdateChatAsync,
 * GetContactAsync and SearchAsync only build SDK requests, tag each with a fresh GUID and push it
 * onto a concurrent queue, recording the tag's request kind and, where needed, the visitor it
 * concerns. A single worker thread started by Login logs in, then dequeues and executes one
 * request at a time and routes each response by name to a Handle method. That method looks the tag
 * up again and reports results through the ContactReturn, ContactsReturn and NewError events.
 * EntityMapping tables, keyed "entity>tpVisitorContact" or "tpVisitorContact>entity", decide which
 * CRM attribute feeds which visitor field and back.
 */
using System;
using System.Security;
using System.IO;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft;
using System.ServiceModel;
using System.Linq;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Messages;
using WOClientPlugin;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Discovery;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MSCRM2011
{
    public class MSD2011
    {
        /// <summary>
        /// Maps one set of field names onto another through a string table; a value starting with
        /// "~" is a template whose {name} parts are filled from the source record, not a plain
        /// field name. The same type serves both directions: FE reads CRM entity attributes and VE
        /// reads visitor contact fields.
        /// </summary>
        [Serializable]
        public class EntityMapping
        {
            /// <summary>
            /// Holds key to field-name or template pairs; values are read back through
            /// Conversions.ToString.
            /// </summary>
            private Hashtable HT;

            /// <summary>
            /// Flattens the table to "key:=value" entries, each followed by a tab, with CRLF inside
            /// values written as %CRLF%; phone mapped to telephone1 gives "phone:=telephone1" plus
            /// a tab. Entry order follows Hashtable enumeration, which is not sorted.
            /// </summary>
            public string AsString
            {
                get
                {
                    System.Text.StringBuilder R = new System.Text.StringBuilder();
                    string Val;
                    foreach (string Key in HT.Keys)
                    {
                        Val = Conversions.ToString(HT[Key]);
                        R.Append(Key);
                        R.Append(":=");
                        R.Append(Val.Replace("\r\n", "%CRLF%"));
                        R.Append('\t');
                    }
                    return R.ToString();
                }
                set
                {
                }
            }

            /// <summary>
            /// Reading a missing key yields an empty string instead of null, which FE and VE answer
            /// with their default value, so callers such as EntityToContact can ask for any field
            /// name without checking first. Writing adds or replaces the entry.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    string R;

                    if (HT.ContainsKey(key))
                    {
                        R = Conversions.ToString(HT[key]);
                    }
                    else
                    {
                        R = "";
                    }
                    return R;
                }
                set
                {
                    HT[key] = value;
                }
            }

            /// <summary>
            /// Removing a key that is not present leaves the table unchanged.
            /// </summary>
            public void Remove(string Key)
            {
                HT.Remove(Key);
            }

            /// <summary>
            /// Returns the text one mapping value gives for a CRM entity. An empty Prop gives
            /// DefaultVal, and a plain name gives that attribute's text, or DefaultVal when the
            /// entity lacks it. A "~" template is expanded by replacing each {attr} with a
            /// recursive FE lookup, where a missing attribute becomes empty. Example: "~{firstname}
            /// {lastname}" with firstname Ann and lastname Lee yields "Ann Lee"; "~case" has no
            /// braces and yields "case".
            /// </summary>
            public string FE(Entity entity, string Prop, string DefaultVal = "")
            {
                string R = "";
                string S;
                int L;
                // A null default becomes an empty string, so the result is never null.
                if (DefaultVal == null)
                {
                    DefaultVal = "";
                }
                if (string.IsNullOrEmpty(Prop))
                {
                    R = DefaultVal;
                }
                else if (Prop.StartsWith("~"))
                {
                    Prop = Prop.Remove(0, 1);
                    // Strings.InStr and Strings.Mid are 1-based: in "{firstname} {lastname}" the
                    // first brace is at 1 and the closing one at 11, so Mid(Prop, 2, 11 - 1 - 1)
                    // takes the nine characters "firstname". A "{" with no "}" after it gives a
                    // negative length, which makes Strings.Mid throw.
                    L = Strings.InStr(1, Prop, "{");

                    // Each pass replaces only the first occurrence and then searches again from
                    // the start, so placeholders are filled one by one. Substituted text is
                    // rescanned too, so a value containing "{" is itself treated as a placeholder.
                    // The loop stops when no "{" remains or the only one is the last character.
                    while (L > 0 & L < Prop.Length)
                    {
                        S = Strings.Mid(Prop, L + 1, Strings.InStr(L, Prop, "}") - L - 1);
                        Prop = Strings.Replace(Prop, "{" + S + "}", FE(entity, S), 1);
                        L = Strings.InStr(1, Prop, "{");
                    }
                    R = Prop;
                }
                else if (entity.Attributes.Contains(Prop) == false)
                {
                    R = DefaultVal;
                }
                else
                {
                    // Only string attributes pass through unchanged; any other attribute type is
                    // rendered by its own ToString.
                    R = entity.Attributes[Prop].ToString();
                }
                return R;
            }

            /// <summary>
            /// Gives the value a visitor contact supplies for one mapping value: a plain name is
            /// matched case-insensitively against the visitor's fields, and a "~" template has each
            /// {field} filled by a recursive VE call. Null or empty results, and names the switch
            /// does not know, fall back to DefaultVal. Example: "~Visitor on website {domain}" with
            /// Domain "abc" yields "Visitor on website abc". A null Field throws at StartsWith.
            /// </summary>
            public string VE(WOClientPlugin.tpVisitorContact V, string Field, string DefaultVal = "")
            {
                string R;
                int L;
                string S;
                string FN;

                if (Field.StartsWith("~"))
                {
                    Field = Field.Remove(0, 1);
                    L = Strings.InStr(1, Field, "{");

                    // Same expansion loop as in FE, but placeholders are resolved through VE, so
                    // they name visitor fields such as domain rather than CRM attributes.
                    while (L > 0 & L < Field.Length)
                    {
                        S = Strings.Mid(Field, L + 1, Strings.InStr(L, Field, "}") - L - 1);
                        Field = Strings.Replace(Field, "{" + S + "}", VE(V, S), 1);
                        L = Strings.InStr(1, Field, "{");
                    }
                    FN = Field;
                    R = FN;
                }
                else
                {
                    // The lower-cased name selects the field, so "Email" and "email" both read
                    // V.Email.
                    string name = Field.ToLower();
                    switch (name)
                    {
                        case "city":
                            FN = V.City;
                            break;
                        case "company":
                            FN = V.Company;
                            break;
                        case "country":
                            FN = V.Country;
                            break;
                        case "crmid":
                            FN = V.CRMID;
                            break;
                        case "crmtype":
                            FN = V.CRMType;
                            break;
                        case "domain":
                            FN = V.Domain;
                            break;
                        case "email":
                            FN = V.Email;
                            break;
                        case "fax":
                            FN = V.Fax;
                            break;
                        case "friendlyname":
                            FN = V.FriendlyName;
                            break;
                        case "ip":
                            FN = V.IP;
                            break;
                        case "notes":
                            FN = V.Notes;
                            break;
                        case "parentid":
                            FN = V.ParentID;
                            break;
                        case "phone":
                            FN = V.Phone;
                            break;
                        case "postalcode":
                            FN = V.PostalCode;
                            break;
                        case "sitekey":
                            FN = V.SiteKey;
                            break;
                        case "state":
                            FN = V.State;
                            break;
                        case "street":
                            FN = V.Street;
                            break;
                        case "username":
                            FN = V.UserName;
                            break;
                        case "webaddress":
                            FN = V.WebAddress;
                            break;
                        // firstname and lastname come from splitting FriendlyName on single
                        // spaces: "Ann Marie Lee" gives Ann and Lee, and a one-word name such as
                        // "Ann" gives Ann for both. An empty FriendlyName gives empty; a null one
                        // throws at Length.
                        case "firstname":
                            if (V.FriendlyName.Length > 0)
                            {
                                string[] tArray = V.FriendlyName.Split(' ');
                                FN = tArray[Information.LBound(tArray, 1)];
                            }
                            else
                            {
                                FN = "";
                            }
                            break;
                        // A trailing space leaves an empty last token, so "Ann " yields an empty
                        // lastname and hence DefaultVal.
                        case "lastname":
                            if (V.FriendlyName.Length > 0)
                            {
                                string[] tArray2 = V.FriendlyName.Split(' ');
                                FN = tArray2[Information.UBound(tArray2, 1)];
                            }
                            else
                            {
                                FN = "";
                            }
                            break;
                        default:
                            FN = "";
                            break;
                    }

                    // Null and empty are both replaced by DefaultVal, so an empty value reaches
                    // the caller only when DefaultVal is itself empty.
                    if (FN == null)
                    {
                        R = DefaultVal;
                    }
                    else if (FN.Length == 0)
                    {
                        R = DefaultVal;
                    }
                    else
                    {
                        R = FN;
                    }
                }
                return R;
            }

            /// <summary>
            /// Returns the live key collection of the table; ContactToEntity only reads while
            /// iterating it, since changing the table during that loop would break the enumeration.
            /// </summary>
            public ICollection Keys()
            {
                return HT.Keys;
            }

            public EntityMapping()
            {
                HT = new Hashtable();
            }

            /// <summary>
            /// Builds the reverse table by swapping each key and value, skipping templated values
            /// because they are not single field names. When two keys share a value, the reverse
            /// keeps just one of them, whichever the Hashtable enumerates last. In the account
            /// table both friendlyname and company map to "name", so the reverse entry for "name"
            /// points at one of those two.
            /// </summary>
            public EntityMapping InvertMapping()
            {
                EntityMapping R = new EntityMapping();

                foreach (string Key in HT.Keys)
                {
                    if (!Conversions.ToString(HT[Key]).StartsWith("~"))
                    {
                        R[Conversions.ToString(HT[Key])] = Key;
                    }
                }
                return R;
            }
        }

        public delegate void LoggedInEventHandler();

        public delegate void NewErrorEventHandler(PluginError ErrCode, string ErrText);

        /// <summary>
        /// Carries the search text, the CRM type of the last mapped record and all mapped results
        /// of a full search.
        /// </summary>
        public delegate void ContactsReturnEventHandler(string SearchedText, string ContactType, tpVisitorContact[] NewContacts);

        public delegate void ContactReturnEventHandler(tpVisitorContact NewContact);

        public delegate void SettingsChangeEventHandler(string Settings);

        /// <summary>
        /// Worker that owns the queued calls to the organization service; created by the first
        /// Login and runs thread_run until ShuttingDown becomes true.
        /// </summary>
        private Thread crmthread;

        /// <summary>
        /// Connection details kept by Login so that DoLogin and DoLogout on the worker thread can
        /// connect again without the caller.
        /// </summary>
        private string m_username;

        private string m_password;

        private string m_url;

        private string m_organization;

        private string m_domain;

        private string m_urlorg;

        /// <summary>
        /// Text of the most recent SearchAsync call, reported back with search results; if several
        /// searches are queued, every one of them is reported with the latest text.
        /// </summary>
        private string LastSearch;

        private OrganizationServiceProxy CRMProxy;

        /// <summary>
        /// Same object as CRMProxy, used through the IOrganizationService interface for every
        /// Execute call.
        /// </summary>
        private IOrganizationService CRM;

        /// <summary>
        /// User id returned by WhoAmI at login; it becomes the receiving party of chat activities.
        /// </summary>
        private Guid CurrentUserID;

        /// <summary>
        /// Object type code of the configured chat activity entity, filled at login and put into
        /// {type} of the record URL after a WEBCHAT create; stays 0 if that metadata lookup never
        /// succeeded.
        /// </summary>
        private int WebChatTypeCode;

        /// <summary>
        /// Requests waiting for the worker: callers on any thread enqueue, and thread_run alone
        /// dequeues and runs them in order, so a request enqueued first is executed first.
        /// </summary>
        private ConcurrentQueue<OrganizationRequest> Requests;

        /// <summary>
        /// Maps a request tag to the visitor contact its response should update; wrapped with
        /// Hashtable.Synchronized because callers add entries while the worker removes them.
        /// </summary>
        private Hashtable VisitorRequests;

        /// <summary>
        /// Maps a request tag to a kind string (UPDATE, CREATE, WEBCHAT, INCIDENT, CHAT, GET, AUTO
        /// or SEARCH) read by the handlers; for chats that create an incident it also maps the
        /// note's id to the incident's id.
        /// </summary>
        private Hashtable RequestTypes;

        /// <summary>
        /// CRM-to-visitor tables keyed "&lt;logicalname&gt;&gt;tpVisitorContact"; in each table
        /// keys are visitor field names and values are attribute names or templates.
        /// </summary>
        private Hashtable ContactMappings;

        /// <summary>
        /// Visitor-to-CRM tables keyed "tpVisitorContact&gt;&lt;logicalname&gt;"; keys are
        /// attributes to write and values are visitor field names or templates. Only account, lead
        /// and contact have one.
        /// </summary>
        private Hashtable VisitorMappings;

        /// <summary>
        /// Entity type ContactToEntity uses when a visitor has no CRMType; set to lead in the
        /// constructor.
        /// </summary>
        private string DefaultContactEntity;

        /// <summary>
        /// Set after a login or reconnect has finished and raised LoggedIn; thread_run calls
        /// DoLogin on each pass while it is false.
        /// </summary>
        public bool Ready;

        /// <summary>
        /// Set by Login when already connected, asking the worker to rebuild the proxy through
        /// DoLogout before its next request.
        /// </summary>
        private bool NeedReset;

        /// <summary>
        /// Ends the worker loop and silences further error events; set by Shutdown and also by a
        /// failed DoLogin or DoLogout.
        /// </summary>
        private bool ShuttingDown;

        /// <summary>
        /// Form whose MainURL receives the record link template; it must be assigned before the
        /// worker's first login, as DoLogin writes to it.
        /// </summary>
        public frmCRM2011 Parent;

        /// <summary>
        /// Copy of the most recent error, kept by RaiseError together with its code and text.
        /// </summary>
        private Exception LastException;

        private PluginError LastError;

        private string LastErrorText;

        /// <summary>
        /// Append-mode trace file writer; stays null when the file could not be opened, in which
        /// case TraceLog writes nothing.
        /// </summary>
        private StreamWriter mWriter;

        /// <summary>
        /// Backing delegates for the public events; each raise copies the field to a local first,
        /// so a handler removed on another thread between the null check and the call cannot cause
        /// a call through null.
        /// </summary>
        private LoggedInEventHandler LoggedInEvent;

        private NewErrorEventHandler NewErrorEvent;

        private ContactsReturnEventHandler ContactsReturnEvent;

        private ContactReturnEventHandler ContactReturnEvent;

        private SettingsChangeEventHandler SettingsChangeEvent;

        public event LoggedInEventHandler LoggedIn
        {
            add { LoggedInEvent += value; }
            remove { LoggedInEvent -= value; }
        }
        public event NewErrorEventHandler NewError
        {
            add { NewErrorEvent += value; }
            remove { NewErrorEvent -= value; }
        }
        public event ContactsReturnEventHandler ContactsReturn
        {
            add { ContactsReturnEvent += value; }
            remove { ContactsReturnEvent -= value; }
        }
        public event ContactReturnEventHandler ContactReturn
        {
            add { ContactReturnEvent += value; }
            remove { ContactReturnEvent -= value; }
        }
        public event SettingsChangeEventHandler SettingsChange
        {
            add { SettingsChangeEvent += value; }
            remove { SettingsChangeEvent -= value; }
        }
        /// <summary>
        /// Application settings loaded in the constructor; ChatCreatesActivity, ChatActivityName,
        /// ChatCreatesIncident and the search mappings decide how chats and searches become
        /// requests.
        /// </summary>
        public AppSettings Settings;

        /// <summary>
        /// Loads settings, creates the shared tables and fills the default mappings. Account, lead
        /// and contact each get a CRM-to-visitor table and its inverted visitor-to-CRM table;
        /// incident gets only a CRM-to-visitor table, so cases can be read but ContactToEntity
        /// cannot write them. The worker thread is started by Login, not here.
        /// </summary>
        public MSD2011()
        {
            this.mWriter = null;
            this.Settings = new AppSettings();
            this.Settings.LoadAppSettings();
            this.Requests = new ConcurrentQueue<OrganizationRequest>();
            this.RequestTypes = new Hashtable();
            this.VisitorRequests = Hashtable.Synchronized(new Hashtable());
            this.ContactMappings = new Hashtable();
            this.VisitorMappings = new Hashtable();
            EntityMapping EM = new EntityMapping();
            // For accounts both friendlyname and company read the account's name attribute.
            EM["friendlyname"] = "name";
            EM["phone"] = "telephone1";
            EM["email"] = "emailaddress1";
            EM["company"] = "name";
            EM["fax"] = "fax";
            EM["webaddress"] = "websiteurl";
            EM["street"] = "address1_line1";
            EM["city"] = "address1_city";
            EM["postalcode"] = "address1_postalcode";
            EM["country"] = "address1_country";
            EM["notes"] = "description";
            EM["crmid"] = "accountid";
            this.ContactMappings.Add("account>tpVisitorContact", EM);
            // Inverting turns phone→telephone1 into telephone1→phone; dropping accountid and
            // description keeps the record id and the notes out of the attributes ContactToEntity
            // writes.
            EntityMapping EMI = EM.InvertMapping();
            EMI.Remove("accountid");
            EMI.Remove("description");
            EMI.Remove("friendlyname");
            this.VisitorMappings.Add("tpVisitorContact>account", EMI);
            EM = new EntityMapping();
            // A lead's display name is assembled from its firstname and lastname attributes by
            // FE's template expansion.
            EM["friendlyname"] = "~{firstname} {lastname}";
            EM["phone"] = "telephone1";
            EM["email"] = "emailaddress1";
            EM["company"] = "companyname";
            EM["fax"] = "fax";
            EM["webaddress"] = "websiteurl";
            EM["street"] = "address1_line1";
            EM["city"] = "address1_city";
            EM["postalcode"] = "address1_postalcode";
            EM["country"] = "address1_country";
            EM["notes"] = "description";
            EM["crmid"] = "leadid";
            this.ContactMappings.Add("lead>tpVisitorContact", EM);
            // InvertMapping skips the template entry, so firstname and lastname are added
            // explicitly and filled by VE from the visitor's split FriendlyName. Every lead
            // written also gets a subject built from the visitor's domain.
            EMI = EM.InvertMapping();
            EMI["firstname"] = "firstname";
            EMI["lastname"] = "lastname";
            EMI["subject"] = "~Visitor on website {domain}";
            EMI.Remove("leadid");
            EMI.Remove("description");
            this.VisitorMappings.Add("tpVisitorContact>lead", EMI);
            EM = new EntityMapping();
            EM["friendlyname"] = "~{firstname} {lastname}";
            EM["phone"] = "telephone1";
            EM["email"] = "emailaddress1";
            EM["fax"] = "fax";
            EM["webaddress"] = "websiteurl";
            EM["street"] = "address1_line1";
            EM["city"] = "address1_city";
            EM["postalcode"] = "address1_postalcode";
            EM["country"] = "address1_country";
            EM["notes"] = "description";
            EM["crmid"] = "contactid";
            this.ContactMappings.Add("contact>tpVisitorContact", EM);
            // Contacts get the same firstname and lastname entries as leads but no subject; the
            // contact table has no company entry, so a visitor's Company is neither read from nor
            // written to a contact.
            EMI = EM.InvertMapping();
            EMI["firstname"] = "firstname";
            EMI["lastname"] = "lastname";
            EMI.Remove("contactid");
            EMI.Remove("description");
            this.VisitorMappings.Add("tpVisitorContact>contact", EMI);
            EM = new EntityMapping();
            // Cases read their title as the name and their ticket number into PostalCode, and the
            // constant template "~case" reports the type as case instead of incident.
            EM["friendlyname"] = "title";
            EM["postalcode"] = "ticketnumber";
            EM["crmid"] = "incidentid";
            EM["crmtype"] = "~case";
            this.ContactMappings.Add("incident>tpVisitorContact", EM);
            this.DefaultContactEntity = "lead";
            try
            {
                // The log folder is the per-user application data path with its version folder
                // removed, so every version writes to the same folder. Each day gets its own
                // tracelog-yyyy-MM-dd.txt, opened for appending.
                string LogDir = Application.LocalUserAppDataPath.Replace("\\" + Application.ProductVersion, "");
                this.mWriter = new StreamWriter(LogDir + "\\tracelog-" + Strings.Format(DateAndTime.Now, "yyyy-MM-dd") + ".txt", true);
            }
            catch (Exception ex)
            {
                // SetProjectError and ClearProjectError keep the Visual Basic Err object in step
                // with the caught exception; together they leave nothing behind, so a log file
                // that cannot be opened is simply ignored.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Stores the connection details and returns at once; the real connection happens on the
        /// worker. The first call starts the worker, which runs DoLogin; a later call while
        /// connected sets NeedReset, so the worker reconnects with the new details. True means only
        /// that the request was accepted: success arrives as LoggedIn and failure as NewError.
        /// </summary>
        public bool Login(string username, string password, string url, string organization, string domain)
        {

            bool R = default(bool);
            try
            {
                TraceLog("Login", "CRM Login - " + username + " to " + organization + " on " + url);
                this.m_username = username;
                this.m_password = password;
                this.m_url = url;
                this.m_organization = organization;
                this.m_domain = domain;
                this.m_urlorg = Settings.UrlOrganizationName;

                if (this.crmthread == null)
                {
                    this.crmthread = new Thread(new ThreadStart(this.thread_run));
                    this.crmthread.Start();
                }
                else if (this.Ready == true)
                {
                    this.NeedReset = true;
                }
                R = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception E = ex;
                this.RaiseError(PluginError.errUnknown, E);
                R = false;
                ProjectData.ClearProjectError();
            }
            return R;
        }

        /// <summary>
        /// Records the error and raises NewError; it is called from the worker thread as well as
        /// from callers, so NewError handlers may run on either. An empty ErrText, as used for
        /// errNoContacts, is passed on as is.
        /// </summary>
        private void RaiseError(PluginError ErrCode, string ErrText)
        {

            this.LastError = ErrCode;
            this.LastErrorText = ErrText;
            this.LastException = new Exception(ErrText);
            NewErrorEventHandler newError = NewErrorEvent;
            if (newError != null)
            {
                newError(ErrCode, ErrText);
            }
        }

        /// <summary>
        /// Same as the text overload but keeps the original exception and sends its full ToString,
        /// stack trace included, as the error text.
        /// </summary>
        private void RaiseError(PluginError ErrCode, Exception Ex)
        {

            this.LastError = ErrCode;
            this.LastErrorText = Ex.ToString();
            this.LastException = Ex;
            NewErrorEventHandler newError = NewErrorEvent;
            if (newError != null)
            {
                newError(ErrCode, Ex.ToString());
            }
        }

        /// <summary>
        /// Checks through entity metadata that the named entity exists and is an activity type,
        /// returning "OK", "Not an Activity Entity" or "No Entity". EntityName is passed by
        /// reference because the method may rewrite it. It calls the service directly on the
        /// caller's thread, so it needs a completed login; a null name throws before the try.
        /// </summary>
        public string VerifyActivityEntity(ref string EntityName)
        {

            string R;
            // An empty name becomes psl_webchat, and a name without an underscore gets the new_
            // prefix: "webchat" becomes "new_webchat".
            if (EntityName.Length == 0)
            {
                EntityName = "psl_webchat";
            }
            if (EntityName.Contains("_") == false)
            {
                EntityName = "new_" + EntityName;
            }
            TraceLog("VerifyActivityEntity", "Testing Activity Entity Presence");
            try
            {
                RetrieveEntityRequest R2 = new RetrieveEntityRequest();
                R2.LogicalName = EntityName;
                R2.EntityFilters = EntityFilters.Entity;
                R2.RetrieveAsIfPublished = true;
                RetrieveEntityResponse Resp = (RetrieveEntityResponse)this.CRM.Execute(R2);
                if (Resp.Results.Count > 0)
                {
                    // IsActivity is nullable; a missing value counts as not an activity.
                    if (Resp.EntityMetadata.IsActivity.GetValueOrDefault() == true)
                    {
                        TraceLog("VerifyActivityEntity", "Activity Entity Found: " + EntityName);
                        R = "OK";
                    }
                    else
                    {
                        TraceLog("VerifyActivityEntity", "Activity Entity Not An Activity Type " + EntityName);
                        R = "Not an Activity Entity";
                    }
                }
                else
                {
                    R = "OK";
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception Ex = ex;
                // Only this exact not-found message triggers the fallback to mas_webchat. If that
                // entity exists, EntityName is changed to it and "OK" is returned without checking
                // that it is an activity. Any other exception, or a failed fallback, gives "No
                // Entity".
                if (Ex.Message == "Could not find an entity with specified entity name: " + EntityName)
                {
                    try
                    {
                        RetrieveEntityRequest R2 = new RetrieveEntityRequest();
                        R2.LogicalName = "mas_webchat";
                        R2.EntityFilters = EntityFilters.Entity;
                        R2.RetrieveAsIfPublished = true;
                        RetrieveEntityResponse Resp = (RetrieveEntityResponse)this.CRM.Execute(R2);
                        EntityName = "mas_webchat";
                        TraceLog("VerifyActivityEntity", "Activity Entity Found: " + EntityName);
                        R = "OK";
                        ProjectData.ClearProjectError();
                        return R;
                    }
                    catch (Exception ex2)
                    {
                        ProjectData.SetProjectError(ex2);
                        TraceLog("VerifyActivityEntity", "Activity Entity Not Found: " + EntityName);
                        R = "No Entity";
                        ProjectData.ClearProjectError();
                        return R;
                    }
                }
                TraceLog("VerifyActivityEntity", "Activity Entity Not Found: " + EntityName);
                R = "No Entity";
                ProjectData.ClearProjectError();
            }
            return R;
        }

        /// <summary>
        /// Queues a write of the visitor to CRM: an update of the record named by CRMID when it has
        /// one, otherwise a create. Only creates store the visitor, so HandleCreate can return it
        /// with its new CRMID. Failures while building, such as a null CRMID, a CRMID that is not a
        /// GUID or a type with no visitor mapping, are reported through NewError and nothing is
        /// queued.
        /// </summary>
        public void UpdateContactAsync(tpVisitorContact Visitor)
        {

            string Tag = "";
            Guid NewG = Guid.NewGuid();
            Tag = NewG.ToString();
            TraceLog("UpdateContactAsync", Tag + " " + VisitorToString(Visitor));
            try
            {
                if (Visitor.CRMID.Length > 0)
                {
                    UpdateRequest R = new UpdateRequest();

                    // ContactToEntity takes the visitor by reference and fills an empty CRMType
                    // with the default entity, so the visitor stored for a create carries the type
                    // actually used.
                    Entity E = ContactToEntity(ref Visitor);
                    E.Id = new Guid(Visitor.CRMID);
                    R.Target = E;
                    R.RequestId = new Guid?(NewG);
                    this.RequestTypes.Add(Tag, "UPDATE");
                    TraceLog("UpdateContactAsync", Tag + " ID Found so updating.");
                    this.Requests.Enqueue(R);
                }
                else
                {

                    CreateRequest R = new CreateRequest();
                    Entity E = ContactToEntity(ref Visitor);
                    // HandleCreate reads the new id from the response, not from this value.
                    E.Id = Guid.NewGuid();
                    R.Target = E;
                    R.RequestId = new Guid?(NewG);
                    this.VisitorRequests.Add(Tag, Visitor);
                    this.RequestTypes.Add(Tag, "CREATE");
                    TraceLog("UpdateContactAsync", Tag + " No ID Found so creating.");
                    this.Requests.Enqueue(R);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                RaiseError(PluginError.errUnknown, ex2);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Queues the CRM records that store a finished chat. With ChatCreatesActivity on, this is
        /// a single activity, either the fixed mas_webchat shape or a custom activity whose
        /// attribute names derive from ChatActivityName. Otherwise it is a note on the visitor's
        /// record, optionally preceded by a new incident that takes the note instead. CRMType and
        /// CRMID name the visitor's record; a null CRMID leaves the sender party and the regarding
        /// link out of activities.
        /// </summary>
        public void UpdateChatAsync(tpChatSession Chat, string CRMType, string CRMID)
        {

            Guid ResponseG = Guid.NewGuid();
            Guid ActivityG = Guid.NewGuid();
            Guid ObjectG = default(Guid);
            string Tag;
            CreateRequest R;
            Guid NewG;
            Entity E;
            Entity PFrom;
            Entity PTo;
            string RTy;
            tpVisitorContact QV = default(tpVisitorContact);

            R = new CreateRequest();
            NewG = Guid.NewGuid();
            Tag = NewG.ToString();
            if (CRMID != null)
            {
                ObjectG = new Guid(CRMID);
            }
            TraceLog("UpdateChatAsync", Tag + " " + ChatToString(Chat));
            // The contact sent back after creation starts as a default contact whose OldCRMType
            // "chatsession" and OldCRMID mark it as coming from a chat; HandleCreate puts the new
            // record id into CRMID.
            QV.OldCRMType = "chatsession";
            QV.OldCRMID = CRMID;
            try
            {
                // The comparison with "mas_webchat" is case-sensitive, so any other spelling takes
                // the custom-activity branch.
                if (this.Settings.ChatCreatesActivity == true & Operators.CompareString(this.Settings.ChatActivityName, "mas_webchat", false) == 0)
                {
                    E = new Entity("mas_webchat");
                    E["activityid"] = ActivityG;
                    E["mas_webchatid"] = Chat.ChatUID;
                    if (CRMID != null)
                    {
                        PFrom = new Entity("activityparty");
                        PFrom["partyid"] = new EntityReference(CRMType, ObjectG);
                        // Activity parties are collections of activityparty entities: the
                        // visitor's record is the sender and the logged-in user the receiver.
                        E["from"] = new EntityCollection(new Entity[]
                        {
							PFrom
                        });
                    }
                    PTo = new Entity("activityparty");
                    PTo["partyid"] = new EntityReference("systemuser", this.CurrentUserID);
                    E["to"] = new EntityCollection(new Entity[]
                    {
						PTo
                    });
                    E["description"] = string.Concat(new string[]
                    {
                        "Visitor chatted from ",
                        Chat.IP,
                        " as ",
                        Chat.VisitorName,
                        "\r\n\r\n",
                        Chat.Text
                    });
                    // Subject form: OperatorName Op1, UserName u1 and Domain d give "Chat with Op1
                    // (u1) on d"; an empty UserName drops the part in brackets.
                    E["subject"] = Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Chat with " + Chat.OperatorName, RuntimeHelpers.GetObjectValue(Interaction.IIf(Chat.UserName.Length > 0, " (" + Chat.UserName + ")", ""))), " on "), Chat.Domain);
                    // A start or finish date in year 1899 is replaced by 1 January 1900 before
                    // being written, and the change is logged.
                    if (Chat.ChatStarted.Year == 1899)
                    {
                        TraceLog("UpdateChatAsync", Tag + " chatstarted was null 1899");
                        Chat.ChatStarted = new DateTime(1900, 1, 1);
                    }
                    if (Chat.ChatFinished.Year == 1899)
                    {
                        TraceLog("UpdateChatAsync", Tag + " chatfinished was null 1899");
                        Chat.ChatFinished = new DateTime(1900, 1, 1);
                    }
                    E["actualstart"] = Chat.ChatStarted;
                    E["actualend"] = Chat.ChatFinished;
                    // Example: a start of 10:00 and a finish of 10:45 give 45 minutes, and two
                    // 1900-01-01 dates give 0. checked makes an out-of-range count throw into the
                    // catch below instead of wrapping.
                    E["actualdurationminutes"] = checked((int)DateAndTime.DateDiff(DateInterval.Minute, Chat.ChatStarted, Chat.ChatFinished, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                    RTy = "WEBCHAT";
                    R.Target = E;
                    R.RequestId = new Guid?(NewG);
                    QV.CRMType = "webchat";
                    // The tag is stored as WEBCHAT so that HandleCreate opens the new activity's
                    // page.
                    this.RequestTypes.Add(Tag, RTy);
                    this.VisitorRequests[Tag] = QV;
                    TraceLog("UpdateChatAsync", Tag + " trying custom create mas_webchat.");
                    this.Requests.Enqueue(R);
                }
                else if (this.Settings.ChatCreatesActivity == true)
                {
                    // The prefix before the first underscore names every custom attribute:
                    // ChatActivityName "new_webchat" gives K "new" and attributes new_chatuid,
                    // new_domain and so on. A name with no underscore uses the whole name as K.
                    string K = Strings.Split(this.Settings.ChatActivityName, "_", -1, CompareMethod.Binary)[0];
                    E = new Entity(this.Settings.ChatActivityName);
                    E["activityid"] = ActivityG;
                    E[K + "_chatuid"] = Chat.ChatUID;
                    E[K + "_domain"] = Chat.Domain;
                    E[K + "_ipaddress"] = Chat.IP;
                    E[K + "_operatorname"] = Chat.OperatorName;
                    E[K + "_requesteddepartment"] = Chat.RequestedDepartment;
                    E[K + "_requestedlanguage"] = Chat.RequestedLanguage;
                    E[K + "_requestedskills"] = Chat.RequestedSkills;
                    E[K + "_surveydata"] = Chat.SurveyData;
                    E[K + "_username"] = Chat.UserName;
                    E[K + "_visitorname"] = Chat.VisitorName;
                    E["description"] = string.Concat(new string[]
                    {
                        "Visitor chatted from ",
                        Chat.IP,
                        " as ",
                        Chat.VisitorName,
                        "\r\n\r\n",
                        Chat.Text
                    });
                    E["subject"] = Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Chat with " + Chat.OperatorName, RuntimeHelpers.GetObjectValue(Interaction.IIf(Chat.UserName.Length > 0, " (" + Chat.UserName + ")", ""))), " on "), Chat.Domain);
                    if (Chat.ChatStarted.Year == 1899)
                    {
                        TraceLog("UpdateChatAsync", Tag + " chatstarted was null 1899");
                        Chat.ChatStarted = new DateTime(1900, 1, 1);
                    }
                    if (Chat.ChatFinished.Year == 1899)
                    {
                        TraceLog("UpdateChatAsync", Tag + " chatfinished was null 1899");
                        Chat.ChatFinished = new DateTime(1900, 1, 1);
                    }
                    E["actualstart"] = Chat.ChatStarted;
                    E["actualend"] = Chat.ChatFinished;
                    E["actualdurationminutes"] = checked((int)DateAndTime.DateDiff(DateInterval.Minute, Chat.ChatStarted, Chat.ChatFinished, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                    if (CRMID != null)
                    {
                        PFrom = new Entity("activityparty");
                        PFrom["partyid"] = new EntityReference(CRMType, ObjectG);
                        E["from"] = new EntityCollection(new Entity[]
                        {
							PFrom
                        });
                        // Unlike the mas_webchat shape, the custom activity is also set as
                        // regarding the visitor's record.
                        E["regardingobjectid"] = new EntityReference(CRMType, ObjectG);
                    }
                    PTo = new Entity("activityparty");
                    PTo["partyid"] = new EntityReference("systemuser", this.CurrentUserID);
                    E["to"] = new EntityCollection(new Entity[]
                    {
						PTo
                    });
                    RTy = "WEBCHAT";
                    R.Target = E;
                    R.RequestId = new Guid?(NewG);
                    QV.CRMType = "webchat";
                    this.RequestTypes.Add(Tag, RTy);
                    this.VisitorRequests[Tag] = QV;
                    this.Requests.Enqueue(R);
                    TraceLog("UpdateChatAsync", Tag + " creating chat activity.");
                }
                else
                {
                    // An incident is only made for records that are not leads; CRMType is compared
                    // lower-cased, so a null CRMType throws here and ends in the catch.
                    if (this.Settings.ChatCreatesIncident == true & Operators.CompareString(CRMType.ToLower(), "lead", false) != 0)
                    {
                        E = new Entity("incident");
                        // The incident's id is fixed here as ActivityG so the note queued next can
                        // point at it before the incident exists; the single worker runs the queue
                        // in order, so the incident is created first.
                        E["incidentid"] = ActivityG;
                        E["title"] = Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Chat with " + Chat.OperatorName, RuntimeHelpers.GetObjectValue(Interaction.IIf(Chat.UserName.Length > 0, " (" + Chat.UserName + ")", ""))), " on "), Chat.Domain);
                        E["description"] = string.Concat(new string[]
                        {
                            "Visitor chatted from ",
                            Chat.IP,
                            " as ",
                            Chat.VisitorName,
                            "\r\n"
                        });
                        // customerid is set only for account or contact records; other types leave
                        // the incident without a customer.
                        if (CRMID != null & (Operators.CompareString(CRMType.ToLower(), "account", false) == 0 | Operators.CompareString(CRMType.ToLower(), "contact", false) == 0))
                        {
                            E["customerid"] = new EntityReference(CRMType, ObjectG);
                        }
                        RTy = "INCIDENT";

                        R.Target = E;
                        R.RequestId = new Guid?(NewG);
                        QV.CRMType = "incident";
                        this.RequestTypes.Add(Tag, RTy);
                        // This extra entry, keyed by the note's future id ResponseG, lets
                        // HandleCreate map the created note back to the incident: when the note's
                        // create returns id ResponseG, RequestTypes[ResponseG] yields ActivityG,
                        // whose page is then opened.
                        this.RequestTypes.Add(ResponseG.ToString(), ActivityG.ToString());
                        this.Requests.Enqueue(R);
                        // The note needs a fresh request and tag because the incident's request is
                        // already queued with the old ones; HandleCreate does nothing further for
                        // the INCIDENT tag.
                        R = new CreateRequest();
                        NewG = Guid.NewGuid();
                        Tag = NewG.ToString();
                        TraceLog("UpdateChatAsync", Tag + " creating incident.");
                    }
                    RTy = "CHAT";
                    // A visitor typed "case" refers to an incident record, so the note's objectid
                    // uses the incident logical name.
                    if (Operators.CompareString(CRMType.ToLower(), "case", false) == 0)
                    {
                        CRMType = "incident";
                    }
                    E = new Entity("annotation");
                    E["annotationid"] = ResponseG;
                    E["subject"] = Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Chat with " + Chat.OperatorName, RuntimeHelpers.GetObjectValue(Interaction.IIf(Chat.UserName.Length > 0, " (" + Chat.UserName + ")", ""))), " on "), Chat.Domain);
                    E["notetext"] = string.Concat(new string[]
                    {
                        "Visitor chatted from ",
                        Chat.IP,
                        " as ",
                        Chat.VisitorName,
                        "\r\n\r\n",
                        Chat.Text
                    });
                    // The note goes on the new incident when one was created above, otherwise
                    // directly on the visitor's record.
                    if (this.Settings.ChatCreatesIncident == true & Operators.CompareString(CRMType.ToLower(), "lead", false) != 0)
                    {
                        E["objectid"] = new EntityReference("incident", ActivityG);
                    }
                    else
                    {
                        E["objectid"] = new EntityReference(CRMType, ObjectG);
                    }
                    E.Id = ResponseG;
                    R.Target = E;
                    R.RequestId = new Guid?(NewG);
                    QV.CRMType = "annotation";
                    this.RequestTypes.Add(Tag, RTy);
                    this.VisitorRequests[Tag] = QV;
                    TraceLog("UpdateChatAsync", Tag + " adding notes.");
                    this.Requests.Enqueue(R);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                TraceLog("UpdateChatAsync", " Exception " + ex2.Message);
                RaiseError(PluginError.errUnknown, ex2);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Queues a lookup that fills in a visitor from CRM. A CRMID holding a GUID gives a direct
        /// retrieve (GET); a CRMID of the form "search:field|value" gives an equality query on that
        /// field of CRMType. Otherwise the visitor's company name or email is matched against
        /// accounts (AUTO). Both query forms are answered by HandleRetrieveMultiple, which uses the
        /// first match and stays silent when nothing is found.
        /// </summary>
        public void GetContactAsync(tpVisitorContact Visitor)
        {
            string Tag;
            string FT;
            string FV;
            Guid NewG = Guid.NewGuid();
            Tag = NewG.ToString();
            TraceLog("GetContactAsync", Tag + " " + VisitorToString(Visitor));
            if (Visitor.CRMID != null && !Visitor.CRMID.StartsWith("search:") && Visitor.CRMID.Length > 0)
            {
                try
                {
                    Guid Tid = new Guid(Visitor.CRMID);
                    RetrieveRequest R = new RetrieveRequest();
                    R.Target = new EntityReference(Visitor.CRMType, Tid);
                    R.ColumnSet = new ColumnSet(true);
                    R.RequestId = new Guid?(NewG);
                    this.VisitorRequests.Add(Tag, Visitor);
                    this.RequestTypes[Tag] = "GET";
                    this.Requests.Enqueue(R);
                    TraceLog("GetContactAsync", Tag + " Simple Get of " + Visitor.CRMType + " " + Visitor.CRMID);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    TraceLog("GetContactAsync", " Exception " + ex2.Message);
                    RaiseError(PluginError.errUnknown, ex2);
                    ProjectData.ClearProjectError();
                }


            }
            else
            {
                try
                {
                    QueryExpression Q = new QueryExpression();
                    FilterExpression F = new FilterExpression();
                    if (Visitor.CRMID != null && Visitor.CRMID.StartsWith("search:"))
                    {
                        // Example: "search:telephone1|555" gives FT "telephone1" and FV "555". The
                        // field part is cut at a second ":" and the value at a second "|"; with no
                        // "|" at all the indexing throws and is reported as an error.
                        FT = Strings.Split(Strings.Split(Visitor.CRMID, ":", -1, CompareMethod.Binary)[1], "|", -1, CompareMethod.Binary)[0];
                        FV = Strings.Split(Visitor.CRMID, "|", -1, CompareMethod.Binary)[1];
                        F.AddCondition(new ConditionExpression(FT, ConditionOperator.Equal, FV));
                        Q.EntityName = Visitor.CRMType;
                        TraceLog("GetContactAsync", Tag + " Custom Search " + Visitor.CRMID);
                    }
                    else
                    {
                        // With neither email nor company there is nothing to match, so nothing is
                        // queued and no event is raised.
                        if (Visitor.Email.Length == 0 & Visitor.Company.Length == 0)
                        {
                            return;
                        }
                        // The filter is an OR, so either condition matching is enough.
                        F.FilterOperator = LogicalOperator.Or;
                        if (Visitor.Company.Length > 0)
                        {
                            F.AddCondition(new ConditionExpression("name", ConditionOperator.Equal, Visitor.Company));
                        }
                        if (Visitor.Email.Length > 0)
                        {
                            F.AddCondition(new ConditionExpression("emailaddress1", ConditionOperator.Equal, Visitor.Email));
                        }
                        Q.EntityName = "account";
                        TraceLog("GetContactAsync", Tag + " Standard Search ");
                    }
                    Q.Criteria = F;
                    Q.ColumnSet = new ColumnSet(true);
                    RetrieveMultipleRequest R = new RetrieveMultipleRequest();
                    R.Query = Q;
                    R.RequestId = new Guid?(NewG);
                    this.VisitorRequests.Add(Tag, Visitor);
                    this.RequestTypes.Add(Tag, "AUTO");
                    this.Requests.Enqueue(R);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    TraceLog("GetContactAsync", " Exception " + ex2.Message);
                    RaiseError(PluginError.errUnknown, ex2);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Queues a free-text search of one record type; results come back through ContactsReturn.
        /// A search mapping in Settings for the type takes precedence, using its FetchXML or else a
        /// LIKE on each listed field; otherwise built-in field sets for lead, account, contact and
        /// case are used, and any other type gets a query with no conditions. Unlike the other
        /// Async methods it has no catch, so errors while building reach the caller.
        /// </summary>
        public void SearchAsync(string ContactType, string SearchFor)
        {

            string Tag = "";
            QueryExpression Q = new QueryExpression();
            FilterExpression F = new FilterExpression();
            SearchMapping SM;
            string FetchX = "";
            TraceLog("SearchAsync", " Full Search " + ContactType + " for: " + SearchFor);
            this.LastSearch = SearchFor;
            string ExactSearchFor = SearchFor;
            // The text is wrapped in % for LIKE: "smith" becomes "%smith%", matching anywhere in
            // the field; the unwrapped text is kept for %SearchExact%.
            SearchFor = "%" + SearchFor + "%";
            if (Settings.GetSearchMappings().ContainsKey(ContactType.ToLower()))
            {
                SM = ((SearchMapping)Settings.GetSearchMappings()[ContactType.ToLower()]);
                if (SM.FetchXML.Length > 0)
                {
                    // Both placeholders are replaced everywhere in the FetchXML with XML-escaped
                    // text, so a search containing < or & keeps the query well formed.
                    FetchX = Strings.Replace(SM.FetchXML, "%SearchFor%", SecurityElement.Escape(SearchFor), 1, -1, CompareMethod.Binary);
                    FetchX = Strings.Replace(FetchX, "%SearchExact%", SecurityElement.Escape(ExactSearchFor), 1, -1, CompareMethod.Binary);
                }
                else
                {
                    foreach (string Field in SM.SearchFields)
                    {
                        F.AddCondition(new ConditionExpression(Field.ToLower(), ConditionOperator.Like, SearchFor));
                    }
                }
            }
            else if (Operators.CompareString(ContactType.ToLower(), "lead", false) == 0)
            {
                F.AddCondition(new ConditionExpression("lastname", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("companyname", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("firstname", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("emailaddress1", ConditionOperator.Like, SearchFor));
            }
            else if (Operators.CompareString(ContactType.ToLower(), "account", false) == 0)
            {
                F.AddCondition(new ConditionExpression("name", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("emailaddress1", ConditionOperator.Like, SearchFor));
            }
            else if (Operators.CompareString(ContactType.ToLower(), "contact", false) == 0)
            {
                F.AddCondition(new ConditionExpression("firstname", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("lastname", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("emailaddress1", ConditionOperator.Like, SearchFor));
            }
            else if (Operators.CompareString(ContactType.ToLower(), "case", false) == 0)
            {
                // case is searched as the incident entity on its ticket number and title.
                ContactType = "incident";
                F.AddCondition(new ConditionExpression("ticketnumber", ConditionOperator.Like, SearchFor));
                F.AddCondition(new ConditionExpression("title", ConditionOperator.Like, SearchFor));
            }
            RetrieveMultipleRequest R2 = new RetrieveMultipleRequest();
            if (FetchX.Length == 0)
            {
                // Conditions are ORed, so a match in any one field is enough.
                F.FilterOperator = LogicalOperator.Or;
                Q.Criteria = F;
                Q.ColumnSet = new ColumnSet(true);
                Q.EntityName = ContactType.ToLower();
                R2.Query = Q;
            }
            else
            {
                R2.Query = new FetchExpression(FetchX);
            }
            Guid NewG = Guid.NewGuid();
            Tag = NewG.ToString();
            this.RequestTypes.Add(Tag, "SEARCH");
            R2.RequestId = new Guid?(NewG);
            this.Requests.Enqueue(R2);
        }

        /// <summary>
        /// Returns a new random GUID in its standard hyphenated text form.
        /// </summary>
        public string NewID()
        {
            string R = Guid.NewGuid().ToString();
            return R;
        }

        /// <summary>
        /// Runs on the worker: builds the service configuration from the stored details, opens the
        /// organization proxy, asks WhoAmI for the current user and prepares the record URL
        /// template on Parent. Ready is set only after the LoggedIn handlers return. Any failure
        /// sets ShuttingDown, which ends thread_run, so a failed login is not retried.
        /// </summary>
        public void DoLogin()
        {
            try
            {
                Microsoft.Crm.Sdk.Samples.ServerConnection C = new Microsoft.Crm.Sdk.Samples.ServerConnection();
                Microsoft.Crm.Sdk.Samples.ServerConnection.Configuration S = new Microsoft.Crm.Sdk.Samples.ServerConnection.Configuration();
                S = C.GetServerConfiguration(this.m_url, this.m_username, this.m_password, this.m_domain, this.m_organization);
                this.CRMProxy = new OrganizationServiceProxy(S.OrganizationUri, S.HomeRealmUri, S.Credentials, S.DeviceCredentials);
                this.CRM = CRMProxy;
                // WhoAmI is the first real call, so bad credentials or an unreachable server fail
                // here, not on the first queued request.
                OrganizationRequest Req = new OrganizationRequest("WhoAmI");
                OrganizationResponse Resp = CRM.Execute(Req);
                this.Parent.MainURL = S.WebApplication.ToString();
                if (Strings.Right(this.Parent.MainURL, 1) != "/")
                {
                    this.Parent.MainURL += "/";
                }
                // The template gets {type} and {crmid} placeholders; HandleCreate replaces {crmid}
                // with a bare GUID, and the doubled braces leave that id inside braces, giving
                // id={<guid>}.
                this.Parent.MainURL += "main.aspx?etc={type}&id={{crmid}}&pagetype=entityrecord";
                object UserId = Resp["UserId"];
                // A missing UserId leaves CurrentUserID as Guid.Empty.
                this.CurrentUserID = UserId == null ? default(Guid) : (Guid)UserId;
                if (this.Settings.ChatCreatesActivity == true)
                {
                    // A failed metadata read is ignored so login still completes; WebChatTypeCode
                    // then keeps its previous value.
                    try
                    {
                        RetrieveEntityRequest R = new RetrieveEntityRequest();
                        R.LogicalName = this.Settings.ChatActivityName;
                        R.EntityFilters = EntityFilters.Entity;
                        RetrieveEntityResponse Res = (RetrieveEntityResponse)this.CRM.Execute(R);
                        this.WebChatTypeCode = Res.EntityMetadata.ObjectTypeCode.Value;
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }
                }
                TraceLog("DoLogin", "Logged in as " + this.CurrentUserID.ToString());
                LoggedInEventHandler loggedIn = this.LoggedInEvent;
                if (loggedIn != null)
                {
                    loggedIn();
                }
                this.Ready = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception E = ex;
                TraceLog("DoLogin", " Exception " + E.Message);
                if (!this.ShuttingDown)
                {
                    this.ShuttingDown = true;
                    this.RaiseError(PluginError.errUnknown, E);
                }
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Reconnects: disposes the current proxy, opens a new one from the stored details, clears
        /// NeedReset and raises LoggedIn again. It does not repeat WhoAmI, so CurrentUserID and
        /// Parent.MainURL keep their values from DoLogin. It runs only when NeedReset was set while
        /// Ready, so a proxy from a successful login exists to dispose.
        /// </summary>
        public void DoLogout()
        {
            try
            {
                Microsoft.Crm.Sdk.Samples.ServerConnection C = new Microsoft.Crm.Sdk.Samples.ServerConnection();
                Microsoft.Crm.Sdk.Samples.ServerConnection.Configuration S = new Microsoft.Crm.Sdk.Samples.ServerConnection.Configuration();
                CRMProxy.Dispose();
                S = C.GetServerConfiguration(this.m_url, this.m_username, this.m_password, this.m_domain, this.m_organization);
                this.CRMProxy = new OrganizationServiceProxy(S.OrganizationUri, S.HomeRealmUri, S.Credentials, S.DeviceCredentials);
                this.CRM = CRMProxy;
                this.NeedReset = false;
                LoggedInEventHandler loggedIn = this.LoggedInEvent;
                if (loggedIn != null)
                {
                    loggedIn();
                }
                this.Ready = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception E = ex;
                if (!this.ShuttingDown)
                {
                    this.ShuttingDown = true;
                    this.RaiseError(PluginError.errUnknown, E);
                }
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Finishes a create: puts the returned id into the stored visitor and, except for INCIDENT
        /// creates, raises ContactReturn with it. A WEBCHAT create with ChatCreatesActivity on
        /// opens the new activity's page, using WebChatTypeCode for {type}. A CHAT note with
        /// ChatCreatesIncident on opens the related incident's page, found through the note-id
        /// entry UpdateChatAsync added. A tag with no stored visitor yields a default contact
        /// holding just the new CRMID.
        /// </summary>
        public void HandleCreate(ref CreateResponse Resp, string TID)
        {
            string NewID = Resp.id.ToString();
            string RTy = Conversions.ToString(this.RequestTypes[TID]);
            object Q = this.VisitorRequests[TID];
            tpVisitorContact QV = Q == null ? default(tpVisitorContact) : (tpVisitorContact)Q;
            QV.CRMID = NewID;
            TraceLog("HandleCreate", " Created " + NewID);
            this.VisitorRequests.Remove(TID);

            if (Operators.CompareString(RTy, "INCIDENT", false) != 0)
            {
                if (Operators.CompareString(RTy, "WEBCHAT", false) == 0)
                {
                    if (this.Settings.ChatCreatesActivity == true)
                    {
                        Process.Start(Parent.MainURL.Replace("{type}", WebChatTypeCode.ToString()).Replace("{crmid}", NewID));
                    }
                }
                else if (Operators.CompareString(RTy, "CHAT", false) == 0 && this.Settings.ChatCreatesIncident == true)
                {
                    RTy = Conversions.ToString(this.RequestTypes[NewID]);
                    // The fixed type code 112 goes into {type} and the incident id found above
                    // into {crmid}; Process.Start hands the URL to the shell.
                    Process.Start(Parent.MainURL.Replace("{type}", "112").Replace("{crmid}", RTy));
                }
                ContactReturnEventHandler contactReturn = this.ContactReturnEvent;
                if (contactReturn != null)
                {
                    contactReturn(QV);
                }
            }
        }

        /// <summary>
        /// Raises ContactReturn with the visitor stored under the tag, or a default contact when
        /// none was stored, and drops the entry.
        /// </summary>
        public void HandleUpdate(ref UpdateResponse Resp, string TID)
        {

            TraceLog("HandleUpdate", " Updated " + TID);
            object Q = this.VisitorRequests[TID];
            tpVisitorContact QV = Q == null ? default(tpVisitorContact) : (tpVisitorContact)Q;
            this.VisitorRequests.Remove(TID);
            ContactReturnEventHandler contactReturn = this.ContactReturnEvent;
            if (contactReturn != null)
            {
                contactReturn(QV);
            }
        }

        /// <summary>
        /// Gives a visitor with every string field empty, except FormData, which is left unset, so
        /// the Length checks in the mapping code do not fail on null.
        /// </summary>
        public tpVisitorContact BlankVisitor()
        {
            tpVisitorContact R = new tpVisitorContact();
            R.City = "";
            R.Company = "";
            R.Country = "";
            R.CRMID = "";
            R.CRMType = "";
            R.Domain = "";
            R.Email = "";
            R.Fax = "";
            R.FriendlyName = "";
            R.IP = "";
            R.Notes = "";
            R.OldCRMID = "";
            R.OldCRMType = "";
            R.ParentID = "";
            R.Phone = "";
            R.PostalCode = "";
            R.SiteKey = "";
            R.State = "";
            R.Street = "";
            R.UserName = "";
            R.WebAddress = "";
            return R;
        }

        /// <summary>
        /// Answers both AUTO lookups and full searches. An AUTO lookup maps only the first entity
        /// onto the stored visitor and raises ContactReturn, and finding nothing is silent. A
        /// search maps every entity and raises ContactsReturn, and finding nothing raises
        /// errNoContacts with empty text.
        /// </summary>
        public void HandleRetrieveMultiple(ref RetrieveMultipleResponse Resp, string TID)
        {

            int EntityCount = Resp.EntityCollection.Entities.Count;

            // IsAutoLookup separates GetContactAsync's AUTO queries from SearchAsync's; GET tags
            // never reach here because direct retrieves come back as Retrieve responses.
            bool IsAutoLookup = Operators.ConditionalCompareObjectEqual(this.RequestTypes[TID], "AUTO", false);
            TraceLog("HandleRetrieveMultiple", " Found " + Conversions.ToString(EntityCount) + " count entities u TID" + TID);
            Entity FirstEntity;

            tpVisitorContact ContactV = BlankVisitor();
            SearchMapping SM = null;
            tpVisitorContact[] VC;
            int i;

            if (EntityCount == 0)
            {
                if (IsAutoLookup != true)
                {
                    RaiseError(PluginError.errNoContacts, "");
                }
            }
            else if (IsAutoLookup == true)
            {
                FirstEntity = (Resp.EntityCollection.Entities)[0];
                object Q = this.VisitorRequests[TID];
                ContactV = Q == null ? default(tpVisitorContact) : (tpVisitorContact)Q;
                this.VisitorRequests.Remove(TID);
                // When the first entity's type has no mapping, CRMID and CRMType are set to fixed
                // marker texts instead of real values.
                if (ContactMappings.ContainsKey(FirstEntity.LogicalName.ToLower() + ">tpVisitorContact") == true)
                {
                    ContactV = EntityToContact(FirstEntity, ContactV);
                }
                else
                {
                    ContactV.CRMID = "new crmid";
                    ContactV.CRMType = "crm type request";
                }
                ContactReturnEventHandler contactReturn = this.ContactReturnEvent;
                if (contactReturn != null)
                {
                    contactReturn(ContactV);
                }
            }

            else
            {
                if (Settings.GetSearchMappings().ContainsKey(Resp.EntityCollection.EntityName.ToLower()))
                {
                    SM = ((SearchMapping)Settings.GetSearchMappings()[Resp.EntityCollection.EntityName.ToLower()]);
                }
                VC = new tpVisitorContact[checked(Resp.EntityCollection.Entities.Count + 1)];
                i = 0;
                // ContactV carries over from one entity to the next, but EntityToContact then sees
                // a different previous CRMID and starts a fresh contact, so fields of an earlier
                // result never leak into a later one. The first entity starts from BlankVisitor,
                // whose empty CRMID causes no reset.
                foreach (var entity in Resp.EntityCollection.Entities)
                {
                    if (SM != null)
                    {
                        ContactV = EntityToContactCustom(entity, ref SM);
                    }
                    else
                    {
                        ContactV = EntityToContact(entity, ContactV);
                    }
                    VC[i] = ContactV;
                    i = checked(i + 1);
                }
                ContactsReturnEventHandler contactsReturn = this.ContactsReturnEvent;
                if (contactsReturn != null)
                {
                    // The CRMType passed is the type of the last result mapped in the loop.
                    contactsReturn(this.LastSearch, ContactV.CRMType, VC);
                }
            }
        }

        /// <summary>
        /// Overlays the retrieved record onto the stored visitor when its type has a mapping,
        /// otherwise keeps the visitor unchanged, then drops the tag's entry and raises
        /// ContactReturn.
        /// </summary>
        public void HandleRetrieve(ref RetrieveResponse Resp, string TID)
        {

            Entity CResp = Resp.Entity;
            object Q = this.VisitorRequests[TID];
            tpVisitorContact QV = Q == null ? default(tpVisitorContact) : (tpVisitorContact)Q;
            TraceLog("HandleRetrieve", " TID" + TID);
            if (this.ContactMappings.ContainsKey(CResp.LogicalName.ToLower() + ">tpVisitorContact"))
            {
                QV = EntityToContact(CResp, QV);
            }
            this.VisitorRequests.Remove(TID);
            ContactReturnEventHandler contactReturn = this.ContactReturnEvent;
            if (contactReturn != null)
            {
                contactReturn(QV);
            }
        }

        /// <summary>
        /// Routes a response by ResponseName: Create, Retrieve, RetrieveMultiple and Update each go
        /// to their handler, while Search and any other name are ignored. Exceptions from the
        /// handlers are logged and raised as errors unless shutting down, so one bad response does
        /// not stop the worker.
        /// </summary>
        public void HandleResponse(ref OrganizationResponse Resp, string TID)
        {

            try
            {
                TraceLog("HandleResponse", Resp.ResponseName + " " + TID);
                string ResponseName = Resp.ResponseName;
                if (Operators.CompareString(ResponseName, "Create", false) != 0)
                {
                    if (Operators.CompareString(ResponseName, "Retrieve", false) == 0)
                    {
                        RetrieveResponse R = Resp as RetrieveResponse;
                        this.HandleRetrieve(ref R, TID);
                        return;
                    }
                    if (Operators.CompareString(ResponseName, "RetrieveMultiple", false) == 0)
                    {
                        RetrieveMultipleResponse R2 = Resp as RetrieveMultipleResponse;
                        this.HandleRetrieveMultiple(ref R2, TID);
                        return;
                    }
                    if (Operators.CompareString(ResponseName, "Search", false) == 0)
                    {
                        return;
                    }
                    if (Operators.CompareString(ResponseName, "Update", false) != 0)
                    {
                        return;
                    }
                    UpdateResponse R3 = Resp as UpdateResponse;
                    this.HandleUpdate(ref R3, TID);
                    return;
                }
                else
                {
                    CreateResponse R4 = Resp as CreateResponse;
                    this.HandleCreate(ref R4, TID);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception E = ex;
                TraceLog("HandleResponse", " Exception " + E.Message);
                if (!ShuttingDown)
                {
                    RaiseError(PluginError.errUnknown, E);
                }
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Clears CRMID and CRMType on the visitor stored for the failed request, drops the entry
        /// and returns the visitor through ContactReturn; a tag with no stored visitor gives a
        /// default contact.
        /// </summary>
        private void HandleDeleted(string TID)
        {


            object Q = this.VisitorRequests[TID];
            tpVisitorContact QV = Q == null ? default(tpVisitorContact) : (tpVisitorContact)Q;
            QV.CRMID = "";
            QV.CRMType = "";
            this.VisitorRequests.Remove(TID);
            ContactReturnEventHandler contactReturn = this.ContactReturnEvent;
            if (contactReturn != null)
            {
                contactReturn(QV);
            }
        }

        /// <summary>
        /// Worker loop: each pass reconnects if NeedReset is set, logs in if not Ready, then runs
        /// at most one queued request synchronously and dispatches its response, sleeping 1 ms
        /// between passes. Handlers and the events they raise therefore run on this thread. The
        /// request id's text serves as the tag, because a Guid? prints the same as the Guid the tag
        /// was made from.
        /// </summary>
        public void thread_run()
        {

            OrganizationRequest R;
            OrganizationResponse Resp;
            string TID = "";
            while (!ShuttingDown)
            {
                try
                {
                    if (NeedReset)
                    {
                        DoLogout();
                    }
                    if (Ready == false)
                    {
                        DoLogin();
                    }
                    if (Requests.TryDequeue(out R))
                    {
                        TID = R.RequestId.ToString();
                        Resp = CRM.Execute(R);
                        HandleResponse(ref Resp, TID);
                    }
                }
                catch (FaultException<OrganizationServiceFault> ex)
                {
                    ProjectData.SetProjectError(ex);
                    FaultException<OrganizationServiceFault> FE = ex;
                    TraceLog("Thread", " Fault Exception " + FE.Message);
                    // A service fault with this error code routes to HandleDeleted for the request
                    // of this pass, using TID; other service faults become errUnknown with the
                    // code in square brackets.
                    if (FE.Detail.ErrorCode == -2147220969)
                    {
                        this.HandleDeleted(TID);
                    }
                    else if (ShuttingDown == false)
                    {
                        RaiseError(PluginError.errUnknown, "[" + FE.Detail.ErrorCode + "] " + FE.Detail.Message);
                    }
                    ProjectData.ClearProjectError();
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception E = ex;
                    TraceLog("Thread", " Exception " + E.Message);
                    if (!ShuttingDown)
                    {
                        RaiseError(PluginError.errUnknown, E);
                    }
                    ProjectData.ClearProjectError();
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Builds an entity of the visitor's CRMType, or of DefaultContactEntity when that is
        /// empty, and writes that type back into the visitor. Each attribute in the
        /// "tpVisitorContact&gt;type" table is filled by VE. A failing attribute is logged and left
        /// out, but a type with no table makes M null and throws to the caller, as does a null
        /// CRMType.
        /// </summary>
        public Entity ContactToEntity(ref tpVisitorContact V)
        {
            Entity R;
            if (V.CRMType.Length == 0)
            {
                R = new Entity(this.DefaultContactEntity);
                V.CRMType = this.DefaultContactEntity;
            }
            else
            {
                R = new Entity(V.CRMType);
            }
            // A fresh AttributeCollection starts the entity empty, so only mapped attributes are
            // sent; VE's empty default means blank or unknown visitor fields are written as empty
            // strings.
            R.Attributes = new AttributeCollection();
            EntityMapping M = (EntityMapping)this.VisitorMappings[("tpVisitorContact>" + R.LogicalName)];
            foreach (object obj in M.Keys())
            {
                string Key = Conversions.ToString(obj);

                try
                {
                    R[Key] = M.VE(V, M[Key], "");
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception E = ex;
                    TraceLog("ContactToEntity", " Exception " + E.Message);
                    ProjectData.ClearProjectError();
                }
            }
            return R;
        }

        /// <summary>
        /// Turns one attribute into text for a comma-joined FormData row. In strings, commas become
        /// U+001E and CRLF becomes U+001B, so a value cannot split or break the row: "Lee, Ann"
        /// becomes "Lee" U+001E " Ann". Option sets give their number, references "logicalname
        /// guid" and aliased values their inner value. Anything else uses ToString, and a null
        /// attribute throws there and comes back empty.
        /// </summary>
        private string AttributeToString(object Att)
        {
            string R;
            if (Att is string)
            {
                R = Conversions.ToString(Att).Replace(",", "\u001E").Replace("\r\n", "\u001B");
            }
            else if (Att is OptionSetValue)
            {
                R = ((OptionSetValue)Att).Value.ToString();
            }
            else if (Att is EntityReference)
            {
                EntityReference ER = (EntityReference)Att;
                R = ER.LogicalName + " " + ER.Id.ToString();
            }
            else if (Att is AliasedValue)
            {
                R = ((AliasedValue)Att).Value.ToString();
            }
            else
            {
                try
                {
                    R = Att.ToString();
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception E = ex;
                    TraceLog("AttributeToString", " Exception " + E.Message);
                    R = "";
                    ProjectData.ClearProjectError();
                }
            }
            return R;
        }

        /// <summary>
        /// Builds a visitor for a search mapping's result grid: only the id, the lower-cased type
        /// and OldCRMType "CUSTOM" are set. FormData holds one value per ColumnFields entry in that
        /// order, empty where the entity lacks the attribute; columns name and telephone1 on a
        /// record named X with no phone give "X,".
        /// </summary>
        public tpVisitorContact EntityToContactCustom(Entity entity, ref SearchMapping CM)
        {

            tpVisitorContact R = default(tpVisitorContact);
            ArrayList AL = new ArrayList();
            R.OldCRMID = "";
            R.OldCRMType = "CUSTOM";
            R.CRMID = entity.Id.ToString();
            R.CRMType = entity.LogicalName.ToLower();

            foreach (string F in CM.ColumnFields)
            {
                if (entity.Attributes.Contains(F) == false)
                {
                    AL.Add("");
                }
                else
                {
                    AL.Add(this.AttributeToString(RuntimeHelpers.GetObjectValue(entity.Attributes[F])));
                }
            }
            R.FormData = Strings.Join(AL.ToArray(), ",");

            return R;
        }

        /// <summary>
        /// Overlays a CRM entity onto visitor V using the entity's ContactMappings table. Every
        /// field is read through FE with V's current value as default, so a field the table lacks,
        /// or an attribute the entity lacks, keeps V's value; no account mapping names state, so
        /// State is never changed from an account. When V had a null CRMID, or a different
        /// non-empty one, V is first replaced by a contact holding only the new id and type.
        /// </summary>
        public tpVisitorContact EntityToContact(Entity entity, tpVisitorContact V)
        {

            V.OldCRMID = V.CRMID;
            V.OldCRMType = V.CRMType;
            V.CRMType = entity.LogicalName.ToLower();
            tpVisitorContact R;

            EntityMapping M = (EntityMapping)this.ContactMappings[entity.LogicalName.ToLower() + ">tpVisitorContact"];
            if (M == null)
            {
                tpVisitorContact QV = default(tpVisitorContact);
                // Without a mapping an error is raised and a default contact is returned, dropping
                // V's contents.
                this.RaiseError(PluginError.errUnknown, "No entity mapping exists from " + entity.LogicalName + " to tpVisitorContact");
                R = QV;
            }
            else
            {
                V.CRMID = M.FE(entity, M["crmid"], V.CRMID);
                if (V.OldCRMID == null)
                {
                    V = new tpVisitorContact
                    {
                        CRMID = V.CRMID,
                        CRMType = V.CRMType
                    };
                }
                else if (V.OldCRMID.Length > 0 & Operators.CompareString(V.CRMID, V.OldCRMID, false) != 0)
                {
                    // This replacement also discards OldCRMID and OldCRMType set above.
                    V = new tpVisitorContact
                    {
                        CRMID = V.CRMID,
                        CRMType = V.CRMType
                    };
                }
                V.City = M.FE(entity, M["city"], V.City);
                V.Company = M.FE(entity, M["company"], V.Company);
                V.Country = M.FE(entity, M["country"], V.Country);
                V.Email = M.FE(entity, M["email"], V.Email);
                V.Fax = M.FE(entity, M["fax"], V.Fax);
                V.FriendlyName = M.FE(entity, M["friendlyname"], V.FriendlyName);
                V.Notes = M.FE(entity, M["notes"], V.Notes);
                V.ParentID = M.FE(entity, M["parentid"], V.ParentID);
                V.Phone = M.FE(entity, M["phone"], V.Phone);
                V.PostalCode = M.FE(entity, M["postalcode"], V.PostalCode);
                V.State = M.FE(entity, M["state"], V.State);
                V.Street = M.FE(entity, M["street"], V.Street);
                V.WebAddress = M.FE(entity, M["webaddress"], V.WebAddress);
                // Type is set last: a constant template such as "~case" overrides the logical
                // name, otherwise the lower-cased logical name is kept.
                V.CRMType = M.FE(entity, M["crmtype"], entity.LogicalName.ToLower());
                R = V;
            }
            return R;
        }

        /// <summary>
        /// Asks the worker to stop after its current pass and closes the trace file; requests still
        /// queued after that pass are not run. Later TraceLog calls throw on the closed writer
        /// inside TraceLog and are swallowed there.
        /// </summary>
        public void Shutdown()
        {
            this.ShuttingDown = true;
            if (this.mWriter != null)
            {
                this.mWriter.Close();
            }
        }

        /// <summary>
        /// Renders every visitor field, one per line, for the trace log; if reading a field throws,
        /// a failure line follows whatever was already written.
        /// </summary>
        public string VisitorToString(tpVisitorContact V)
        {

            System.Text.StringBuilder R = new System.Text.StringBuilder();
            try
            {
                R.AppendLine("City: " + V.City);
                R.AppendLine("Company: " + V.Company);
                R.AppendLine("Country: " + V.Country);
                R.AppendLine("CRMID: " + V.CRMID);
                R.AppendLine("CRMType: " + V.CRMType);
                R.AppendLine("Domain: " + V.Domain);
                R.AppendLine("Email: " + V.Email);
                R.AppendLine("Fax: " + V.Fax);
                R.AppendLine("FormData: " + V.FormData);
                R.AppendLine("FriendlyName: " + V.FriendlyName);
                R.AppendLine("IP: " + V.IP);
                R.AppendLine("Notes: " + V.Notes);
                R.AppendLine("OldCRMID: " + V.OldCRMID);
                R.AppendLine("OldCRMType: " + V.OldCRMType);
                R.AppendLine("ParentID: " + V.ParentID);
                R.AppendLine("Phone: " + V.Phone);
                R.AppendLine("PostalCode: " + V.PostalCode);
                R.AppendLine("SiteKey: " + V.SiteKey);
                R.AppendLine("State: " + V.State);
                R.AppendLine("Street: " + V.Street);
                R.AppendLine("UserName: " + V.UserName);
                R.AppendLine("WebAddress: " + V.WebAddress);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                R.AppendLine("Serialization of V failed");
                ProjectData.ClearProjectError();
            }
            return R.ToString();
        }

        /// <summary>
        /// Renders the chat's metadata for the trace log, showing times without dates and leaving
        /// out the chat text itself.
        /// </summary>
        public string ChatToString(tpChatSession Chat)
        {

            System.Text.StringBuilder R = new System.Text.StringBuilder();
            try
            {
                R.AppendLine("ChatFinished: " + Chat.ChatFinished.ToLongTimeString());
                R.AppendLine("ChatStarted: " + Chat.ChatStarted.ToLongTimeString());
                R.AppendLine("ChatState: " + Conversions.ToString((int)Chat.ChatState));
                R.AppendLine("ChatUID: " + Chat.ChatUID);
                R.AppendLine("Domain: " + Chat.Domain);
                R.AppendLine("IP: " + Chat.IP);
                R.AppendLine("OperatorName: " + Chat.OperatorName);
                R.AppendLine("RequestedDepartment: " + Chat.RequestedDepartment);
                R.AppendLine("RequestedLanguage: " + Chat.RequestedLanguage);
                R.AppendLine("RequestedSkills: " + Chat.RequestedSkills);
                R.AppendLine("SiteKey: " + Chat.SiteKey);
                R.AppendLine("SurveyData: " + Chat.SurveyData);
                R.AppendLine("Text: not included");
                R.AppendLine("UserName: " + Chat.UserName);
                R.AppendLine("VisitorName: " + Chat.VisitorName);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception E = ex;
                this.TraceLog("ChatToString", " Exception " + E.Message);
                R.AppendLine("Serialization of C failed.");
                ProjectData.ClearProjectError();
            }
            return R.ToString();
        }

        /// <summary>
        /// Appends a line "&lt;UTC time&gt; - [EventType] Message" and flushes it at once, so the
        /// file holds every line written even if the process ends abruptly. The lock serialises
        /// writes from the worker and caller threads on the one writer. Every failure is swallowed,
        /// so logging never affects the caller.
        /// </summary>
        public void TraceLog(string EventType, string Message)
        {

            try
            {
                DateTime Now = DateAndTime.Now;
                if (this.mWriter != null)
                {
                    lock (this.mWriter)
                    {
                        this.mWriter.WriteLine(Conversions.ToString(Now.ToUniversalTime()) + " - [" + EventType + "] " + Message);
                        this.mWriter.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }
    }
}
