/*
 * Builds and sends QueryEx and Status SOAP requests to a search web service and reads the replies
 * back into row and property collections. The query settings live in private fields. Reset gives
 * them defaults, and the setters and ResolveRequest change them. ExecuteQuery writes them into a
 * QueryPacket, adding some elements only when sharePointVersion maps to a version bit that
 * SupportsVersion accepts. After the reply arrives, ExecuteQuery loads its full XML into the
 * navigator field and records the row count; SelectRow, GetPropertyValue and LoadRow later read
 * rows from that navigator by 1-based position, so rows are only readable after a successful
 * ExecuteQuery.
 */
namespace App.Encryption {
    internal sealed class SharePointQuery:SharePointConnection {
        private bool enableStemming;
        private bool ignoreAllNoiseQuery;
        private bool trimDuplicates;
        private bool capitalizeFirstLetters;
        private bool highlightQuerySuggestions;
        private bool implicitAnd;
        private bool preQuerySuggestions;
        private bool includeHighConfidenceResults;
        private bool includeRelevantResults;
        private bool includeSpecialTermResults;
        private bool isTotalResultsExact;
        /// <summary>
        /// Bit mask of resubmit options: the bits 1, 2, 4, 8 and 16 each add one ResubmitFlag
        /// element in ExecuteQuery; Reset sets it to 1.
        /// </summary>
        private int resubmitFlags;
        /// <summary>
        /// 1 sends suggest, 2 sends on, and any other value sends off.
        /// </summary>
        private int spellcheckMode;
        /// <summary>
        /// 0, 1 and 2 select the three named providers; any other value leaves the ResultProvider
        /// element empty.
        /// </summary>
        private int resultProvider;
        private int count;
        private int startAt;
        /// <summary>
        /// Index of the row last loaded by SelectRow, whose fields are copied into rowFields.
        /// </summary>
        private int currentRow;
        private int resultCount;
        /// <summary>
        /// 0 sends the query text as type STRING; any other value sends it as MSSQLFT.
        /// </summary>
        private int queryMode;
        /// <summary>
        /// SupportsVersion maps this to one version bit: 0 to 1, 1 to 2, 2 to 4, and 3, 4 or 5 to
        /// 8; any other value maps to no bit.
        /// </summary>
        private int sharePointVersion;
        private int elapsedTime;
        /// <summary>
        /// Sum of TotalRows over the choice entries of the last response schema.
        /// </summary>
        private int totalResults;
        internal static char[] Delimiters;
        /// <summary>
        /// ExecuteQuery reads the entries as RowCursor items: the cursor text names a property to
        /// return, and a nonzero row index also makes it a sort key.
        /// </summary>
        private PairCollection properties=new PairCollection();
        /// <summary>
        /// Copies of the selected row's pairs, kept apart from rowBuffer so that later LoadRow
        /// calls from GetPropertyValue leave them unchanged.
        /// </summary>
        private PairCollection rowFields=new PairCollection();
        /// <summary>
        /// Scratch list that LoadRow clears and refills for whichever row it was asked for last.
        /// </summary>
        private PairCollection rowBuffer=new PairCollection();
        private TextBuffer statusText=new TextBuffer();
        private TextBuffer resultType=new TextBuffer();
        private XPathNavigator navigator;
        /// <summary>
        /// Stays null unless the owner passed to the constructor is a SearchListener.
        /// </summary>
        private SearchListener listener=null;
        #region constructor
        /// <summary>
        /// Keeps the owner as listener when it is a SearchListener, creates the navigator from
        /// config, then calls Reset to set the query defaults. A CryptoException thrown by Reset is
        /// caught and dropped, so construction completes either way.
        /// </summary>
        public SharePointQuery(object owner,object config):base(owner,config) {
            if(owner is SearchListener) {
                listener=(SearchListener)owner;
            }
            this.navigator=new XPathNavigator(null,config);
            this.navigator.o(true);
            try {
                Reset();
            }
            catch(CryptoException) {
            }
        }
        #endregion
        #region event firer abstracters
        /// <summary>
        /// Each Fire method forwards to listener when there is one and does nothing otherwise, so
        /// events are lost for owners that are not a SearchListener.
        /// </summary>
        public override void FireError(int code, string description) {
            if(listener!=null) listener.FireError(code,description);
        }
        /// <summary>
        /// The accept array reaches the listener by reference, so anything the listener writes into
        /// it is visible to the caller after this returns.
        /// </summary>
        public override void FireSSLServerAuthentication(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
            if(listener!=null) listener.FireSSLServerAuthentication(certEncoded,certSubject,certIssuer,status,accept);
        }
        public override void FireSSLStatus(string message) {
            if(listener!=null) listener.FireSSLStatus(message);
        }
        #endregion
        #region properties
        /// <summary>
        /// Returns the enableStemming flag.
        /// </summary>
        public bool GetUserName() {
            return this.enableStemming;
        }

