/*
 * Runs the Views SOAP methods AddView, DeleteView, GetView, GetViewCollection and UpdateView
 * against one list, and keeps their inputs and results in per-command text buffers. A caller fills
 * the list, view and query fields through the setters, then calls one Prepare method. That method
 * records an operation code, checks the fields that operation needs and runs Execute. Execute
 * applies credentials, sends named parameters, posts to ViewsUrl and reads the reply back into the
 * same fields, using paths under responsePath. Further settings and the stored per-view columns
 * are read or set by name through ResolveRequest, and view listings and errors reach an owner that
 * is a ViewEventSink.
 */
using System;
namespace App.Encryption
{
    internal sealed class SoapViewCommand : SharePointConnection
    {
        /// <summary>
        /// Set by callers or read back from the reply's DefaultView attribute, and reset to false
        /// by ResetState. AddView sends it as "true"/"false", and UpdateView sends it as a
        /// "TRUE"/"FALSE" attribute.
        /// </summary>
        private bool defaultView;
        /// <summary>
        /// Selects the Execute branch: 1 add, 2 delete, 3 get one view, 4 list all views, 5 update.
        /// </summary>
        private int operation;
        /// <summary>
        /// Page size written into the RowLimit element. ResetState sets it to 100, a reply without
        /// RowLimit also yields 100, and ResolveRequest can overwrite it.
        /// </summary>
        private int rowLimit;
        /// <summary>
        /// When true, GetViewCollection records each view in the five string columns. Only the
        /// ResolveRequest "StoreViews" branch sets it, and ResetState leaves it untouched.
        /// </summary>
        private bool storeViews;

        /// <summary>
        /// Checked in Execute for every operation and sent as the listName parameter.
        /// </summary>
        private TextBuffer listName = new TextBuffer();
        private TextBuffer viewName = new TextBuffer();
        /// <summary>
        /// Sent under the "viewName" parameter name for delete, get and update, and overwritten
        /// from each reply's Name attribute.
        /// </summary>
        private TextBuffer viewId = new TextBuffer();
        private TextBuffer viewUrl = new TextBuffer();
        private TextBuffer viewType = new TextBuffer();
        private TextBuffer viewFields = new TextBuffer();
        private TextBuffer query = new TextBuffer();
        /// <summary>
        /// Prefix built by BuildSoapResponsePath for the current method. Every reply path read
        /// below is appended to it, so it must be built before any read.
        /// </summary>
        private TextBuffer responsePath = new TextBuffer();
        private TextBuffer viewData = new TextBuffer();
        private TextBuffer calendarViewStyles = new TextBuffer();
        /// <summary>
        /// Holds the whole View entry from GetView, or the entry of the last view visited by
        /// GetViewCollection.
        /// </summary>
        private TextBuffer rawEntry = new TextBuffer();
        /// <summary>
        /// Parallel columns filled together by GetViewCollection when storeViews is set, so entry i
        /// of each column describes the same view.
        /// </summary>
        private StringColumn viewIds = new StringColumn();
        private StringColumn viewNames = new StringColumn();
        private StringColumn viewTypes = new StringColumn();
        private StringColumn viewUrls = new StringColumn();
        private StringColumn viewDefaults = new StringColumn();
        /// <summary>
        /// Stays null unless the constructor's owner is a ViewEventSink; NotifyViewList and OnError
        /// forward to it only when it is set.
        /// </summary>
        private ViewEventSink eventSink = null;

        /// <summary>
        /// The base constructor runs first. A CryptoException from ResetState is swallowed so
        /// construction still completes, but other exceptions propagate.
        /// </summary>
        public SoapViewCommand(System.Object owner, System.Object context) : base(owner, context)
        {
            if (owner is ViewEventSink)
            {
                eventSink = (ViewEventSink)owner;
            }
            try
            {
                this.ResetState();
            }
            catch (CryptoException)
            {
            }
        }

