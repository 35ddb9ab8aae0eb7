using System;

#pragma warning disable 0105

namespace App.Encryption
{
  internal sealed class ListServiceClient : SharePointConnection
  {
    private PairCollection items = new PairCollection();

    private ListEventSink eventSink = null;

    private bool returnItems;
    private bool moderate;
    private bool expandRecurrence;
    private bool includeUnspecifiedFields;
    private bool includeFieldsWithViewId;
    private bool continueOnError;
    private bool escapeXml;
    private bool useRawTagNames;
    private bool allowLocalFile;

    private TextBuffer listName = new TextBuffer();
    private TextBuffer query = new TextBuffer();

    private TextBuffer pagingPosition = new TextBuffer();
    private TextBuffer scope = new TextBuffer();
    private TextBuffer rawEntry = new TextBuffer();
    private TextBuffer rowLimit = new TextBuffer();
    private TextBuffer subfolder = new TextBuffer();
    private TextBuffer queryOptions = new TextBuffer();

    private AttachmentList attachmentPath = new AttachmentList();

    private TextBuffer viewId = new TextBuffer();

    private DataStream uploadSource = null;

    public ListServiceClient(object owner, object context)
      : base(owner, context)
    {
      if (owner is ListEventSink) { eventSink = (ListEventSink)owner; }
      try
      {
        this.ResetState();
      }
      catch (CryptoException) {}
    }

    public string InitializeEndpoints()
    {
      return attachmentPath.GetValue();
    }

    public void SetAttachmentPath(string path)
    {
      attachmentPath.SetValue(path);
    }

    public void SetUploadSource(DataStream source)
    {
      uploadSource = source;
    }

    public void ResetState()
    {
      attachmentPath.SetValue("");

      listName.SetText("");
      query.SetText("");
      pagingPosition.SetText("");
      scope.SetText("");
      rawEntry.SetText("");
      rowLimit.SetText("");
      subfolder.SetText("");
      queryOptions.SetText("");
      items.Clear();
      this.viewId.SetText("");

      returnItems = true;
      moderate = false;
      this.expandRecurrence = false;
      includeUnspecifiedFields = true;
      includeFieldsWithViewId = false;
      continueOnError = true;
      escapeXml = false;
      this.useRawTagNames = true;
      allowLocalFile = false;

      uploadSource = null;

      base.InitializeEndpoints();
    }

    public void AddAttachment(string itemId, string fileName)
    {
      TextBuffer responsePath = new TextBuffer();
      TextBuffer shortName = new TextBuffer();
      AttachmentData data = new AttachmentData();

      this.ApplyCredentials();
      this.RequireListName();

      if (uploadSource != null)
      {
        this.CopyStream(uploadSource, data);
      }
      else
      if (allowLocalFile && attachmentPath.GetLength() > 0)
      {
        this.CopyFile(attachmentPath.GetValue(), data);
      }
      else
      {
        this.CopyFile(fileName, data);
      }

      shortName.SetText(fileName);
      if (shortName.IndexOf('/') >= 0)
      {
        shortName.DropStart(shortName.IndexOf('/') + 1);
      }

      this.BuildSoapResponsePath("AddAttachment", responsePath);
      this.SendEscapedRequest("listName", listName.GetText());
      this.SendEscapedRequest("listItemID", itemId);
      this.SendEscapedRequest("fileName", shortName.GetText());
      this.SendBinaryRequest("attachment", data.GetBytes(), data.GetLength());

      data = null;

      this.SendRequest(ListsUrl.GetText(), true);
    }

    public void GetSiteUrl()
    {
      this.ApplyCredentials();
      this.RequireListName();

      this.SubmitBatch("New");
    }

    public void DeleteAttachment(string itemId, string url)
    {
      TextBuffer responsePath = new TextBuffer();

      this.ApplyCredentials();
      this.RequireListName();

      this.BuildSoapResponsePath("DeleteAttachment", responsePath);
      this.SendEscapedRequest("listName", listName.GetText());
      this.SendEscapedRequest("listItemID", itemId);
      this.SendEscapedRequest("url", url);

      this.ExecuteRequest(ListsUrl.GetText());
    }