        public bool GetIgnoreAllNoiseQuery() {
            return this.ignoreAllNoiseQuery;
        }

        public bool GetTrimDuplicates() {
            return this.trimDuplicates;
        }

        /// <summary>
        /// Returns count, the Count value sent in the query Range.
        /// </summary>
        public int IsLogging() {
            return this.count;
        }

        /// <summary>
        /// Returns startAt, the StartAt value sent in the query Range; Reset sets it to 1.
        /// </summary>
        public int GetPassword() {
            return this.startAt;
        }

        /// <summary>
        /// Returns currentRow, the row last chosen by SelectRow.
        /// </summary>
        public int GetResponse() {
            return this.currentRow;
        }

        public int GetQueryMode() {
            return this.queryMode;
        }

        public int GetSharePointVersion() {
            return this.sharePointVersion;
        }

        public int GetResultCount() {
            return this.resultCount;
        }

        /// <summary>
        /// Returns totalResults, which ExecuteQuery sums from TotalRows.
        /// </summary>
        public int ValidateSiteUrl() {
            return this.totalResults;
        }
        #endregion
        #region sets
        public void SetStemmingEnabled(bool value) {
            this.enableStemming=value;
        }

        public void SetIgnoreAllNoiseQuery(bool value) {
            this.ignoreAllNoiseQuery=value;
        }

        /// <summary>
        /// Sets trimDuplicates, which ExecuteQuery writes into the TrimDuplicates element.
        /// </summary>
        public void SetEnableStemming(bool value) {
            this.trimDuplicates=value;
        }

        public void SetCount(int value) {
            this.count=value;
        }

        public void SetStartAt(int value) {
            this.startAt=value;
        }

        /// <summary>
        /// Loads one result row and copies its fields into rowFields. When there are no results,
        /// index 0 returns at once without changes, which lets ExecuteQuery call SelectRow(0) on an
        /// empty result. Any other index must lie between 0 and resultCount minus 1 or the call
        /// throws code 912. For example, with resultCount 3, index 3 throws and index 2 loads the
        /// third row.
        /// </summary>
        public void SelectRow(int index) {
            int i;
            NameValuePair source;
            NameValuePair copy;
            // ok is false only for resultCount 0 with index 0, the case that changes nothing.
            bool ok=this.resultCount!=0||index!=0;
            if(!ok) return;
            ok=index>=0&&index<this.resultCount;
            if(!ok) {
                throw new CryptoException(912,"The index is out of range.");
            }
            this.currentRow=index;
            this.rowFields.Clear();
            // LoadRow refills rowBuffer and also rewrites resultType from the navigator.
            this.LoadRow(this.navigator,index);
            for(i=0;i<this.rowBuffer.q();i++) {
                source=(NameValuePair)this.rowBuffer.U(i);
                // New pair objects are made so that rowFields shares no entries with rowBuffer,
                // which the next LoadRow clears.
                copy=new NameValuePair();
                copy.SetFieldName(source.GetFieldName());
                copy.SetFieldValue(source.GetFieldValue());
                this.rowFields.Add((object)copy);
            }
        }

        public void SetQueryMode(int value) {
            this.queryMode=value;
        }