        /// <summary>
        /// Each accessor touches the buffer named in its body, not in its name. GetRequestText and
        /// AppendRequest use the list name, GetResponse and SetQueryText the query,
        /// ApplyCredentials the view name, ValidateSiteUrl the view type, and EnsureSpOnlineCookies
        /// the view URL.
        /// </summary>
        public string GetRequestText()
        {
            return listName.o();
        }

        public string GetResponse()
        {
            return query.o();
        }

        public string ApplyCredentials()
        {
            return viewName.o();
        }

        public string ViewId()
        {
            return viewId.o();
        }

        public string ValidateSiteUrl()
        {
            return viewType.o();
        }

        public string ViewFieldsText()
        {
            return viewFields.o();
        }

        public string EnsureSpOnlineCookies()
        {
            return viewUrl.o();
        }

        public void AppendRequest(string value)
        {
            listName.r(value);
        }

        public void SetQueryText(string value)
        {
            query.r(value);
        }

        public void SetViewName(string value)
        {
            viewName.r(value);
        }

        public void SetViewId(string value)
        {
            viewId.r(value);
        }

        public void SetViewType(string value)
        {
            viewType.r(value);
        }

        public void SetViewFields(string value)
        {
            viewFields.r(value);
        }

        public void SetViewUrl(string value)
        {
            viewUrl.r(value);
        }

        /// <summary>
        /// InitializeEndpoints returns defaultView, and IsDefaultView is its setter.
        /// </summary>
        public bool InitializeEndpoints()
        {
            return defaultView;
        }

        public void IsDefaultView(bool value)
        {
            defaultView = value;
        }

        /// <summary>
        /// Each guard throws a CryptoException with its own code (901 view name, 902 view id, 903
        /// list, 904 fields) when that buffer's a() is zero. They all run before any request
        /// parameter is sent.
        /// </summary>
        private void RequireListName()
        {
            if (listName.a() == 0)
            {
                throw new CryptoException(903, "List not specified.");
            }
        }

        private void RequireViewName()
        {
            if (viewName.a() == 0)
            {
                throw new CryptoException(901, "ViewName not specified.");
            }
        }

        private void RequireViewId()
        {
            if (viewId.a() == 0)
            {
                throw new CryptoException(902, "ViewId not specified.");
            }
        }

        private void RequireViewFields()
        {
            if (viewFields.a() == 0)
            {
                throw new CryptoException(904, "ViewFields not specified.");
            }
        }

        /// <summary>
        /// Throws 906 unless F() accepts one of "Calendar", "Grid" or "Html". Both add and update
        /// call it, so an update also needs a type set.
        /// </summary>
        private void ValidateViewType()
        {
            if (viewType.F("Calendar") == false && viewType.F("Grid") == false && viewType.F("Html") == false)
            {
                throw new CryptoException(906, "Invalid ViewType. ViewType must be one of the values \"Calendar\", \"Grid\" or \"Html\".");
            }
        }