    public void GetPassword()
    {
      this.ApplyCredentials();
      this.RequireListName();

      this.SubmitBatch("Delete");
    }

    public void GetAttachments(string itemId)
    {
      TextBuffer responsePath = new TextBuffer();
      TextBuffer attachmentsPath = new TextBuffer();

      this.ApplyCredentials();
      this.RequireListName();

      this.BuildSoapResponsePath("GetAttachmentCollection", responsePath);
      this.SendEscapedRequest("listName", listName.GetText());
      this.SendEscapedRequest("listItemID", itemId);

      this.ExecuteRequest(ListsUrl.GetText());

      attachmentsPath.SetText(responsePath.GetText());
      attachmentsPath.Append("/Attachments");

      this.SetXPath(attachmentsPath.GetText());

      for (int count = ((WebServiceContext)this).GetNodeCount(), index = 0; index < count; index++)
      {
        TextBuffer nodePath = new TextBuffer();
        TextBuffer url = new TextBuffer();

        nodePath.SetText(attachmentsPath.GetText());
        nodePath.Append("/[");
        nodePath.AppendInt(index + 1);
        nodePath.Append("]");

        this.SetXPath(nodePath.GetText());

        this.SplitAttachmentPath(((WebServiceContext)this).GetNodeText(), url);

        this.SetHeaderUserName(url.GetText());
      }

      ((BatchContext)this).Finish();
    }

    public void ValidateSiteUrl()
    {
      TextBuffer responsePath = new TextBuffer();
      TextBuffer rowPath = new TextBuffer();
      TextBuffer viewFields = new TextBuffer();

      this.ApplyCredentials();
      this.RequireListName();

      this.BuildSoapResponsePath("GetListItems", responsePath);
      this.SendEscapedRequest("listName", listName.GetText());
      this.SendEscapedRequest("viewName", this.viewId.GetText());

      this.SendRequestWithBody("query", query.GetText());

      viewFields.Append("<ViewFields>");

      if (pagingPosition.Length() == 0)
      {
        items.Clear();
      }

      DelimitedTokenizer fields = new DelimitedTokenizer();
      fields.Start(IncludedFields.GetText(), ",");

      while (fields.HasMore())
      {
        string fieldName = fields.Next();

        if (!this.useRawTagNames)
        {
          TextBuffer encoded = new TextBuffer();
          TextBuffer raw = new TextBuffer();

          raw.SetText(fieldName);
          this.EncodeXmlName(raw, encoded);
          fieldName = encoded.GetText();
        }

        viewFields.Append("<FieldRef Name=\"");
        viewFields.Append(fieldName);
        viewFields.Append("\" />");
      }

      viewFields.Append("</ViewFields>");

      this.SendRequestWithBody("viewFields", includeFieldsWithViewId ? viewFields.GetText() : this.viewId.Length() > 0 ? "" : viewFields.GetText());
      this.SendEscapedRequest("rowLimit", rowLimit.GetText());

      TextBuffer options = new TextBuffer();

      options.SetText("<QueryOptions>");

      if (queryOptions.Length() > 0)
      {
        options.Append(queryOptions.GetText());
      }
      else
      {
        if (subfolder.Length() > 0)
        {
          options.Append("<Folder>");
          options.Append(subfolder.GetText());
          options.Append("</Folder>");
        }

        if (this.expandRecurrence)
        {
          options.Append("<ExpandRecurrence>TRUE</ExpandRecurrence>");
        }

        if (pagingPosition.Length() > 0)
        {
          options.Append("<Paging ListItemCollectionPositionNext=\"");
          options.AppendXmlEscaped(pagingPosition.GetText());
          options.Append("\" />");

          pagingPosition.Clear();
        }

        if (scope.Length() > 0)
        {
          options.Append("<ViewAttributes Scope=\"");
          options.Append(scope.GetText());
          options.Append("\" />");
        }
      }

      options.Append("</QueryOptions>");

      this.SendRequestWithBody("queryOptions", options.GetText());
      this.SendEscapedRequest("webID", "");

      this.ExecuteRequest(ListsUrl.GetText());

      if (RequestSucceeded)
      {
        rowPath.SetText(responsePath.GetText());
        rowPath.Append("/listitems/rs:data/");

        this.SetXPath(rowPath.GetText());

        pagingPosition.SetText(ReadStringValue("ListItemCollectionPositionNext"));

        int rowCount = ((WebServiceContext)this).GetNodeCount();

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
          rowPath.SetText(responsePath.GetText());
          rowPath.Append("/listitems/rs:data/[");
          rowPath.AppendInt(rowIndex + 1);
          rowPath.Append("]");

          this.SetXPath(rowPath.GetText());

          ListItemRow newRow = new ListItemRow();

          items.Add(newRow);
          ListItemRow row = (ListItemRow)items.Last();

          for (int attributeIndex = 0; attributeIndex < this.GetAttributeCount(); attributeIndex++)
          {
            string attributeName = this.GetAttributeName(attributeIndex);
            TextBuffer decoded = new TextBuffer();

            if (!this.useRawTagNames)
            {
              TextBuffer raw = new TextBuffer();

              raw.SetText(attributeName);
              this.DecodeXmlName(raw, decoded);
              attributeName = decoded.GetText();
            }

            if (this.IsIncludedField(attributeName))
            {
              row.AppendRow();

              row.SetCurrentId(attributeName);
              row.SetCurrentTitle(this.GetAttributeValue(attributeIndex));
            }
          }

          this.rawEntry.SetText(((WebServiceContext)this).GetNodeXml());

          this.RaiseItem(rowIndex, ReadStringValue("ows_ID"), ReadStringValue("ows_Title"), ReadStringValue("ows_Created"));

          this.rawEntry.Clear();
        }
      }