        public void SetSharePointVersion(int value) {
            this.sharePointVersion=value;
        }

        /// <summary>
        /// Reads one named field from any row without changing currentRow or rowFields, although
        /// LoadRow still overwrites rowBuffer and resultType. The range check runs even with no
        /// results, so every index throws 912 then. If no field in the row matches the name, it
        /// throws 909.
        /// </summary>
        public string GetPropertyValue(int index,string name) {
            int i;
            NameValuePair field;
            bool ok=index>=0&&index<this.resultCount;
            if(!ok) {
                throw new CryptoException(912,"The index is out of range.");
            }
            this.LoadRow(this.navigator,index);
            for(i=0;i<this.rowBuffer.q();i++) {
                field=(NameValuePair)this.rowBuffer.U(i);
                // Returns on the first pair for which e on its name and the requested name gives
                // 0, so later fields with a matching name are never reached.
                ok=this.e(field.GetFieldName(),name)==0;
                if(ok) {
                    return field.GetFieldValue();
                }
            }
            throw new CryptoException(909,"The property with the specified name was not found.");
        }
        #endregion 
        #region private methods
        /// <summary>
        /// Moves the navigator to row index+1 under the Results node, since the path positions are
        /// 1-based. It then stores one name and value pair in rowBuffer for each field position
        /// from 1 to source.Nd(). For index 0 the text pieces give a row path ending in
        /// Results/[1], and field paths ending in Results/[1]/[1], Results/[1]/[2] and so on.
        /// </summary>
        private void LoadRow(XPathNavigator source,int index) {
            TextBuffer rowPath=new TextBuffer();
            TextBuffer fieldPath=new TextBuffer();
            int fieldCount;
            rowPath.r("/soap:Envelope/soap:Body/QueryExResponse/QueryExResult/diffgr:diffgram/Results/");
            rowPath.g("[");
            rowPath.X(index+1);
            rowPath.g("]");
            source.WI(rowPath.o());
            // Cleared only after the navigator is on the row, so rowBuffer ends up holding just
            // this row's fields.
            this.rowBuffer.Clear();
            // resultType is taken while the navigator is still on the row node, before the loop
            // moves it to each field.
            this.resultType.r(source.NM());
            // From here on the index parameter serves as the field counter and no longer holds the
            // row index; fieldCount is read once, while the navigator is still on the row.
            for(fieldCount=source.Nd(),index=0;index<fieldCount;index++) {
                // Each field path starts again from the row path text and adds a slash and the
                // field's 1-based position.
                fieldPath.r(rowPath.o());
                fieldPath.g("/[");
                fieldPath.X(index+1);
                fieldPath.g("]");
                source.WI(fieldPath.o());
                NameValuePair field=new NameValuePair();
                field.SetFieldName(source.NM());
                field.SetFieldValue(source.Nv());
                this.rowBuffer.Add((object)field);
            }
        }
        #endregion 
        #region public methods
        /// <summary>
        /// Returns the properties collection itself, so entries added to it take effect on the next
        /// ExecuteQuery.
        /// </summary>
        public PairCollection AuthenticateSpOnline() {
            return this.properties;
        }

        /// <summary>
        /// Returns the rowFields collection itself, which SelectRow and ExecuteQuery clear and
        /// refill in place.
        /// </summary>
        public PairCollection GetSelectedRows() {
            return this.rowFields;
        }

        /// <summary>
        /// Sends a Status call with the stored header credentials and returns the StatusResult
        /// text, which is also kept in statusText. The endpoint is SpSearchUrl when
        /// SupportsVersion(5) holds, that is for sharePointVersion 0 or 2, and SearchUrl otherwise.
        /// Unlike ExecuteQuery, it does not check the site URL or call ApplyCredentials.
        /// </summary>
        public string GetStatus() {
            ((BatchContext)this).D("MethodNamespacePrefix=");
            this.w("Status");
            this.SetHeaderPassword(base.GetPassword());
            this.SetHeaderUserName(base.GetUserName());
            ((WebServiceContext)this).v("urn:Microsoft.Search");
            this.o("urn:Microsoft.Search/Status");
            // Bits 1 and 4 in 5 match sharePointVersion 0 and 2.
            bool supported=this.SupportsVersion(5);
            if(supported) {
                this.ExecuteRequest(this.SpSearchUrl.o());
            } else {
                this.ExecuteRequest(this.SearchUrl.o());
            }
            // The result path is read only after ExecuteRequest has run.
            this.L("/soap:Envelope/soap:Body/StatusResponse/StatusResult");
            this.statusText.r(((WebServiceContext)this).o());
            return this.statusText.o();
        }