        /// <summary>
        /// Selects responsePath plus path with L(), then returns D() from that selection. Any
        /// exception yields 0, which makes the callers' loops do nothing.
        /// </summary>
        private int CountNodes(string path)
        {
            TextBuffer fullPath = new TextBuffer();
            int count = 0;
            try
            {
                fullPath.r(responsePath.o());
                fullPath.g(path);
                this.L(fullPath.o());
                count = ((WebServiceContext)this).D();
            }
            catch (System.Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Fills viewId from Name, viewName from DisplayName, and viewType, viewUrl and defaultView
        /// from the element at responsePath plus path. Unlike CountNodes and ReadElement it catches
        /// nothing, so a failure here ends Execute with the exception.
        /// </summary>
        private void ReadView(string path)
        {
            TextBuffer fullPath = new TextBuffer();
            fullPath.r(responsePath.o());
            fullPath.g(path);
            this.L(fullPath.o());
            SetViewId(((WebServiceContext)this).y("Name"));
            SetViewName(((WebServiceContext)this).y("DisplayName"));
            SetViewType(((WebServiceContext)this).y("Type"));
            SetViewUrl(((WebServiceContext)this).y("Url"));
            IsDefaultView(this.ReadBooleanValue("DefaultView"));
        }

        /// <summary>
        /// Mode 1 stores L() of the element and mode 0 its o() value. Mode 2 wraps non-empty o()
        /// content in CalendarViewStyles tags, and any other mode writes nothing. S() runs on
        /// target before anything is read, and exceptions are swallowed. A failed read, or empty
        /// mode-2 content, therefore leaves target as S() left it.
        /// </summary>
        private void ReadElement(string path, int mode, TextBuffer target)
        {
            TextBuffer fullPath = new TextBuffer();
            TextBuffer content = new TextBuffer();
            try
            {
                target.S();
                fullPath.r(responsePath.o());
                fullPath.g(path);
                this.L(fullPath.o());
                if (mode == 1)
                {
                    target.r(((WebServiceContext)this).L());
                }
                else if (mode == 0)
                {
                    target.r(((WebServiceContext)this).o());
                }
                else if (mode == 2)
                {
                    content.r(((WebServiceContext)this).o());
                    if (content.a() > 0)
                    {
                        target.r("<CalendarViewStyles>");
                        target.Dq(content.o());
                        target.g("</CalendarViewStyles>");
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reads the element in mode 0 and returns defaultValue when the result's a() is zero,
        /// which also covers a swallowed read failure; otherwise it returns the value's G().
        /// Callers pass 100, so a reply without RowLimit restores 100.
        /// </summary>
        private int ReadInt(string path, int defaultValue)
        {
            TextBuffer value = new TextBuffer();
            ReadElement(path, 0, value);
            if (value.a() == 0)
                return defaultValue;
            return value.G();
        }

        /// <summary>
        /// Joins the Name attribute of each ViewFields child into viewFields, separated by commas.
        /// Children are addressed from 1, so index 0 selects ".../View/ViewFields/[1]". When
        /// CountNodes gives 0, viewFields stays as S() left it, and a failing child read is not
        /// caught.
        /// </summary>
        private void ReadViewFields()
        {
            TextBuffer fieldPath = new TextBuffer();
            int count = CountNodes("/View/ViewFields");
            viewFields.S();
            int index = 0;
            while (index < count)
            {
                fieldPath.r(responsePath.o());
                fieldPath.g("/View/ViewFields/[");
                fieldPath.X(index + 1);
                fieldPath.g("]");
                this.L(fieldPath.o());
                System.String fieldName = ((WebServiceContext)this).y("Name");
                // A comma is added only once viewFields already holds something, so the list never
                // begins with a separator.
                if (viewFields.a() > 0)
                {
                    viewFields.g(",");
                }
                viewFields.g(fieldName);
                index++;
            }
        }

        /// <summary>
        /// Counterpart of ReadViewFields: each token the tokenizer yields from viewFields with the
        /// "," separator becomes a FieldRef with that Name, between ViewFields tags.
        /// </summary>
        private void BuildViewFieldsXml(TextBuffer xml)
        {
            DelimitedTokenizer tokenizer = new DelimitedTokenizer();
            xml.r("<ViewFields>");
            tokenizer.w(viewFields.o(), ",");
            while (tokenizer.w())
            {
                xml.g("<FieldRef Name=\"");
                xml.g(tokenizer.R());
                xml.g("\" />");
            }
            xml.g("</ViewFields>");
        }

        /// <summary>
        /// Wraps rowLimit in a RowLimit element marked Paged='TRUE'; with the default, the value
        /// inside is 100.
        /// </summary>
        private void BuildRowLimitXml(TextBuffer xml)
        {
            xml.r("<RowLimit Paged='TRUE'>");
            xml.X(rowLimit);
            xml.g("</RowLimit>");
        }

        /// <summary>
        /// Adds name='value' only when BatchContext.m(value) is positive and skips the attribute
        /// otherwise. SecurityElement.Escape turns &lt;, &gt;, &amp;, " and ' into entities, so the
        /// value cannot end the single-quoted attribute early.
        /// </summary>
        private void AppendAttribute(string name, string value, TextBuffer attributes)
        {
            if (((BatchContext)this).m(value) > 0)
            {
                attributes.g(" ");
                attributes.g(name);
                attributes.g("='");
                attributes.g(System.Security.SecurityElement.Escape(value));
                attributes.g("'");
            }
        }

        /// <summary>
        /// Used only by UpdateView. Name carries viewId, DisplayName carries viewName, and Type,
        /// Url and DefaultView follow. Each goes through AppendAttribute, and the result is passed
        /// to w with "View" and an empty third argument.
        /// </summary>
        void AddViewProperties()
        {
            TextBuffer attributes = new TextBuffer();
            AppendAttribute("Name", viewId.o(), attributes);
            AppendAttribute("DefaultView", defaultView ? "TRUE" : "FALSE", attributes);
            AppendAttribute("Type", viewType.o(), attributes);
            AppendAttribute("DisplayName", viewName.o(), attributes);
            AppendAttribute("Url", viewUrl.o(), attributes);
            w("View", attributes.o(), "");
        }

        /// <summary>
        /// Credentials are applied and the list name is checked before any branch. Each branch then
        /// builds responsePath for its own method, sends its parameters, calls ExecuteRequest on
        /// ViewsUrl, and reads the reply only afterwards. Reads therefore never use a prefix left
        /// by an earlier method.
        /// </summary>
        void Execute()
        {
            TextBuffer xml = new TextBuffer();
            TextBuffer viewPath = new TextBuffer();
            int viewCount = 0;
            base.ApplyCredentials();
            RequireListName();
            switch (operation)
            {
                case 1:
                    // AddView sends viewName here, while the delete, get and update branches send
                    // viewId under this same parameter name.
                    BuildSoapResponsePath("AddView", responsePath);
                    SendEscapedRequest("listName", listName.o());
                    SendEscapedRequest("viewName", viewName.o());
                    // xml is shared, so each SendRequestWithBody must send its content before the
                    // next Build call writes into the buffer again.
                    this.BuildViewFieldsXml(xml);
                    SendRequestWithBody("viewFields", xml.o());
                    SendRequestWithBody("query", query.o());
                    this.BuildRowLimitXml(xml);
                    SendRequestWithBody("rowLimit", xml.o());
                    SendEscapedRequest("type", viewType.o());
                    SendEscapedRequest("makeViewDefault", defaultView ? "true" : "false");
                    ExecuteRequest(base.ViewsUrl.o());
                    // The reply's View attributes overwrite the local fields, so viewId holds the
                    // new view's Name afterwards. rowLimit is not read back in this branch.
                    this.ReadView("/View");
                    ReadElement("/View/Query", 1, query);
                    ReadViewFields();
                    break;
                case 2:
                    BuildSoapResponsePath("DeleteView", responsePath);
                    SendEscapedRequest("listName", listName.o());
                    SendEscapedRequest("viewName", viewId.o());
                    ExecuteRequest(base.ViewsUrl.o());
                    break;
                case 3:
                    BuildSoapResponsePath("GetView", responsePath);
                    SendEscapedRequest("listName", listName.o());
                    SendEscapedRequest("viewName", viewId.o());
                    ExecuteRequest(base.ViewsUrl.o());
                    this.ReadView("/View");
                    // Taken right after ReadView, while its element is still selected and before
                    // the following reads select other paths.
                    rawEntry.r(((WebServiceContext)this).L());
                    ReadElement("/View/Query", 1, query);
                    ReadElement("/View/ViewData", 1, viewData);
                    // Mode 2 stores the styles wrapped in their own tags, and only when the reply
                    // has content.
                    ReadElement("/View/CalendarViewStyles", 2, this.calendarViewStyles);
                    ReadViewFields();
                    rowLimit = this.ReadInt("/View/RowLimit", 100);
                    break;
                case 4:
                    System.Int32 index;
                    System.String name, displayName, type, url;
                    bool isDefault;
                    // k() runs on the columns only when storeViews is set, and before the request
                    // is sent.
                    if (storeViews)
                    {
                        viewIds.k();
                        viewNames.k();
                        this.viewTypes.k();
                        viewUrls.k();
                        viewDefaults.k();
                    }
                    BuildSoapResponsePath("GetViewCollection", responsePath);
                    SendEscapedRequest("listName", listName.o());
                    ExecuteRequest(base.ViewsUrl.o());
                    // The count is taken under "/Views", and each view is then addressed from 1 as
                    // ".../Views/[n]", so index 0 reads [1].
                    viewCount = CountNodes("/Views");
                    index = 0;
                    while (index < viewCount)
                    {
                        viewPath.r(responsePath.o());
                        viewPath.g("/Views/[");
                        viewPath.X(index + 1);
                        viewPath.g("]");
                        this.L(viewPath.o());
                        // Overwritten for each view, so after the loop it holds the last view's
                        // entry.
                        rawEntry.r(((WebServiceContext)this).L());
                        name = ((WebServiceContext)this).y("Name");
                        displayName = ((WebServiceContext)this).y("DisplayName");
                        type = ((WebServiceContext)this).y("Type");
                        url = ((WebServiceContext)this).y("Url");
                        isDefault = this.ReadBooleanValue("DefaultView");
                        if (storeViews)
                        {
                            viewIds.m(name);
                            viewNames.m(displayName);
                            this.viewTypes.m(type);
                            viewUrls.m(url);
                            viewDefaults.m(isDefault ? "True" : "False");
                        }
                        // Raised for every view whether or not storeViews is set, with the
                        // attributes read again from the element still selected.
                        NotifyViewList(((WebServiceContext)this).y("Name"), ((WebServiceContext)this).y("DisplayName"), ((WebServiceContext)this).y("Type"), ((WebServiceContext)this).y("Url"), this.ReadBooleanValue("DefaultView"));
                        index++;
                    }
                    break;
                case 5:
                    BuildSoapResponsePath("UpdateView", responsePath);
                    SendEscapedRequest("listName", listName.o());
                    // The view is identified by viewId, and its new properties are sent through
                    // AddViewProperties before the query, fields and row limit.
                    SendEscapedRequest("viewName", viewId.o());
                    this.AddViewProperties();
                    SendRequestWithBody("query", query.o());
                    this.BuildViewFieldsXml(xml);
                    SendRequestWithBody("viewFields", xml.o());
                    this.BuildRowLimitXml(xml);
                    SendRequestWithBody("rowLimit", xml.o());
                    ExecuteRequest(base.ViewsUrl.o());
                    this.ReadView("/View");
                    ReadElement("/View/Query", 1, query);
                    ReadViewFields();
                    rowLimit = this.ReadInt("/View/RowLimit", 100);
                    break;
            }
        }

        public void ResetState()
        {
            // Buffers found null are recreated first, so the S() calls below never reach a null;
            // base.InitializeEndpoints runs between the two passes. storeViews, the string columns
            // and eventSink keep their current values.
            System.Boolean exists = (listName == null) ? false : true;
            if (!exists)
                listName = new TextBuffer();
            exists = (viewName == null) ? false : true;
            if (!exists)
                viewName = new TextBuffer();
            exists = (viewId == null) ? false : true;
            if (!exists)
                viewId = new TextBuffer();
            exists = (viewUrl == null) ? false : true;
            if (!exists)
                viewUrl = new TextBuffer();
            exists = (viewType == null) ? false : true;
            if (!exists)
                viewType = new TextBuffer();
            exists = (rawEntry == null) ? false : true;
            if (!exists)
                rawEntry = new TextBuffer();
            exists = (viewFields == null) ? false : true;
            if (!exists)
                viewFields = new TextBuffer();
            exists = (query == null) ? false : true;
            if (!exists)
                query = new TextBuffer();
            exists = (responsePath == null) ? false : true;
            if (!exists)
                responsePath = new TextBuffer();
            exists = (viewData == null) ? false : true;
            if (!exists)
                viewData = new TextBuffer();
            exists = (this.calendarViewStyles == null) ? false : true;
            if (!exists)
                this.calendarViewStyles = new TextBuffer();
            base.InitializeEndpoints();
            listName.S();
            viewName.S();
            viewId.S();
            viewUrl.S();
            viewType.S();
            viewFields.S();
            query.S();
            rawEntry.S();
            responsePath.S();
            viewData.S();
            this.calendarViewStyles.S();
            defaultView = false;
            operation = 0;
            rowLimit = 100;
        }

        /// <summary>
        /// Each Prepare method sets operation before its checks, so a failed check still leaves the
        /// code set; the list name is checked later, inside Execute. Add needs a view name, fields
        /// and a valid type; delete and get need viewId; update needs viewId and a valid type;
        /// listing needs only the list.
        /// </summary>
        public void PrepareAddView()
        {
            operation = 1;
            this.RequireViewName();
            RequireViewFields();
            ValidateViewType();
            this.Execute();
        }

        public void PrepareDeleteView()
        {
            operation = 2;
            RequireViewId();
            this.Execute();
        }

        public void PrepareGetView()
        {
            operation = 3;
            RequireViewId();
            this.Execute();
        }

        public void PrepareGetViewCollection()
        {
            operation = 4;
            this.Execute();
        }

        public void PrepareUpdateView()
        {
            operation = 5;
            RequireViewId();
            ValidateViewType();
            this.Execute();
        }

        /// <summary>
        /// Does nothing when no event sink was captured.
        /// </summary>
        public void NotifyViewList(string name, string displayName, string type, string url, bool isDefault)
        {
            if (eventSink != null)
            {
                eventSink.FireViewList(name, displayName, type, url, isDefault);
            }
        }

        /// <summary>
        /// The base class handles the error first, and then the sink, if any, receives the same
        /// code and message.
        /// </summary>
        override public void OnError(int code, string message)
        {
            base.OnError(code, message);
            if (eventSink != null)
            {
                eventSink.FireError(code, message);
            }
        }

        /// <summary>
        /// RowLimit and StoreViews return their value when P() holds and otherwise store g() or
        /// v(). The remaining names answer only when P() holds. Every other case falls through to
        /// base.ResolveRequest. The column entries exist only if StoreViews was set before
        /// GetViewCollection ran.
        /// </summary>
        override protected internal string ResolveRequest(RequestOption option)
        {
            int index;
            if (option.X("RowLimit"))
            {
                if (option.P())
                {
                    return "" + rowLimit;
                }
                rowLimit = option.g();
                return "";
            }
            else if (option.X("CalendarViewData") && option.P())
            {
                return viewData.o();
            }
            else if (option.X("CalendarViewStyles") && option.P())
            {
                return this.calendarViewStyles.o();
            }
            else if (option.X("StoreViews"))
            {
                if (option.P())
                {
                    return "" + storeViews;
                }
                storeViews = option.v();
                return "";
            }
            else if (option.X("ViewCount") && option.P())
            {
                // Reports viewIds.X(), the same bound the indexed branches below check against.
                return "" + viewIds.X();
            }
            else if (option.X("ViewId") && option.P())
            {
                // An index above viewIds.X() yields an empty string; otherwise the column's
                // X(index) is returned. The four branches after this one repeat the check on their
                // own column.
                index = option.j();
                if (index > viewIds.X())
                    return "";
                return viewIds.X(index);
            }
            else if (option.X("ViewName") && option.P())
            {
                index = option.j();
                if (index > viewNames.X())
                    return "";
                return viewNames.X(index);
            }
            else if (option.X("ViewType") && option.P())
            {
                index = option.j();
                if (index > this.viewTypes.X())
                    return "";
                return this.viewTypes.X(index);
            }
            else if (option.X("ViewURL") && option.P())
            {
                index = option.j();
                if (index > viewUrls.X())
                    return "";
                return viewUrls.X(index);
            }
            else if (option.X("ViewIsDefault") && option.P())
            {
                index = option.j();
                if (index > viewDefaults.X())
                    return "";
                return viewDefaults.X(index);
            }
            else if (option.X("RawEntry") && option.P())
            {
                return rawEntry.o();
            }
            return base.ResolveRequest(option);
        }
    }
}