      ((BatchContext)this).Finish();
    }

    public string GetItemValue(int index, string fieldName)
    {
      ListItemRow row = (ListItemRow)items.ItemAt(index);

      for (int field = 0; field < row.GetRowCount(); field++)
      {
        row.SetCurrentIndex(field);

        if (this.CompareNoCase(row.GetCurrentId(), fieldName) == 0)
        { return row.GetCurrentTitle(); }
      }

      return "";
    }

    public void UpdateItem()
    {
      this.ApplyCredentials();
      this.RequireListName();

      this.SubmitBatch("Update");
    }

    public void SetHeaderPassword(string remoteFile)
    {
      if (attachmentPath.GetLength() == 0 && null == LocalStream)
      {
        throw new CryptoException(908, "The local filename you provided is invalid.");
      }

      if (remoteFile.Length == 0)
      {
        throw new CryptoException(908, "The remote filename you provided is invalid.");
      }

      base.GetResponse();
      this.BeginOperation(1);

      base.SetHeaderUserName(this.GetUserName());

      base.SetHeaderPassword(base.GetPassword());
      this.EnsureFormCookies();
      base.EnsureSpOnlineCookies();

      if (null == LocalStream)
      {
        this.SetLocalFile(this.InitializeEndpoints());
      }

      base.SetUrl(remoteFile);
      this.EndOperation(1);
    }

    private void SplitAttachmentPath(string path, TextBuffer result)
    {
      TextBuffer name = new TextBuffer();

      name.SetText(path);
      result.SetText(path);

      int slash = name.LastIndexOf("/");

      name.DropStart(slash + 1);
      result.KeepRange(0, slash + 1);

      result.AppendEncoded(name.GetText());
    }

    private void RequireListName()
    {
      if (listName.Length() == 0)
      {
        throw new CryptoException(903, "No ListName has been specified.");
      }
    }