        /// <summary>
        /// Builds the QueryPacket XML from the current settings, sends it as the queryXml argument
        /// of a QueryEx call, then reads timing and totals from the response schema and loads the
        /// result rows. The packet depends on sharePointVersion through SupportsVersion: bits 1 and
        /// 4 decide the namespace and endpoint, bit 8 the spellcheck, suggestion, resubmit and
        /// provider elements, and bits 2 and 8 the high confidence, implicit AND and special term
        /// elements. When results exist, row 0 is selected on return.
        /// </summary>
        public void ExecuteQuery(string queryText) {
            TextBuffer packet=new TextBuffer();
            TextBuffer sortProperties=new TextBuffer();
            TextBuffer responseXml=new TextBuffer();
            // When m gives 0 for the site URL, the call throws 909 before anything is sent.
            bool ok=((BatchContext)this).m(this.GetSiteUrl())==0;
            if(ok) throw new CryptoException(909,"The URL provided is invalid.");
            this.ApplyCredentials();
            ((BatchContext)this).D("MethodNamespacePrefix=");
            this.w("QueryEx");
            this.SetHeaderPassword(base.GetPassword());
            this.SetHeaderUserName(base.GetUserName());
            // True for sharePointVersion 0 or 2, which get the first QueryService namespace; every
            // other version gets the OfficeServer one.
            ok=this.SupportsVersion(5);
            if(ok) {
                ((WebServiceContext)this).v("http://microsoft.com/webservices/SharePoint/QueryService");
                this.o("http://microsoft.com/webservices/SharePoint/QueryService/QueryEx");
            } else {
                ((WebServiceContext)this).v("http://microsoft.com/webservices/OfficeServer/QueryService");
                this.o("http://microsoft.com/webservices/OfficeServer/QueryService/QueryEx");
            }
            packet.r("<QueryPacket>");
            packet.g("<Query>");
            packet.g("<Context>");
            packet.g("<QueryText type='");
            // Any queryMode other than 0 selects MSSQLFT.
            packet.g(this.queryMode==0?"STRING":"MSSQLFT");
            packet.g("'>");
            packet.g(queryText);
            packet.g("</QueryText>");
            packet.g("</Context>");
            // The property and sort elements are written only when properties has entries, so
            // there are no sort keys without properties.
            ok=this.properties.q()>0;
            if(ok) {
                packet.g("<Properties>");
                RowCursor property;
                for(int i=0;i<this.properties.q();i++) {
                    property=(RowCursor)this.properties.U(i);
                    packet.g("<Property name='");
                    packet.g(property.GetCursorText());
                    packet.g("'></Property>");
                    // Row index 0 only lists the property, 1 sorts ascending, and any other
                    // nonzero value sorts descending; for example, a row index of 2 yields
                    // Direction='Descending'.
                    ok=property.GetRowIndex()!=0;
                    if(ok) {
                        sortProperties.g("<SortByProperty name='");
                        sortProperties.g(property.GetCursorText());
                        sortProperties.g("' Direction='");
                        sortProperties.g(property.GetRowIndex()==1?"Ascending":"Descending");
                        sortProperties.g("'></SortByProperty>");
                    }
                }
                packet.g("</Properties>");
            }
            // Sort keys collected in the property loop go into one SortByProperties element after
            // Properties.
            ok=sortProperties.a()>0;
            if(ok) {
                packet.g("<SortByProperties>");
                packet.g(sortProperties.o());
                packet.g("</SortByProperties>");
            }
            // StartAt and Count come straight from the fields; after Reset they are 1 and 0.
            packet.g("<Range>");
            packet.g("<StartAt>");
            packet.X(this.startAt);
            packet.g("</StartAt>");
            packet.g("<Count>");
            packet.X(this.count);
            packet.g("</Count>");
            packet.g("</Range>");
            packet.g("<EnableStemming>");
            packet.g(this.enableStemming?"true":"false");
            packet.g("</EnableStemming>");
            // Bit 8 matches sharePointVersion 3, 4 or 5; the other versions get none of these
            // elements, even if their fields hold values.
            ok=this.SupportsVersion(8);
            if(ok) {
                packet.g("<CapitalizeFirstLetters>");
                packet.g(this.capitalizeFirstLetters?"true":"false");
                packet.g("</CapitalizeFirstLetters>");
                packet.g("<EnableSpellcheck>");
                // spellcheckMode 1 sends suggest, 2 sends on, and every other value, including the
                // default 0, sends off.
                ok=this.spellcheckMode==1;
                if(ok) {
                    packet.g("suggest");
                } else {
                    ok=this.spellcheckMode==2;
                    if(ok) {
                        packet.g("on");
                    } else {
                        packet.g("off");
                    }
                }
                packet.g("</EnableSpellcheck>");
                packet.g("<HighlightQuerySuggestions>");
                packet.g(this.highlightQuerySuggestions?"true":"false");
                packet.g("</HighlightQuerySuggestions>");
                packet.g("<PreQuerySuggestions>");
                packet.g(this.preQuerySuggestions?"true":"false");
                packet.g("</PreQuerySuggestions>");
                // Each set bit adds one flag element, in the order 1, 16, 8, 2, 4. For example,
                // resubmitFlags 10 (8 plus 2) yields EnableStemmingOnResubmit then
                // EnableSpellcheckOnResubmit, and the default 1 yields NoResubmit alone.
                packet.g("<ResubmitFlags>");
                ok=(this.resubmitFlags&1)!=0;
                if(ok) {
                    packet.g("<ResubmitFlag value='NoResubmit'/>");
                }
                ok=(this.resubmitFlags&16)!=0;
                if(ok) {
                    packet.g("<ResubmitFlag value='AddSynonymsAutomatically'/>");
                }
                ok=(this.resubmitFlags&8)!=0;
                if(ok) {
                    packet.g("<ResubmitFlag value='EnableStemmingOnResubmit'/>");
                }
                ok=(this.resubmitFlags&2)!=0;
                if(ok) {
                    packet.g("<ResubmitFlag value='EnableSpellcheckOnResubmit'/>");
                }
                ok=(this.resubmitFlags&4)!=0;
                if(ok) {
                    packet.g("<ResubmitFlag value='EnableSpellcheckSuggestOnResubmit'/>");
                }
                packet.g("</ResubmitFlags>");
                packet.g("<ResultProvider>");
                // Values other than 0, 1 and 2 leave the ResultProvider element empty.
                ok=this.resultProvider==0;
                if(ok) {
                    packet.g("Default");
                } else {
                    ok=this.resultProvider==1;
                    if(ok) {
                        packet.g("SharePointSearch");
                    } else {
                        ok=this.resultProvider==2;
                        if(ok) {
                            packet.g("FASTSearch");
                        }
                    }
                }
                packet.g("</ResultProvider>");
            }
            // Bits 2 and 8 in 10 match sharePointVersion 1, 3, 4 or 5.
            ok=this.SupportsVersion(10);
            if(ok) {
                packet.g("<IncludeHighConfidenceResults>");
                packet.g(this.includeHighConfidenceResults?"true":"false");
                packet.g("</IncludeHighConfidenceResults>");
                packet.g("<ImplicitAndBehavior>");
                packet.g(this.implicitAnd?"true":"false");
                packet.g("</ImplicitAndBehavior>");
                packet.g("<IncludeSpecialTermResults>");
                packet.g(this.includeSpecialTermResults?"true":"false");
                packet.g("</IncludeSpecialTermResults>");
            }
            // These three elements are written for every version.
            packet.g("<TrimDuplicates>");
            packet.g(this.trimDuplicates?"true":"false");
            packet.g("</TrimDuplicates>");
            packet.g("<IgnoreAllNoiseQuery>");
            packet.g(this.ignoreAllNoiseQuery?"true":"false");
            packet.g("</IgnoreAllNoiseQuery>");
            packet.g("<IncludeRelevantResults>");
            packet.g(this.includeRelevantResults?"true":"false");
            packet.g("</IncludeRelevantResults>");
            packet.g("</Query>");
            packet.g("</QueryPacket>");

            // The finished packet goes through EscapeXml before it becomes the queryXml argument.
            this.EscapeXml(packet);
            this.SendRequestWithBody("queryXml",packet.o());
            // The same version test as for the namespace picks the endpoint, so the two always
            // agree.
            ok=this.SupportsVersion(5);
            if(ok) {
                this.ExecuteRequest(this.SpSearchUrl.o());
            } else {
                this.ExecuteRequest(this.SearchUrl.o());
            }
            // Row state is cleared before parsing, so if the response has no Results node,
            // resultCount stays 0 and rowFields stays empty.
            this.currentRow=0;
            this.resultCount=0;
            this.rowFields.Clear();
            TextBuffer buffer=new TextBuffer();
            this.L("/soap:Envelope/soap:Body/QueryExResponse/QueryExResult/xs:schema/xs:element");
            // ElapsedTime is read relative to the schema element selected by the L call just
            // above.
            buffer.r(this.ReadStringValue("ElapsedTime"));
            this.elapsedTime=buffer.G();
            this.totalResults=0;
            this.isTotalResultsExact=true;
            // Totals are summed over the choice entries. With two entries giving TotalRows 40 and
            // 12, totalResults becomes 52, and isTotalResultsExact stays true only if each
            // IsTotalRowsExact matches True. With no entries, totalResults is 0 and exactness
            // stays true.
            this.L("/soap:Envelope/soap:Body/QueryExResponse/QueryExResult/xs:schema/xs:element/xs:complexType/xs:choice");
            int choiceCount=((WebServiceContext)this).D();
            for(int i=0;i<choiceCount;i++) {
                // Each entry is addressed by its 1-based position, as in LoadRow.
                buffer.r("/soap:Envelope/soap:Body/QueryExResponse/QueryExResult/xs:schema/xs:element/xs:complexType/xs:choice/[");
                buffer.X(i+1);
                buffer.g("]");
                this.L(buffer.o());
                buffer.r(this.ReadStringValue("TotalRows"));
                this.totalResults+=buffer.G();
                buffer.r(this.ReadStringValue("IsTotalRowsExact"));
                this.isTotalResultsExact=this.isTotalResultsExact&&buffer.J("True");
            }
            // buffer now holds the Results path used to probe the navigator below.
            buffer.r("/soap:Envelope/soap:Body/QueryExResponse/QueryExResult/diffgr:diffgram/Results");
            this.L("/");
            responseXml.r(((WebServiceContext)this).L());
            // The navigator gets the full response text here; SelectRow, GetPropertyValue and
            // LoadRow read rows from it afterwards.
            this.navigator.NK();
            this.navigator.o(true);
            this.navigator.A(responseXml.o());
            // Rows are counted and the first one selected only when WW holds for the Results path;
            // if resultCount comes out 0, SelectRow(0) returns without work.
            ok=this.navigator.WW(buffer.o());
            if(ok) {
                this.navigator.WI(buffer.o());
                this.resultCount=this.navigator.Nd();
                this.SelectRow(0);
            }
        }

