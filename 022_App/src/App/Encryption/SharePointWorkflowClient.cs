namespace App.Encryption { 
using System;

internal sealed class SharePointWorkflowClient  : SharePointConnection 
{
    private PairCollection taskFields = new PairCollection();
    private PairCollection workflowParams = new PairCollection();
    private PairCollection pendingParams = new PairCollection();

    private XPathNavigator templateReader;
    private XPathNavigator todoReader;
    private int todoCount;
    //result count for templates
    private int templateCount;
    private int selectedTemplate;
    private int selectedTodo;
    private bool updateItem;

    private TextBuffer itemUrl = new TextBuffer();
    private TextBuffer templateDescription = new TextBuffer();
    private TextBuffer templateId = new TextBuffer();
    private TextBuffer templateName = new TextBuffer();
    private TextBuffer paramsXml = new TextBuffer();

    private WorkflowEventSink eventSink = null;

    public SharePointWorkflowClient(object owner, object config) : base(owner, config)
    {
        if (owner is WorkflowEventSink) {
            eventSink = (WorkflowEventSink) owner;
        }
        templateReader = new XPathNavigator(null, config);
        todoReader = new XPathNavigator(null, config);
        try
        {
            ApplyCredentials();
        }
        catch (CryptoException)
        {
        }
    }

    public string EnsureSpOnlineCookies()
    {
        return itemUrl.o();
    }

    public int GetTaskCount()
    {
        return todoCount;
    }

    public int GetAuthStatus()
    {
        return selectedTodo;
    }

    public PairCollection GetRequestLength()
    {
        return taskFields;
    }

    public PairCollection GetUserName()
    {
        return workflowParams;
    }

    public int GetRequestText()
    {
        return templateCount;
    }

    public string InitializeEndpoints()
    {
        return templateDescription.o();
    }

    public string GetTemplateId()
    {
        return templateId.o();
    }

    public int GetSelectedTemplateIndex()
    {
        return selectedTemplate;
    }

    public string GetTemplateName()
    {
        return templateName.o();
    }

    public string GetRequest()
    {
        return paramsXml.o();
    }

    public void SetEndpoint(string url)
    {
        itemUrl.r(url);
    }

    public void SelectTask(int index)
    {
        TextBuffer path = new TextBuffer();
        bool inRange = todoCount != 0 || selectedTodo != 0;
        if (!inRange) return;
        inRange = index < todoCount;
        if (!inRange) throw new CryptoException(912, "The index is out of range.");
        selectedTodo = index;
        path = new TextBuffer();
        taskFields.Clear();
        path.r("/soap:Envelope/soap:Body/GetToDosForItemResponse/GetToDosForItemResult/ToDoData/xml/rs:data/z:row[");
        path.X(selectedTodo + 1);
        path.g("]");
        todoReader.WI(path.o());
        int count = todoReader.g();
        for (int i = 0; i < count; i++)
        {
            NameValuePair field = new NameValuePair();
            field.SetFieldName(todoReader.m(i));
            field.SetFieldValue(todoReader.D(i));
            taskFields.Add(field);
        }
    }

    public void SelectTemplate(int index)
    {
        TextBuffer path;
        bool inRange = templateCount != 0 || index != 0;
        if (!inRange) return;
        inRange = index < templateCount;
        if (!inRange)
        {
            throw new CryptoException(912, "The index is out of range.");
        }

        selectedTemplate = index;
        path = new TextBuffer();
        workflowParams.Clear();
        paramsXml.r("");
        path.r("/soap:Envelope/soap:Body/GetTemplatesForItemResponse/GetTemplatesForItemResult/TemplateData/WorkflowTemplates/WorkflowTemplate[");
        path.X(index + 1);
        path.g("]");
        templateReader.WI(path.o());
        templateDescription.r(templateReader.F("Description"));
        templateName.r(templateReader.F("Name"));
        path.g("/WorkflowTemplateIdSet");
        templateReader.WI(path.o());
        templateId.r(templateReader.F("TemplateId"));
        LoadAssociationData();
    }

    public void SetParamsXml(string xml)
    {
        paramsXml.r(xml);
    }

    public void ApplyCredentials()
    {
        itemUrl.r("");
        templateDescription.r("");
        templateId.r("");
        templateName.r("");
        paramsXml.r("");
        taskFields.Clear();
        workflowParams.Clear();
        pendingParams.Clear();
        updateItem = false;
        todoCount = 0;
        templateCount = 0;
        selectedTemplate = 0;
        selectedTodo = 0;
        templateReader.NK();
        templateReader.o(true);
        todoReader.NK();
        todoReader.o(true);
        base.InitializeEndpoints();
    }

    public void ListToDos()
    {
        TextBuffer path = new TextBuffer();
        TextBuffer item = new TextBuffer();
        todoCount = 0;
        selectedTodo = 0;
        todoReader.NK();
        todoReader.o(true);
        taskFields.Clear();
        base.ApplyCredentials();
        BuildSoapRequest("GetToDosForItem", "workflow/", path);
        BuildItemUrl(item);
        SendEscapedRequest("item", item.o());
        ExecuteRequest(base.WorkflowUrl.o());
        todoReader.NK();
        todoReader.o(true);
        todoReader.A(base.GetRequestText());
        path.g("/ToDoData");
        todoReader.WI(path.o());
        if (todoReader.Nd() > 0)
        {
            try
            {
                path.g("");
                todoReader.WI(path.o());
                todoCount = todoReader.Nd();
                SelectTask(0);
            }
            catch (CryptoException)
            {
            }
        }
    }

    public void GetSiteUrl()
    {
        TextBuffer path = new TextBuffer();
        TextBuffer item = new TextBuffer();
        TextBuffer templatePath = new TextBuffer();
        templateCount = 0;
        selectedTemplate = 0;
        templateReader.NK();
        templateReader.o(true);
        templateDescription.r("");
        templateId.r("");
        templateName.r("");
        workflowParams.Clear();
        base.ApplyCredentials();
        BuildSoapRequest("GetTemplatesForItem", "workflow/", path);
        BuildItemUrl(item);
        SendEscapedRequest("item", item.o());
        ExecuteRequest(base.WorkflowUrl.o());
        templateReader.NK();
        templateReader.o(true);
        templateReader.A(base.GetRequestText());
        path.g("/TemplateData/WorkflowTemplates");
        templateReader.WI(path.o());
        templateCount = templateReader.Nd();
        for (int i = 0; i < templateCount; i++)
        {
            templatePath.r(path.o());
            templatePath.g("/WorkflowTemplate[");
            templatePath.X(i + 1);
            templatePath.g("]");
            templateReader.WI(templatePath.o());
            string name = templateReader.F("Name");
            string description = templateReader.F("Description");
            string instantiationUrl = templateReader.F("InstantiationUrl");
            templatePath.g("/WorkflowTemplateIdSet");
            templateReader.WI(templatePath.o());
            string id = templateReader.F("TemplateId");
            string baseId = templateReader.F("BaseId");
            RaiseWorkflow(baseId, description, id, instantiationUrl, name);
        }
        SelectTemplate(0);
        base.D();
    }

    public void AuthenticateSpOnline()
    {
        TextBuffer parameters, path, item;
        string message;
        TextBuffer text;
        bool flag = templateCount == 0;
        if (flag) throw new CryptoException(909, "ListWorkflows must be called before attempting this operation.");
        parameters = new TextBuffer();
        path = new TextBuffer();
        item = new TextBuffer();
        BuildParamsXml(parameters);
        flag = updateItem;
        if (flag)
        {
            L("", -1, parameters.o());
        }
        base.ApplyCredentials();
        BuildSoapRequest("StartWorkflow", "workflow/", path);
        BuildItemUrl(item);
        SendEscapedRequest("item", item.o());
        SendEscapedRequest("templateId", templateId.o());
        base.SendRequestWithBody("workflowParameters", parameters.o());
        try
        {
            ExecuteRequest(base.WorkflowUrl.o());
        }
        catch (CryptoException error)
        {
            message = error.T();
            text = new TextBuffer();
            text.r(message);
            flag = text.A("Exception from HRESULT: 0x8102009B") > -1;
            if (flag)
            {
                text.g(" The error is generally caused by there is already a running workflow instance.");
            }
            throw new CryptoException(error.g(), text.o());
        }
    }

    public void AlterToDo()
    {
        TextBuffer path = new TextBuffer();
        TextBuffer taskData = new TextBuffer();
        TextBuffer item = new TextBuffer();
        TextBuffer escaped = new TextBuffer();
        string todoId = "";
        string todoListId = "";
        bool flag = taskFields.q() == 0;
        if (flag) throw new CryptoException(909, "No task parameters specified.");
        taskData.r("<ToDoData xmlns=\"http://schemas.microsoft.com/sharepoint/soap/workflow/\">");
        taskData.g("");
        taskData.g("<rs:data ItemCount=\"1\">");
        taskData.g("<z:row ");
        int i;
        for (i = 0; i < taskFields.q(); i++)
        {
            NameValuePair field = (NameValuePair) taskFields.U(i);
            flag = e(field.GetFieldName(), "ows_ID") == 0;
            if (flag)
            {
                todoId = field.GetFieldValue();
            }
            else {
                flag = e(field.GetFieldName(), "ows_TaskListId") == 0;
                if (flag)
                {
                    todoListId = field.GetFieldValue();
                }
            }

            taskData.g(" ");
            taskData.g(field.GetFieldName());
            taskData.g("=\"");
            escaped.r(field.GetFieldValue());
            EscapeXml(escaped);
            taskData.g(escaped.o());
            taskData.g("\" ");
        }
        taskData.g(" />");
        taskData.g("</rs:data>");
        taskData.g("");
        taskData.g("</ToDoData>");
        flag = m(todoId) == 0;
        if (flag) throw new CryptoException(909, "Task id must be specified.");
        flag = m(todoListId) == 0;
        if (flag) throw new CryptoException(909, "Todo list id must be specified.");
        base.ApplyCredentials();
        BuildSoapRequest("AlterToDo", "workflow/", path);
        BuildItemUrl(item);
        SendEscapedRequest("item", item.o());
        SendEscapedRequest("todoId", todoId);
        SendEscapedRequest("todoListId", todoListId);
        base.SendRequestWithBody("taskData", taskData.o());
        ExecuteRequest(base.WorkflowUrl.o());
    }

    private void LoadAssociationData()
    {
        TextBuffer xml = new TextBuffer();
        TextBuffer path = new TextBuffer();
        path.r("/soap:Envelope/soap:Body/GetTemplatesForItemResponse/GetTemplatesForItemResult/TemplateData/WorkflowTemplates/WorkflowTemplate[");
        path.X(selectedTemplate + 1);
        path.g("]/AssociationData/string");
        templateReader.WI(path.o());
        xml.r(templateReader.Nv());
        XPathNavigator reader = new XPathNavigator(null, hl);
        reader.o(true);
        reader.A(xml.o());
        reader.WI("/");
        ParseAssociationData(reader);
    }

    private void BuildParamsXml(TextBuffer output)
    {
        int i;
        bool flag = workflowParams.q() == 0;
        if (flag)
        {
            output.r(paramsXml.o());
        }
        else {
            pendingParams.Clear();
            for (i = 0; i < workflowParams.q(); i++)
            {
                NameValuePair copy = new NameValuePair();
                NameValuePair source = (NameValuePair) workflowParams.U(i);
                copy.SetFieldName(source.GetFieldName());
                copy.SetFieldValue(source.GetFieldValue());
                pendingParams.Add(copy);
            }

            output.r("<my:myFields xml:lang=\"en-us\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:my=\"http://schemas.microsoft.com/office/infopath/2003/myXSD\">");
            AppendElement("", "fieldALS", -1, "", output);
            AppendElement("", "InitiatedBy", -1, "", output);
            AppendPersons("", "Reviewers", output);
            AppendPersons("", "CC", output);
            AppendSignatureSpots("SignatureSpots", output);
            AppendElement("", "DueDate", -1, "xsi:nil=\"true\"", output);
            AppendElement("", "Description", -1, "", output);
            AppendElement("", "Title", -1, "", output);
            AppendElement("", "DefaultTaskType", -1, "", output);
            AppendElement("", "CreateTasksInSerial", -1, "", output);
            AppendElement("", "AllowDelegation", -1, "", output);
            AppendElement("", "AllowChangeRequests", -1, "", output);
            AppendElement("", "StopOnAnyReject", -1, "xsi:nil=\"true\"", output);
            AppendElement("", "WantedTasks", -1, "xsi:nil=\"true\"", output);
            AppendElement("", "SetMetadataOnSuccess", -1, "", output);
            AppendElement("", "MetadataSuccessField", -1, "", output);
            AppendElement("", "MetadataSuccessValue", -1, "", output);
            AppendElement("", "ApproveWhenComplete", -1, "", output);
            AppendElement("", "TimePerTaskVal", -1, "xsi:nil=\"true\"", output);
            AppendElement("", "TimePerTaskType", -1, "xsi:nil=\"true\"", output);
            AppendElement("", "Voting", -1, "", output);
            AppendElement("", "MetadataTriggerField", -1, "", output);
            AppendElement("", "MetadataTriggerValue", -1, "", output);
            AppendElement("", "InitLock", -1, "", output);
            AppendElement("", "MetadataStop", -1, "", output);
            AppendElement("", "ItemChangeStop", -1, "", output);
            AppendElement("", "GroupTasks", -1, "", output);
            AppendElement("", "DueDateDays", -1, "", output);
            AppendElement("", "TaskDescription", -1, "", output);
            AppendElement("", "TranslatorsList", -1, "", output);
            AppendElement("", "ManuallyInitiated", -1, "", output);
            AppendElement("", "StopOnBaseDocChange", -1, "", output);
            AppendElement("", "IsSerial", -1, "", output);
            AppendElement("", "MySignatureURL", -1, "", output);
            AppendElement("", "LastSignatureID", -1, "", output);
            AppendElement("", "CurrentSignatureID", -1, "", output);
            AppendElement("", "AllowArbitraryApproval", -1, "", output);
            AppendElement("", "RejectedImageURL", -1, "", output);
            AppendElement("", "CanSubmit", -1, "", output);
            AppendAttachments("EawfAttachments", output);
            output.g("</my:myFields>");
            flag = pendingParams.q() == 0;
            if (!flag)
            {
                NameValuePair unknown = (NameValuePair) pendingParams.U(0);
                TextBuffer message = new TextBuffer();
                message.r("Unknown parameter [");
                message.g(unknown.GetFieldName());
                message.g("] encountered. Please set WorkflowParamXML instead.");
                throw new CryptoException(909, message.o());
            }
        }
    }

    private void AppendAttachments(string prefix, TextBuffer output)
    {
        TextBuffer key = new TextBuffer();
        key.r(prefix);
        key.g("EawfAttachment");
        key.g("AttachedFile");
        int count = CountParams(key.o());
        bool flag = count > 0;
        if (!flag) return;
        key.r(prefix);
        key.g("EawfAttachment");
        output.g("<my:EawfAttachments>");
        for (int i = 0; i < count; i++)
        {
            output.g("<my:EawfAttachment>");
            AppendElement(key.o(), "AttachedFile", count > 1 ? i : -1, "", output);
            output.g("</my:EawfAttachment>");
        }

        output.g("</my:EawfAttachments>");
    }

    private void AppendSignatureSpots(string prefix, TextBuffer output)
    {
        TextBuffer key = new TextBuffer();
        key.r(prefix);
        key.g("SignatureSpotSignatureSpotID");
        int count = CountParams(key.o());
        bool flag = count > 0;
        if (!flag) return;
        key.r(prefix);
        key.g("SignatureSpot");
        output.g("<my:SignatureSpots>");
        for (int i = 0; i < count; i++)
        {
            output.g("<my:SignatureSpot");
            int index = count > 1 ? i : -1;
            AppendAttribute(key.o(), "SignatureSpotID", index, output);
            AppendAttribute(key.o(), "SuggestedSigner", index, output);
            output.g(">");
            AppendPersons(key.o(), "Assignee", output);
            output.g("</my:SignatureSpot>");
        }

        output.g("</my:SignatureSpots>");
    }

    private void AppendPersons(string prefix, string name, TextBuffer output)
    {
        TextBuffer key = new TextBuffer();
        key.r(prefix);
        key.g(name);
        key.g("PersonDisplayName");
        int count = CountParams(key.o());
        bool flag = count > 0;
        if (!flag) return;
        key.r(name);
        key.g("Person");
        output.g("<my:");
        output.g(name);
        output.g(">");
        for (int i = 0; i < count; i++)
        {
            output.g("<my:Person>");
            int index = count > 1 ? i : -1;
            AppendElement(key.o(), "DisplayName", index, "", output);
            AppendElement(key.o(), "AccountId", index, "", output);
            AppendElement(key.o(), "AccountType", index, "", output);
            AppendElement(key.o(), "ID", index, "", output);
            AppendElement(key.o(), "Type", index, "", output);
            AppendElement(key.o(), "EmailAddress", index, "", output);
            AppendElement(key.o(), "Order", index, "", output);
            AppendElement(key.o(), "Comment", index, "", output);
            AppendElement(key.o(), "ApprovalType", index, "", output);
            AppendElement(key.o(), "SignatureID", index, "", output);
            AppendElement(key.o(), "Department", index, "", output);
            output.g("</my:Person>");
        }

        output.g("</my:");
        output.g(name);
        output.g(">");
    }

    private void AppendElement(string prefix, string name, int index, string attributes, TextBuffer output)
    {
        TextBuffer key = new TextBuffer();
        TextBuffer value = new TextBuffer();
        key.r(prefix);
        key.g(name);
        bool flag = index < 0;
        if (!flag) key.X(index + 1);
        int count = CountParams(key.o());
        flag = count > 0;
        if (!flag) return;
        TakeParam(key.o(), value);
        output.g("<my:");
        output.g(name);
        flag = m(attributes) <= 0;
        if (!flag)
        {
            output.g(" ");
            output.g(attributes);
        }

        output.g(">");
        output.g(value.o());
        output.g("</my:");
        output.g(name);
        output.g(">");
    }

    private void AppendAttribute(string prefix, string name, int index, TextBuffer output)
    {
        TextBuffer key = new TextBuffer();
        TextBuffer value = new TextBuffer();
        key.r(prefix);
        key.g(name);
        bool flag = index < 0;
        if (!flag) key.X(index + 1);
        int count = CountParams(key.o());
        flag = count > 0;
        if (!flag) return;
        TakeParam(key.o(), value);
        output.g(" my:");
        output.g(name);
        output.g("=\"");
        output.g(value.o());
        output.g("\"");
    }

    private int CountParams(string prefix)
    {
        TextBuffer key = new TextBuffer();
        int count = 0;
        for (int i = 0; i < pendingParams.q(); i++)
        {
            NameValuePair param = (NameValuePair) pendingParams.U(i);
            key.r(param.GetFieldName());
            bool matches = key.c(prefix);
            if (matches)
            {
                count++;
            }
        }

        return count;
    }

    private void TakeParam(string prefix, TextBuffer value)
    {
        TextBuffer key = new TextBuffer();
        value.r("");
        for (int i = 0; i < pendingParams.q(); i++)
        {
            NameValuePair param = (NameValuePair) pendingParams.U(i);
            key.r(param.GetFieldName());
            bool matches = key.c(prefix);
            if (matches)
            {
                value.r(param.GetFieldValue());
                pendingParams.L(i);
            }
        }
    }

    private void ParseAssociationData(XPathNavigator reader)
    {
        TextBuffer path = new TextBuffer();
        bool flag = e(reader.NM(), "my:myFields") == 0;
        if (flag)
        {
            int count = reader.Nd();
            for (int i = 0; i < count; i++)
            {
                path.r("/my:myFields/[");
                path.X(i + 1);
                path.g("]");
                reader.WI(path.o());
                string name = reader.NM();
                flag = e(name, "my:Reviewers") == 0;
                if (flag)
                {
                    ParsePersons(reader, path.o(), "Reviewers");
                }
                else {
                    flag = e(name, "my:CC") == 0;
                    if (flag)
                    {
                        ParsePersons(reader, path.o(), "CC");
                    }
                    else {
                        flag = e(name, "my:DueDate") != 0 && e(name, "my:DueDateDays") != 0 && e(name, "my:TaskDescription") != 0 && e(name, "my:TranslatorsList") != 0 && e(name, "my:Description") != 0 && e(name, "my:Title") != 0 && e(name, "my:ManuallyInitiated") != 0 && e(name, "my:StopOnBaseDocChange") != 0 && e(name, "my:DefaultTaskType") != 0 && e(name, "my:CreateTasksInSerial") != 0 && e(name, "my:AllowChangeRequests") != 0 && e(name, "my:AllowDelegation") != 0 && e(name, "my:StopOnAnyReject") != 0 && e(name, "my:WantedTasks") != 0 && e(name, "my:SetMetadataOnSuccess") != 0 && e(name, "my:MetadataSuccessField") != 0 && e(name, "my:MetadataSuccessValue") != 0 && e(name, "my:ApproveWhenComplete") != 0 && e(name, "my:TimePerTaskVal") != 0 && e(name, "my:TimePerTaskType") != 0 && e(name, "my:Voting") != 0 && e(name, "my:MetadataTriggerField") != 0 && e(name, "my:MetadataTriggerValue") != 0 && e(name, "my:InitLock") != 0 && e(name, "my:MetadataStop") != 0 && e(name, "my:ItemChangeStop") != 0 && e(name, "my:GroupTasks") != 0 && e(name, "my:IsSerial") != 0 && e(name, "my:fieldALS") != 0 && e(name, "my:InitiatedBy") != 0 && e(name, "my:DefaultTaskType") != 0 && e(name, "my:MySignatureURL") != 0 && e(name, "my:LastSignatureID") != 0 && e(name, "my:CurrentSignatureID") != 0 && e(name, "my:AllowArbitraryApproval") != 0 && e(name, "my:RejectedImageURL") != 0 && e(name, "my:CanSubmit") != 0;
                        if (!flag)
                        {
                            ParseSimpleField(reader);
                        }
                        else {
                            flag = e(name, "my:SignatureSpots") == 0;
                            if (flag)
                            {
                                ParseSignatureSpots(reader, path.o(), "SignatureSpots");
                            }
                            else {
                                flag = e(name, "my:EawfAttachments") == 0;
                                if (flag)
                                {
                                    ParseAttachments(reader, path.o(), "EawfAttachments");
                                }
                                else {
                                    UseRawParamsXml(reader);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        else {
            UseRawParamsXml(reader);
        }
    }

    private void UseRawParamsXml(XPathNavigator reader)
    {
        workflowParams.Clear();
        reader.WI("/");
        paramsXml.r(reader.Nb());
    }

    private void ParsePersons(XPathNavigator reader, string path, string prefix)
    {
        reader.WI(path);
        int personCount = reader.Nd();
        TextBuffer personPath = new TextBuffer();
        TextBuffer key = new TextBuffer();
        for (int person = 0; person < personCount; person++)
        {
            personPath.r(path);
            personPath.g("/my:Person[");
            personPath.X(person + 1);
            personPath.g("]");
            reader.WI(personPath.o());
            int fieldCount = reader.Nd();
            TextBuffer fieldPath = new TextBuffer();
            for (int field = 0; field < fieldCount; field++)
            {
                fieldPath.r(personPath.o());
                fieldPath.g("/[");
                fieldPath.X(field + 1);
                fieldPath.g("]");
                reader.WI(fieldPath.o());
                key.r(reader.NM());
                key.i(3);
                string fieldName = key.o();
                string fieldValue = reader.Nv();
                key.r(prefix);
                key.g("Person");
                key.g(fieldName);
                AddParam(key.o(), fieldValue, personCount > 1, person + 1);
            }
        }
    }

    private void ParseSignatureSpots(XPathNavigator reader, string path, string prefix)
    {
        reader.WI(path);
        int spotCount = reader.Nd();
        TextBuffer spotPath = new TextBuffer();
        TextBuffer key = new TextBuffer();
        for (int spot = 0; spot < spotCount; spot++)
        {
            spotPath.r(path);
            spotPath.g("/[");
            spotPath.X(spot + 1);
            spotPath.g("]");
            reader.WI(spotPath.o());
            for (int attribute = 0; attribute < reader.g(); attribute++)
            {
                key.r(reader.m(attribute));
                key.i(3);
                string attributeName = key.o();
                key.r(prefix);
                key.g(attributeName);
                AddParam(key.o(), reader.D(attribute), spotCount > 1, spot + 1);
            }

            spotPath.g("/my:Assignee");
            ParsePersons(reader, spotPath.o(), "SignatureSpotsSignatureSpotAssignee");
        }
    }

    private void ParseAttachments(XPathNavigator reader, string path, string prefix)
    {
        reader.WI(path);
        int count = reader.Nd();
        TextBuffer attachmentPath = new TextBuffer();
        TextBuffer key = new TextBuffer();
        for (int i = 0; i < count; i++)
        {
            attachmentPath.r(path);
            attachmentPath.g("[");
            attachmentPath.X(i + 1);
            attachmentPath.g("]");
            reader.WI(attachmentPath.o());
            key.r(prefix);
            key.g("EawfAttachment");
            AddParam(key.o(), reader.Nv(), count > 1, i + 1);
        }
    }

    private void ParseSimpleField(XPathNavigator reader)
    {
        TextBuffer name = new TextBuffer();
        name.r(reader.NM());
        name.i(3);
        AddParam(name.o(), reader.Nv());
    }

    private void AddParam(string name, string value)
    {
        AddParam(name, value, false, 1);
    }

    private void AddParam(string name, string value, bool indexed, int index)
    {
        NameValuePair param = new NameValuePair();
        TextBuffer key = new TextBuffer();
        key.r(name);
        if (indexed)
        {
            key.X(index);
        }

        param.SetFieldName(key.o());
        param.SetFieldValue(value);
        workflowParams.Add(param);
    }

    private void BuildItemUrl(TextBuffer url)
    {
        TextBuffer path = new TextBuffer();
        url.r(itemUrl.o());
        path.r(itemUrl.o());
        bool absolute = path.c("http");
        if (absolute) return;
        url.r(SiteBaseUrl.o());
        bool endsWithSlash = SiteBaseUrl.P("/");
        if (!endsWithSlash)
        {
            url.g("/");
        }

        bool[] allowed = new bool[]{false, false, false, false, false, false, false, false, false, false, true, false, false, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, true, false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false};
        bool leadingSlash = path.c("/");
        if (leadingSlash)
        {
            path.i(1);
        }

        url.g(path.o(), allowed);
    }

    public void RaiseWorkflow(string baseId, string description, string id, string instantiationUrl, string name)
    {
        if (eventSink != null) eventSink.FireWorkflow(baseId, description, id, instantiationUrl, name);
    }

    public override void FireError(int code, string description)
    {
        if (eventSink != null) eventSink.FireError(code, description);
    }

    public override void FireSSLServerAuthentication(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
        if (eventSink != null) eventSink.FireSSLServerAuthentication(certEncoded, certSubject, certIssuer, status, accept);
    }

    public override void FireSSLStatus(string message) { if (eventSink != null) eventSink.FireSSLStatus(message); }

}
}