    private void SubmitBatch(string command)
    {
      TextBuffer batch = new TextBuffer();
      TextBuffer rawName = new TextBuffer();
      TextBuffer encodedName = new TextBuffer();
      TextBuffer responsePath = new TextBuffer();
      TextBuffer resultPath = new TextBuffer();

      if (continueOnError) { batch.SetText("<Batch OnError=\"Continue\""); }
      else { batch.SetText("<Batch OnError=\"Return\""); }

      if (subfolder.Length() > 0)
      {
        batch.Append(" RootFolder=\"");
        batch.Append(subfolder.GetText());
        batch.Append("\"");
      }

      batch.Append(">");

      for (int itemIndex = 0; itemIndex < items.Count(); itemIndex++)
      {
        batch.Append("<Method ID=\"");
        batch.AppendInt(itemIndex);
        batch.Append("");

        if (moderate) { batch.Append("Moderate"); }
        else { batch.Append(command); }

        batch.Append("\">");

        ListItemRow row = (ListItemRow)items.ItemAt(itemIndex);

        for (int field = 0; field < row.GetRowCount(); field++)
        {
          row.SetCurrentIndex(field);

          if (((BatchContext)this).LengthOf(row.GetCurrentCreated()) == 0)
          {
            rawName.SetText(row.GetCurrentId());
            this.EncodeXmlName(rawName, encodedName);

            batch.Append("<Field Name=\"");
            batch.Append(encodedName.GetText());
            batch.Append("\">");

            if (escapeXml) { batch.AppendXmlEscaped(row.GetCurrentTitle()); }
            else { batch.Append(row.GetCurrentTitle()); }

            batch.Append("</Field>");
          }
          else
          {
            batch.Append(row.GetCurrentCreated());
          }
        }

        batch.Append("</Method>");
      }

      batch.Append("</Batch>");

      this.BuildSoapResponsePath("UpdateListItems", responsePath);
      this.SendEscapedRequest("listName", listName.GetText());
      this.SendRequestWithBody("updates", batch.GetText());

      this.ExecuteRequest(ListsUrl.GetText());
      this.CheckSoapErrors("UpdateListItems", "");

      if (returnItems)
      {
        resultPath.SetText(responsePath.GetText());
        resultPath.Append("/Results/");

        this.SetXPath(resultPath.GetText());

        items.Clear();

        int resultCount = ((WebServiceContext)this).GetNodeCount();

        for (int resultIndex = 0; resultIndex < resultCount; resultIndex++)
        {
          resultPath.SetText(responsePath.GetText());
          resultPath.Append("/Results/[");
          resultPath.AppendInt(resultIndex + 1);
          resultPath.Append("]/z:row");

          if (((WebServiceContext)this).HasNode(resultPath.GetText()))
          {
            this.SetXPath(resultPath.GetText());

            ListItemRow newRow = new ListItemRow();

            items.Add(newRow);
            ListItemRow row = (ListItemRow)items.Last();

            for (int attributeIndex = 0; attributeIndex < this.GetAttributeCount(); attributeIndex++)
            {
              row.AppendRow();

              row.SetCurrentId(this.GetAttributeName(attributeIndex));
              row.SetCurrentTitle(this.GetAttributeValue(attributeIndex));
            }

            this.rawEntry.SetText(((WebServiceContext)this).GetNodeXml());

            this.RaiseItem(resultIndex, ReadStringValue("ows_ID"), ReadStringValue("ows_Title"), ReadStringValue("ows_Created"));

            this.rawEntry.Clear();
          }
        }
      }

      ((BatchContext)this).Finish();
    }

    private bool IsIncludedField(string fieldName)
    {
      if (includeUnspecifiedFields) return true;
      if (IncludedFields.Length() == 0) return true;

      TextBuffer name = new TextBuffer();

      name.SetText(fieldName);
      name.ToLower();

      if (name.StartsWith("ows_"))
      {
        name.DropStart(4);
      }

      DelimitedTokenizer fields = new DelimitedTokenizer();
      fields.Start(IncludedFields.GetText(), ",");

      while (fields.HasMore())
      {
        TextBuffer candidate = new TextBuffer();
        candidate.SetText(fields.Next());
        candidate.ToLower();

        if (candidate.StartsWith("ows_"))
        {
          candidate.DropStart(4);
        }

        if (this.CompareNoCase(candidate.GetText(), name.GetText()) == 0)
        {
          return true;
        }
      }

      return false;
    }