        /// <summary>
        /// Returns each query setting to its default and clears the collections and text buffers.
        /// The packet then carries startAt 1, count 0, STRING mode, spellcheck off and NoResubmit,
        /// and stemming, duplicate trimming, noise ignoring and relevant results are all on.
        /// sharePointVersion 0 makes SupportsVersion(5) true, which selects SpSearchUrl.
        /// InitializeEndpoints runs last.
        /// </summary>
        public void Reset() {
            this.resultType.r("");
            this.properties.Clear();
            this.rowFields.Clear();
            this.rowBuffer.Clear();
            this.statusText.r("");
            this.resultCount=0;
            this.currentRow=0;
            this.resubmitFlags=1;
            this.resultProvider=0;
            this.count=0;
            this.startAt=1;
            this.queryMode=0;
            this.sharePointVersion=0;
            this.spellcheckMode=0;

            this.elapsedTime=0;
            this.totalResults=0;
            this.isTotalResultsExact=true;
            this.capitalizeFirstLetters=false;
            this.includeSpecialTermResults=false;
            this.highlightQuerySuggestions=false;
            this.includeHighConfidenceResults=false;
            this.implicitAnd=false;
            this.preQuerySuggestions=false;
            this.includeRelevantResults=true;
            this.trimDuplicates=true;

            this.ignoreAllNoiseQuery=true;
            this.enableStemming=true;
            this.navigator.NK();
            this.navigator.o(true);
            this.InitializeEndpoints();
        }