    public PairCollection GetItems()
    {
      return items;
    }

    public string GetRequest()
    {
      return listName.GetText();
    }

    public string GetPagingPosition()
    {
      return pagingPosition.GetText();
    }

    public string GetRequestText()
    {
      return query.GetText();
    }

    public void SetListName(string value)
    {
      listName.SetText(value);
    }

    public void SetPagingPosition(string value)
    {
      pagingPosition.SetText(value);
    }

    public void SetQueryText(string value)
    {
      query.SetText(value);
    }

    public void SetHeaderUserName(string url)
    {
      if (eventSink != null)
      {
        eventSink.FireAttachment(url);
      }
    }

    public void RaiseItem(int index, string id, string title, string created)
    {
      if (eventSink != null)
      {
        eventSink.FireItem(index, id, title, created);
      }
    }

    public override void ReportError(int code, string description)
    {
      base.ReportError(code, description);

      if (eventSink != null)
      {
        eventSink.FireError(code, description);
      }
    }

    protected internal override string ResolveRequest(RequestOption option)
    {
      if (option.NameIs("RowLimit"))
      {
        if (option.IsQuery()) { return this.rowLimit.GetText(); }
        rowLimit.SetText(option.GetValue());
      }
      else
      if (option.NameIs("RawEntry"))
      {
        if (option.IsQuery()) { return this.rawEntry.GetText(); }
        rawEntry.SetText(option.GetValue());
      }
      else
      if (option.NameIs("Subfolder"))
      {
        if (option.IsQuery()) { return this.subfolder.GetText(); }
        subfolder.SetText(option.GetValue());
      }
      else
      if (option.NameIs("ExpandRecurrence"))
      {
        if (option.IsQuery()) { return "" + this.expandRecurrence; }
        this.expandRecurrence = option.GetBool();
      }
      else
      if (option.NameIs("IncludeUnspecifiedFields"))
      {
        if (option.IsQuery()) { return "" + this.includeUnspecifiedFields; }
        this.includeUnspecifiedFields = option.GetBool();
      }
      else
      if (option.NameIs("Scope"))
      {
        if (option.IsQuery()) { return this.scope.GetText(); }
        scope.SetText(option.GetValue());
      }
      else
      if (option.NameIs("QueryOptions"))
      {
        if (option.IsQuery()) { return this.queryOptions.GetText(); }
        queryOptions.SetText(option.GetValue());
      }
      else
      if (option.NameIs("ViewId"))
      {
        if (option.IsQuery()) { return this.viewId.GetText(); }
        this.viewId.SetText(option.GetValue());
      }
      else
      if (option.NameIs("ReturnItems"))
      {
        if (option.IsQuery()) { return "" + this.returnItems; }
        this.returnItems = option.GetBool();
      }
      else
      if (option.NameIs("Moderate"))
      {
        if (option.IsQuery()) { return "" + this.moderate; }
        this.moderate = option.GetBool();
      }
      else
      if (option.NameIs("IncludeFieldsWithViewId"))
      {
        if (option.IsQuery()) { return "" + this.includeFieldsWithViewId; }
        this.includeFieldsWithViewId = option.GetBool();
      }
      else
      if (option.NameIs("ContinueOnError"))
      {
        if (option.IsQuery()) { return "" + this.continueOnError; }
        this.continueOnError = option.GetBool();
      }
      else
      if (option.NameIs("EscapeXML"))
      {
        if (option.IsQuery()) { return "" + this.escapeXml; }
        this.escapeXml = option.GetBool();
      }
      else
      if (option.NameIs("UseRawTagNames"))
      {
        if (option.IsQuery()) { return "" + this.useRawTagNames; }
        this.useRawTagNames = option.GetBool();
      }
      else
      if (option.NameIs("AllowLocalFile"))
      {
        if (option.IsQuery()) { return "" + this.allowLocalFile; }
        this.allowLocalFile = option.GetBool();
      }
      else
      {
        return base.ResolveRequest(option);
      }

      return "";
    }
  }
}