        /// <summary>
        /// Maps sharePointVersion to a single bit and tests it against flags. Callers pass 5 (bits
        /// 1 and 4: versions 0 and 2), 8 (versions 3, 4 and 5) and 10 (bits 2 and 8: versions 1, 3,
        /// 4 and 5). For example, version 1 gives bit 2, so SupportsVersion(10) is true and
        /// SupportsVersion(8) is false. A version outside 0 to 5 gives no bit, so every test fails.
        /// </summary>
        private bool SupportsVersion(int flags) {
            int versionFlag=0;
            bool match=this.sharePointVersion==0;
            if(match) versionFlag=1;
            else {
                match=this.sharePointVersion==1;
                if(match) versionFlag=2;
                else {
                    match=this.sharePointVersion==2;
                    if(match) versionFlag=4;
                    else {
                        match=this.sharePointVersion==3;
                        if(match) versionFlag=8;
                        else {
                            match=this.sharePointVersion==4;
                            if(match) versionFlag=8;
                            else {
                                match=this.sharePointVersion==5;
                                if(match) versionFlag=8;
                            }
                        }
                    }
                }
            }
            return (flags&versionFlag)!=0;
        }
        #endregion 
        /// <summary>
        /// Handles settings by name. When option.P() is false, the current value is returned as
        /// text, and C# renders bools as True or False. Otherwise the value is stored from
        /// option.v() for flags or option.g() for numbers, and an empty string is returned. Setting
        /// a name gated by SupportsVersion(8) or SupportsVersion(10) throws 909 on other versions.
        /// Any name not matched here is passed to the base class.
        /// </summary>
        protected internal override string ResolveRequest(RequestOption option) {
            bool flag=!option.X("CapitalizeFirstLetters");
            if(!flag) {
                flag=!option.P();
                if(!flag) return ""+this.capitalizeFirstLetters;
                else {
                    // Only sharePointVersion 3, 4 or 5 may set this, but it can be read on any
                    // version.
                    flag=this.SupportsVersion(8);
                    if(!flag) {
                        throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to SharePointServer2010.");
                    }
                    this.capitalizeFirstLetters=option.v();
                    return "";
                }
            } else {
                flag=!option.X("EnableSpellCheck");
                if(!flag) {
                    flag=!option.P();
                    if(!flag) return ""+this.spellcheckMode;
                    else {
                        flag=this.SupportsVersion(8);
                        if(!flag) {
                            throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to SharePointServer2010.");
                        }
                        this.spellcheckMode=option.g();
                        return "";
                    }
                } else {
                    flag=!option.X("HighlightQuerySuggestions");
                    if(!flag) {
                        flag=!option.P();
                        if(!flag) return ""+this.highlightQuerySuggestions;
                        else {
                            flag=this.SupportsVersion(8);
                            if(!flag) {
                                throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to SharePointServer2010.");
                            }
                            this.highlightQuerySuggestions=option.v();
                            return "";
                        }
                    } else {
                        flag=!option.X("IncludeHighConfidenceResults");
                        if(!flag) {
                            flag=!option.P();
                            if(!flag) return ""+this.includeHighConfidenceResults;
                            else {
                                // SupportsVersion(10) admits versions 1, 3, 4 and 5.
                                flag=this.SupportsVersion(10);
                                if(!flag) {
                                    throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to MOSS2007 or SharePointServer2010.");
                                }
                                this.includeHighConfidenceResults=option.v();
                                return "";
                            }
                        } else {
                            flag=!option.X("IncludeImplicitAND");
                            if(!flag) {
                                flag=!option.P();
                                if(!flag) return ""+this.implicitAnd;
                                else {
                                    flag=this.SupportsVersion(10);
                                    if(!flag) {
                                        throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to MOSS2007 or SharePointServer2010.");
                                    }
                                    this.implicitAnd=option.v();
                                    return "";
                                }
                            } else {
                                flag=!option.X("IncludePreQuerySuggestions");
                                if(!flag) {
                                    flag=!option.P();
                                    if(!flag) return ""+this.preQuerySuggestions;
                                    else {
                                        flag=this.SupportsVersion(8);
                                        if(!flag) {
                                            throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to SharePointServer2010.");
                                        }
                                        this.preQuerySuggestions=option.v();
                                        return "";
                                    }
                                } else {
                                    flag=!option.X("IncludeRelevantResults");
                                    if(!flag) {
                                        flag=!option.P();
                                        if(!flag) return ""+this.includeRelevantResults;
                                        else {
                                            // IncludeRelevantResults has no version check,
                                            // matching ExecuteQuery, which writes it for every
                                            // version.
                                            this.includeRelevantResults=option.v();
                                            return "";
                                        }
                                    } else {
                                        flag=!option.X("IncludeSpecialTermResults");
                                        if(!flag) {
                                            flag=!option.P();
                                            if(!flag) return ""+this.includeSpecialTermResults;
                                            else {
                                                flag=this.SupportsVersion(10);
                                                if(!flag) {
                                                    throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to MOSS2007 or SharePointServer2010.");
                                                }
                                                this.includeSpecialTermResults=option.v();
                                                return "";
                                            }
                                        } else {
                                            flag=!option.X("ResubmitFlags");
                                            if(!flag) {
                                                flag=!option.P();
                                                if(!flag) return ""+this.resubmitFlags;
                                                else {
                                                    flag=this.SupportsVersion(8);
                                                    if(!flag) {
                                                        throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to SharePointServer2010.");
                                                    }
                                                    this.resubmitFlags=option.g();
                                                    return "";
                                                }
                                            } else {
                                                flag=!option.X("ResultProvider");
                                                if(!flag) {
                                                    flag=!option.P();
                                                    if(!flag) return ""+this.resultProvider;
                                                    else {
                                                        flag=this.SupportsVersion(8);
                                                        if(!flag) {
                                                            throw new CryptoException(909,"This configuration is only available when SharePointVersion is set to SharePointServer2010.");
                                                        }
                                                        this.resultProvider=option.g();
                                                        return "";
                                                    }
                                                } else {
                                                    // ResultType, ElapsedTime and IsTotalResultsExact
                                                    // are read only: the setting branch returns an empty
                                                    // string and changes nothing.
                                                    flag=!option.X("ResultType");
                                                    if(!flag) {
                                                        flag=!option.P();
                                                        // Holds the value last written by LoadRow, so a
                                                        // GetPropertyValue call on another row changes it
                                                        // too.
                                                        if(!flag) return this.resultType.o();
                                                        else return "";
                                                    } else {
                                                        flag=!option.X("ElapsedTime");
                                                        if(!flag) {
                                                            flag=!option.P();
                                                            if(!flag) return ""+this.elapsedTime;
                                                            else return "";
                                                        } else {
                                                            flag=!option.X("IsTotalResultsExact");
                                                            if(!flag) {
                                                                flag=!option.P();
                                                                if(!flag) return ""+this.isTotalResultsExact;
                                                                else return "";
                                                            } else return base.ResolveRequest(option);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
