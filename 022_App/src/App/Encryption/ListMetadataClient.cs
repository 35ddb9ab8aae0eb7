using System;
using App.Encryption;

namespace App.Encryption
{
	#pragma warning disable 0219, 1591

	internal sealed class ListMetadataClient : App.Encryption.SharePointConnection
	{
		private bool includeHidden;
		private int listItemCount;
		private int regionalLanguage;
		private int regionalLocale;
		private int regionalCalendarType;
		private int regionalTimeZone;
		private int regionalSortOrder;
		private bool storeListsList;
		private bool storeLibraryList;
		private TextBuffer rawEntry = new TextBuffer();
		private TextBuffer libraryName = new TextBuffer();
		private App.Encryption.PairCollection columns = new App.Encryption.PairCollection();
		private App.Encryption.StringColumn listIds = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listTypes = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listBaseTypes = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listTitles = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listDescriptions = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listCreated = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listModified = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listItemCounts = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn listViewUrls = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn libraryTitles = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn libraryDescriptions = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn libraryCreated = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn libraryModified = new App.Encryption.StringColumn();
		private App.Encryption.StringColumn libraryItemCounts = new App.Encryption.StringColumn();
		private ListEventSink eventSink = null;

		public ListMetadataClient(object owner, object context)
			: base(owner, context)
		{
			if (owner is ListEventSink)
			{
				this.eventSink = (ListEventSink) owner;
			}

			try
			{
				this.ResetState();
			}
			catch (App.Encryption.CryptoException)
			{
			}
		}

		private int ResetState()
		{
			base.InitializeEndpoints();
			this.includeHidden = false;
			this.listItemCount = 0;
			this.regionalLanguage = 0;
			this.regionalLocale = 0;
			this.regionalCalendarType = 0;
			this.regionalTimeZone = 0;
			this.regionalSortOrder = 0;
			this.rawEntry.r("");
			this.columns.Clear();
			this.storeListsList = false;
			this.listIds.k();
			this.listTypes.k();
			this.listBaseTypes.k();
			this.listTitles.k();
			this.listDescriptions.k();
			this.listCreated.k();
			this.listModified.k();
			this.listItemCounts.k();
			this.listViewUrls.k();
			this.storeLibraryList = false;
			this.libraryTitles.k();
			this.libraryDescriptions.k();
			this.libraryCreated.k();
			this.libraryModified.k();
			this.libraryItemCounts.k();
			return 0;
		}

		public string CreateContentType(string displayName, string parentType)
		{
			string contentTypeId = "";
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer fields = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("CreateContentType", responsePath);
			this.SendEscapedRequest("displayName", displayName);
			this.SendEscapedRequest("parentType", parentType);
			this.BuildFieldsXml("New", fields);
			base.SendRequestWithBody("newFields", fields.o());
			this.SendEscapedRequest("contentTypeProperties", "");
			this.ExecuteRequest(this.WebsUrl.o());
			this.L(responsePath.o());
			contentTypeId = ((App.Encryption.WebServiceContext) this).o();
			return contentTypeId;
		}

		public void CheckSoapErrors(string contentTypeId, string listName)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("ApplyContentTypeToList", responsePath);
			this.SendEscapedRequest("webUrl", this.SiteUrl.o());
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			this.SendEscapedRequest("listName", listName);
			this.ExecuteRequest(this.ListsUrl.o());
		}

		public void AddListFromTemplate(string listName, int templateId)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer templateText = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			templateText.X(templateId);
			this.BuildSoapResponsePath("AddList", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("templateID", templateText.o());
			this.ExecuteRequest(this.ListsUrl.o());
		}

		public void AddListWithDescription(string listName, string description, int templateId)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer templateText = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			templateText.X(templateId);
			this.BuildSoapResponsePath("AddList", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("description", description);
			this.SendEscapedRequest("templateID", templateText.o());
			this.ExecuteRequest(this.ListsUrl.o());
		}

		public void DeleteContentType(string contentTypeId)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("DeleteContentType", responsePath);
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			this.ExecuteRequest(this.WebsUrl.o());
		}

		public void SendRequestWithBody(string contentTypeId, string listName)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("DeleteContentType", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			this.ExecuteRequest(this.ListsUrl.o());
		}

		public void AppendRequest(string listName)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("DeleteList", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.ExecuteRequest(this.ListsUrl.o());
		}

		public void GetContentType(string contentTypeId)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetContentType", responsePath);
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			this.ExecuteRequest(this.WebsUrl.o());
			path.r(responsePath.o());
			path.g("/ContentType");
			this.L(path.o());
			this.RaiseContentType(this.ReadStringValue("ID"), this.ReadStringValue("Name"), this.ReadStringValue("Group"), this.ReadStringValue("Description"), this.ReadStringValue("Version"));
			this.L("Fields");
			this.columns.Clear();

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				FieldDefinition field = new FieldDefinition();
				path.r(responsePath.o());
				path.g("/ContentType/Fields/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				field.I(this.ReadStringValue("ColName"));
				field.N(this.ReadStringValue("Type"));
				field.F(this.ReadStringValue("Name"));
				field.L(this.ReadStringValue("DisplayName"));
				field.o(this.ReadBooleanValue("Required"));
				field.m(this.ReadBooleanValue("FromBaseType"));
				field.P(this.ReadBooleanValue("ReadOnly"));
				field.X(this.ReadBooleanValue("Hidden"));
				field.A(this.ReadBooleanValue("PrimaryKey"));
				field.D(this.ReadIntValue("MaxLength"));
				field.k(((App.Encryption.WebServiceContext) this).L());
				this.columns.Add(field);
				this.RaiseColumn(field.F(), field.u(), field.h(), field.A(), field.X());
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetListContentType(string listName, string contentTypeId)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetListContentType", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			this.ExecuteRequest(this.ListsUrl.o());
			path.r(responsePath.o());
			path.g("/ContentType");
			this.L(path.o());
			this.RaiseContentType(this.ReadStringValue("ID"), this.ReadStringValue("Name"), this.ReadStringValue("Group"), this.ReadStringValue("Description"), this.ReadStringValue("Version"));
			this.L("Fields");
			this.columns.Clear();

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				FieldDefinition field = new FieldDefinition();
				path.r(responsePath.o());
				path.g("/ContentType/Fields/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				field.I(this.ReadStringValue("ColName"));
				field.N(this.ReadStringValue("Type"));
				field.F(this.ReadStringValue("Name"));
				field.L(this.ReadStringValue("DisplayName"));
				field.o(this.ReadBooleanValue("Required"));
				field.m(this.ReadBooleanValue("FromBaseType"));
				field.P(this.ReadBooleanValue("ReadOnly"));
				field.X(this.ReadBooleanValue("Hidden"));
				field.A(this.ReadBooleanValue("PrimaryKey"));
				field.D(this.ReadIntValue("MaxLength"));
				field.k(((App.Encryption.WebServiceContext) this).L());
				this.columns.Add(field);
				this.RaiseColumn(field.F(), field.u(), field.h(), field.A(), this.ReadStringValue("ColName"));
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetList(string listName)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			this.listItemCount = 0;
			this.regionalLanguage = 0;
			this.regionalLocale = 0;
			this.regionalCalendarType = 0;
			this.regionalTimeZone = 0;
			this.regionalSortOrder = 0;
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetList", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.ExecuteRequest(this.ListsUrl.o());
			path.r(responsePath.o());
			path.g("/List");
			this.L(path.o());
			this.listItemCount = this.ReadIntValue("ItemCount");
			path.g("/Fields");
			this.L(path.o());
			this.columns.Clear();
			int count = ((App.Encryption.WebServiceContext) this).D();
			int index = 0;

			while (index < count)
			{
				FieldDefinition field = new FieldDefinition();
				path.r(responsePath.o());
				path.g("/List/Fields/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				field.I(this.ReadStringValue("ColName"));
				field.N(this.ReadStringValue("Type"));
				field.F(this.ReadStringValue("Name"));
				field.L(this.ReadStringValue("DisplayName"));
				field.o(this.ReadBooleanValue("Required"));
				field.m(this.ReadBooleanValue("FromBaseType"));
				field.P(this.ReadBooleanValue("ReadOnly"));
				field.X(this.ReadBooleanValue("Hidden"));
				field.A(this.ReadBooleanValue("PrimaryKey"));
				field.D(this.ReadIntValue("MaxLength"));
				field.y(2);
				field.k(((App.Encryption.WebServiceContext) this).L());
				this.columns.Add(field);
				this.RaiseColumn(field.F(), field.u(), field.h(), field.A(), field.X());
				index++;
			}

			responsePath.g("/List/RegionalSettings");
			if (((App.Encryption.WebServiceContext) this).B(responsePath.o()))
			{
				path.r(responsePath.o());
				path.g("/Language");

				if (((App.Encryption.WebServiceContext) this).B(path.o()))
				{
					this.L(path.o());
					this.regionalLanguage = ((App.Encryption.BatchContext) this).J(((App.Encryption.WebServiceContext) this).o());
				}

				path.r(responsePath.o());
				path.g("/Locale");

				if (((App.Encryption.WebServiceContext) this).B(path.o()))
				{
					this.L(path.o());
					this.regionalLocale = ((App.Encryption.BatchContext) this).J(((App.Encryption.WebServiceContext) this).o());
				}

				path.r(responsePath.o());
				path.g("/CalendarType");

				if (((App.Encryption.WebServiceContext) this).B(path.o()))
				{
					this.L(path.o());
					this.regionalCalendarType = ((App.Encryption.BatchContext) this).J(((App.Encryption.WebServiceContext) this).o());
				}

				path.r(responsePath.o());
				path.g("/TimeZone");

				if (((App.Encryption.WebServiceContext) this).B(path.o()))
				{
					this.L(path.o());
					this.regionalTimeZone = ((App.Encryption.BatchContext) this).J(((App.Encryption.WebServiceContext) this).o());
				}

				path.r(responsePath.o());
				path.g("/SortOrder");

				if (((App.Encryption.WebServiceContext) this).B(path.o()))
				{
					this.L(path.o());
					this.regionalSortOrder = ((App.Encryption.BatchContext) this).J(((App.Encryption.WebServiceContext) this).o());
				}
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetColumns()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetColumns", responsePath);
			this.ExecuteRequest(this.WebsUrl.o());
			path.r(responsePath.o());
			path.g("/Fields");
			this.L(path.o());
			this.columns.Clear();

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				FieldDefinition field = new FieldDefinition();
				path.r(responsePath.o());
				path.g("/Fields/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				field.I(this.ReadStringValue("ColName"));
				field.N(this.ReadStringValue("Type"));
				field.F(this.ReadStringValue("Name"));
				field.L(this.ReadStringValue("DisplayName"));
				field.o(this.ReadBooleanValue("Required"));
				field.m(this.ReadBooleanValue("FromBaseType"));
				field.P(this.ReadBooleanValue("ReadOnly"));
				field.X(this.ReadBooleanValue("Hidden"));
				field.A(this.ReadBooleanValue("PrimaryKey"));
				field.D(this.ReadIntValue("MaxLength"));
				field.y(2);
				field.k(((App.Encryption.WebServiceContext) this).L());
				this.columns.Add(field);
				this.RaiseColumn(field.F(), field.u(), field.h(), field.A(), field.X());
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void InitializeEndpoints()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetContentTypes", responsePath);
			this.ExecuteRequest(this.WebsUrl.o());
			path.r(responsePath.o());
			path.g("/ContentTypes");
			this.L(path.o());

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				path.r(responsePath.o());
				path.g("/ContentTypes/ContentType[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				this.rawEntry.r(((App.Encryption.WebServiceContext) this).L());
				this.RaiseContentType(this.ReadStringValue("ID"), this.ReadStringValue("Name"), this.ReadStringValue("Group"), this.ReadStringValue("Description"), this.ReadStringValue("Version"));
				this.rawEntry.S();
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetListContentTypes(string listName)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetListContentTypes", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("contentTypeId", "");
			this.ExecuteRequest(this.ListsUrl.o());
			path.r(responsePath.o());
			path.g("/ContentTypes");
			this.L(path.o());

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				path.r(responsePath.o());
				path.g("/ContentTypes/ContentType[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				this.rawEntry.r(((App.Encryption.WebServiceContext) this).L());
				this.RaiseContentType(this.ReadStringValue("ID"), this.ReadStringValue("Name"), this.ReadStringValue("Group"), this.ReadStringValue("Description"), this.ReadStringValue("Version"));
				this.rawEntry.S();
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void EnsureSpOnlineCookies()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer baseType = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer hidden = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetListCollection", responsePath);
			this.ExecuteRequest(this.ListsUrl.o());
			path.r(responsePath.o());
			path.g("/Lists");
			this.L(path.o());
			int count = ((App.Encryption.WebServiceContext) this).D();

			if (this.storeLibraryList)
			{
				this.libraryTitles.k();
				this.libraryDescriptions.k();
				this.libraryCreated.k();
				this.libraryModified.k();
				this.libraryItemCounts.k();
			}

			int index = 0;
			string title;
			string description;
			string created;
			string modified;
			int itemCount;

			while (index < count)
			{
				path.r(responsePath.o());
				path.g("/Lists/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				baseType.r(this.ReadStringValue("BaseType"));
				hidden.r(this.ReadStringValue("Hidden"));

				if (baseType.J("1") && (this.includeHidden || hidden.F("false")))
				{
					this.rawEntry.r(((App.Encryption.WebServiceContext) this).L());
					this.libraryName.r(this.ReadStringValue("DefaultViewUrl"));

					if (this.libraryName.A("/Forms/") > 0)
					{
						this.libraryName.m(0, this.libraryName.M("/Forms/"));
						this.libraryName.i(this.libraryName.M("/") + 1);
					}
					else
					{
						this.libraryName.S();
					}

					title = this.ReadStringValue("Title");
					description = this.ReadStringValue("Description");
					created = this.ReadStringValue("Created");
					modified = this.ReadStringValue("Modified");
					itemCount = this.ReadIntValue("ItemCount");
					this.RaiseDocumentLibrary(title, description, created, modified, itemCount);
					this.rawEntry.S();
					this.libraryName.S();

					if (this.storeLibraryList)
					{
						this.libraryTitles.m(title);
						this.libraryDescriptions.m(description);
						this.libraryCreated.m(created);
						this.libraryModified.m(modified);
						this.libraryItemCounts.k(itemCount);
					}
				}

				index++;
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetListCollectionFull()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer hidden = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetListCollection", responsePath);
			this.ExecuteRequest(this.ListsUrl.o());
			path.r(responsePath.o());
			path.g("/Lists");
			this.L(path.o());
			int count = ((App.Encryption.WebServiceContext) this).D();

			if (this.storeListsList)
			{
				this.listIds.k();
				this.listTypes.k();
				this.listBaseTypes.k();
				this.listTitles.k();
				this.listDescriptions.k();
				this.listCreated.k();
				this.listModified.k();
				this.listItemCounts.k();
				this.listViewUrls.k();
			}

			int index = 0;
			string id;
			int serverTemplate;
			int baseType;
			string title;
			string description;
			string created;
			string modified;
			int itemCount;
			string viewUrl;

			while (index < count)
			{
				path.r(responsePath.o());
				path.g("/Lists/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				hidden.r(this.ReadStringValue("Hidden"));

				if (this.includeHidden || hidden.F("false"))
				{
					id = this.ReadStringValue("ID");
					serverTemplate = this.ReadIntValue("ServerTemplate");
					baseType = this.ReadIntValue("BaseType");
					title = this.ReadStringValue("Title");
					description = this.ReadStringValue("Description");
					created = this.ReadStringValue("Created");
					modified = this.ReadStringValue("Modified");
					itemCount = this.ReadIntValue("ItemCount");
					viewUrl = this.ReadStringValue("DefaultViewUrl");
					this.rawEntry.r(((App.Encryption.WebServiceContext) this).L());
					this.RaiseList(id, serverTemplate, baseType, title, description, created, modified, itemCount, viewUrl);
					this.rawEntry.S();

					if (this.storeListsList)
					{
						this.listIds.m(id);
						this.listTypes.k(serverTemplate);
						this.listBaseTypes.k(baseType);
						this.listTitles.m(title);
						this.listDescriptions.m(description);
						this.listCreated.m(created);
						this.listModified.m(modified);
						this.listItemCounts.k(itemCount);
						this.listViewUrls.m(viewUrl);
					}
				}

				index++;
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetPassword()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetWebCollection", responsePath);
			this.ExecuteRequest(this.WebsUrl.o());
			path.r(responsePath.o());
			path.g("/Webs");
			this.L(path.o());

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				path.r(responsePath.o());
				path.g("/Webs/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				this.RaiseSubSite(this.ReadStringValue("Title"), this.ReadStringValue("Url"));
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void GetResponseLength()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("GetListTemplates", responsePath);
			this.ExecuteRequest(this.WebsUrl.o());
			path.r(responsePath.o());
			path.g("/ListTemplates");
			this.L(path.o());

			for (int count = ((App.Encryption.WebServiceContext) this).D(), index = 0; index < count; index++)
			{
				path.r(responsePath.o());
				path.g("/ListTemplates/[");
				path.X(index + 1);
				path.g("]");
				this.L(path.o());
				this.RaiseTemplate(this.ReadStringValue("Name"), this.ReadStringValue("DisplayName"), this.ReadStringValue("Type"), this.ReadStringValue("Description"));
			}

			((App.Encryption.BatchContext) this).D();
		}

		public void UpdateList(string listName)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer fields = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("UpdateList", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("listProperties", "");
			this.BuildFieldsXml("New", fields);
			base.SendRequestWithBody("newFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Update", fields);
			base.SendRequestWithBody("updateFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Delete", fields);
			base.SendRequestWithBody("deleteFields", fields.o());
			this.SendEscapedRequest("listVersion", "");
			this.ExecuteRequest(this.ListsUrl.o());
			base.CheckSoapErrors("UpdateList", "NewFields");
			base.CheckSoapErrors("UpdateList", "UpdateFields");
			base.CheckSoapErrors("UpdateList", "DeleteFields");
			((App.Encryption.BatchContext) this).D();
		}

		public void GetAuthStatus()
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer fields = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("UpdateColumns", responsePath);
			this.BuildFieldsXml("New", fields);
			base.SendRequestWithBody("newFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Update", fields);
			base.SendRequestWithBody("updateFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Delete", fields);
			base.SendRequestWithBody("deleteFields", fields.o());
			this.ExecuteRequest(this.WebsUrl.o());
			base.CheckSoapErrors("UpdateColumns", "NewFields");
			base.CheckSoapErrors("UpdateColumns", "UpdateFields");
			base.CheckSoapErrors("UpdateColumns", "DeleteFields");
			((App.Encryption.BatchContext) this).D();
		}

		public void UpdateContentType(string contentTypeId)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer fields = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("UpdateContentType", responsePath);
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			base.SendRequestWithBody("contentTypeProperties", "<ContentType/>");
			this.BuildFieldsXml("New", fields);
			base.SendRequestWithBody("newFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Update", fields);
			base.SendRequestWithBody("updateFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Delete", fields);
			base.SendRequestWithBody("deleteFields", fields.o());
			this.ExecuteRequest(this.WebsUrl.o());
			((App.Encryption.BatchContext) this).D();
		}

		public void UpdateListContentType(string listName, string contentTypeId, bool addToView)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer fields = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("UpdateContentType", responsePath);
			this.SendEscapedRequest("listName", listName);
			this.SendEscapedRequest("contentTypeId", contentTypeId);
			base.SendRequestWithBody("contentTypeProperties", "<ContentType/>");
			this.BuildFieldsXml("New", fields);
			base.SendRequestWithBody("newFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Update", fields);
			base.SendRequestWithBody("updateFields", fields.o());
			fields.S();
			this.BuildFieldsXml("Delete", fields);
			base.SendRequestWithBody("deleteFields", fields.o());
			this.SendEscapedRequest("addToView", addToView ? "true" : "false");
			this.ExecuteRequest(this.ListsUrl.o());
			((App.Encryption.BatchContext) this).D();
		}

		public void UpdateListProperty(string listName, string propertyName, string propertyValue)
		{
			App.Encryption.TextBuffer responsePath = new App.Encryption.TextBuffer();
			App.Encryption.TextBuffer properties = new App.Encryption.TextBuffer();
			base.ApplyCredentials();
			this.BuildSoapResponsePath("UpdateList", responsePath);
			this.SendEscapedRequest("listName", listName);
			properties.g("<List ");
			properties.g(propertyName);
			properties.g("=\"");
			properties.Dr(propertyValue);
			properties.g("\" />");
			base.SendRequestWithBody("listProperties", properties.o());
			this.SendEscapedRequest("newFields", "");
			this.SendEscapedRequest("updateFields", "");
			this.SendEscapedRequest("deleteFields", "");
			this.SendEscapedRequest("listVersion", "");
			this.ExecuteRequest(this.ListsUrl.o());
		}

		private void BuildFieldsXml(string method, App.Encryption.TextBuffer fieldsXml)
		{
			fieldsXml.r("<Fields>");

			for (int index = 0; index < this.columns.q(); index++)
			{
				FieldDefinition field = (FieldDefinition) this.columns.U(index);

				if (!(((App.Encryption.BatchContext) this).P(method, "new") == 0 && field.L() != 0) && !(((App.Encryption.BatchContext) this).P(method, "update") == 0 && field.L() != 2) && !(((App.Encryption.BatchContext) this).P(method, "delete") == 0 && field.L() != 1))
				{
					fieldsXml.g("<Method ID=\"");
					fieldsXml.X(index + 1);
					fieldsXml.g("");
					fieldsXml.g(method);
					fieldsXml.g("\">");

					if (!field.w())
					{
						fieldsXml.g(field.P());
					}
					else
					{
						fieldsXml.g("<Field ");
						fieldsXml.g("Name=\"");
						fieldsXml.g(field.u());
						fieldsXml.g("\" ");
						fieldsXml.g(field.m() ? "ReadOnly=\"TRUE\" " : "");

						if (((App.Encryption.BatchContext) this).m(field.F()) > 0)
						{
							fieldsXml.g("Type=\"");
							fieldsXml.g(field.F());
							fieldsXml.g("\" ");

							if (((App.Encryption.BatchContext) this).P(field.F(), "Lookup") == 0)
							{
								string message = "Lookup types must contain \"List\" and \"ShowField\" params.  Please use the RawXML property to specify this type.";
								throw new App.Encryption.CryptoException(909, message);
							}
						}
						else
						{
							fieldsXml.g("Type=\"Text\" ");
						}

						if (field.N())
						{
							fieldsXml.g("PrimaryKey=\"TRUE\" ");
						}

						if (((App.Encryption.BatchContext) this).m(field.h()) > 0)
						{
							fieldsXml.g("DisplayName=\"");
							fieldsXml.g(field.h());
							fieldsXml.g("\" ");
						}

						if (field.C())
						{
							fieldsXml.g("FromBaseType=\"TRUE\" ");
						}

						if (field.J())
						{
							fieldsXml.g("Hidden=\"TRUE\" ");
						}
						else
						{
							fieldsXml.g(field.v() ? "Hidden=\"FALSE\" " : "");
						}

						fieldsXml.g("/>");
					}

					fieldsXml.g("</Method>");
				}
			}

			fieldsXml.g("</Fields>");
		}

		private void ReadFieldProperty(FieldDefinition field, string propertyName, App.Encryption.TextBuffer value)
		{
			App.Encryption.XPathNavigator navigator = new App.Encryption.XPathNavigator(null, this);
			App.Encryption.TextBuffer path = new App.Encryption.TextBuffer();
			path.r("/Field/Customization/ArrayOfProperty");
			navigator.o(true);
			navigator.z(field.P());

			if (!navigator.WW(path.o()))
			{
				value.S();
			}
			else
			{
				navigator.WI(path.o());
				int count = navigator.Nd();
				path.g("/Property");
				int baseLength = path.a();
				int index = 1;

				while (index < count)
				{
					path.DX(baseLength);
					path.g("[");
					path.X(index);
					path.g("]");
					path.g("/Name");
					navigator.WI(path.o());

					if (this.e(navigator.Ne(), propertyName) == 0)
					{
						break;
					}

					index++;
				}

				if (index < count)
				{
					path.DX(baseLength);
					path.g("[");
					path.X(index);
					path.g("]");
					path.g("/Value");
					navigator.WI(path.o());
					value.r(navigator.Ne());
				}
			}
		}

		public App.Encryption.PairCollection AuthenticateSpOnline()
		{
			return this.columns;
		}

		public void RaiseColumn(string name, string displayName, string columnType, bool required, string columnName)
		{
			if (this.eventSink != null)
			{
				this.eventSink.FireColumn(name, displayName, columnType, required, columnName);
			}
		}

		public void RaiseContentType(string id, string name, string group, string description, string version)
		{
			if (this.eventSink != null)
			{
				this.eventSink.FireContentType(id, name, group, description, version);
			}
		}

		public void RaiseDocumentLibrary(string title, string description, string created, string modified, int itemCount)
		{
			if (this.eventSink != null)
			{
				this.eventSink.FireDocumentLibrary(title, description, created, modified, itemCount);
			}
		}

		public void RaiseList(string id, int listType, int baseType, string title, string description, string created, string modified, int itemCount, string viewUrl)
		{
			if (this.eventSink != null)
			{
				this.eventSink.FireList(id, listType, baseType, title, description, created, modified, itemCount, viewUrl);
			}
		}

		public void RaiseTemplate(string name, string displayName, string templateType, string description)
		{
			if (this.eventSink != null)
			{
				this.eventSink.FireTemplate(name, displayName, templateType, description);
			}
		}

		public void RaiseSubSite(string title, string url)
		{
			if (this.eventSink != null)
			{
				this.eventSink.FireSubSite(title, url);
			}
		}

		public override void OnError(int code, string description)
		{
			base.OnError(code, description);

			if (this.eventSink != null)
			{
				this.eventSink.FireError(code, description);
			}
		}

	    protected internal override string ResolveRequest(App.Encryption.RequestOption option)
		{
			if (option.X("LibraryName"))
			{
				if (!option.P())
				{
					this.libraryName.r(option.Y());
				}
				else
				{
					return this.libraryName.o();
				}
			}
			else if (option.X("RawEntry"))
			{
				if (!option.P())
				{
					this.rawEntry.r(option.Y());
				}
				else
				{
					return this.rawEntry.o();
				}
			}
			else if (option.X("IncludeHidden"))
			{
				if (!option.P())
				{
					this.includeHidden = option.v();
				}
				else
				{
					return "" + this.includeHidden;
				}
			}
			else if (option.X("ColumnHidden"))
			{
				int index = option.j();

				if (index < 0 || index >= this.columns.q())
				{
					if (option.P())
					{
						return "";
					}
					else
					{
						throw new App.Encryption.CryptoException(912, "Index out of bounds.");
					}
				}

				FieldDefinition field = (FieldDefinition) this.columns.U(index);

				if (option.P())
				{
					return "" + field.J();
				}
				else
				{
					field.R(option.v());
					return "";
				}
			}
			else if (option.X("ListFields.SspId"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.columns.q()) return "";
					FieldDefinition field = (FieldDefinition) this.columns.U(index);
					App.Encryption.TextBuffer value = new App.Encryption.TextBuffer();
					this.ReadFieldProperty(field, "SspId", value);
					return value.o();
				}
			}
			else if (option.X("ListFields.TermSetId"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.columns.q()) return "";
					FieldDefinition field = (FieldDefinition) this.columns.U(index);
					App.Encryption.TextBuffer value = new App.Encryption.TextBuffer();
					this.ReadFieldProperty(field, "TermSetId", value);
					return value.o();
				}
			}
			else if (option.X("ListFields.AnchorId"))
			{
				int index = option.j();
				if (index < 0 || index >= this.columns.q()) return "";
				FieldDefinition field = (FieldDefinition) this.columns.U(index);
				App.Encryption.TextBuffer value = new App.Encryption.TextBuffer();
				this.ReadFieldProperty(field, "AnchorId", value);
				return value.o();
			}
			else if (option.X("ListItemCount"))
			{
				if (option.P()) return "" + this.listItemCount;
			}
			else if (option.X("ListRegionalLanguage"))
			{
				if (option.P()) return "" + this.regionalLanguage;
			}
			else if (option.X("ListRegionalLocale"))
			{
				if (option.P()) return "" + this.regionalLocale;
			}
			else if (option.X("ListRegionalCalendarType"))
			{
				if (option.P()) return "" + this.regionalCalendarType;
			}
			else if (option.X("ListRegionalTimeZone"))
			{
				if (option.P()) return "" + this.regionalTimeZone;
			}
			else if (option.X("ListRegionalSortOrder"))
			{
				if (option.P()) return "" + this.regionalSortOrder;
			}
			else if (option.X("StoreListsList"))
			{
				if (option.P()) return "" + this.storeListsList;
				this.storeListsList = option.v();
			}
			else if (option.X("ListsCount"))
			{
				if (option.P()) return "" + this.listIds.X();
			}
			else if (option.X("ListsId"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listIds.X()) return "";
					return this.listIds.X(index);
				}
			}
			else if (option.X("ListsListType"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listTypes.X()) return "";
					return "" + this.listTypes.y(index);
				}
			}
			else if (option.X("ListsListBaseType"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listBaseTypes.X()) return "";
					return "" + this.listBaseTypes.y(index);
				}
			}
			else if (option.X("ListsTitle"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listTitles.X()) return "";
					return this.listTitles.X(index);
				}
			}
			else if (option.X("ListsDescription"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listDescriptions.X()) return "";
					return this.listDescriptions.X(index);
				}
			}
			else if (option.X("ListsCreated"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listCreated.X()) return "";
					return this.listCreated.X(index);
				}
			}
			else if (option.X("ListsModified"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listModified.X()) return "";
					return this.listModified.X(index);
				}
			}
			else if (option.X("ListsItemCount"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listItemCounts.X()) return "";
					return "" + this.listItemCounts.y(index);
				}
			}
			else if (option.X("ListsViewURL"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.listViewUrls.X()) return "";
					return this.listViewUrls.X(index);
				}
			}
			else if (option.X("StoreLibraryList"))
			{
				if (option.P()) return "" + this.storeLibraryList;
				this.storeLibraryList = option.v();
			}
			else if (option.X("LibraryCount"))
			{
				if (option.P()) return "" + this.libraryTitles.X();
			}
			else if (option.X("LibraryTitle"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.libraryTitles.X()) return "";
					return this.libraryTitles.X(index);
				}
			}
			else if (option.X("LibraryDescription"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.libraryDescriptions.X()) return "";
					return this.libraryDescriptions.X(index);
				}
			}
			else if (option.X("LibraryCreated"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.libraryCreated.X()) return "";
					return this.libraryCreated.X(index);
				}
			}
			else if (option.X("LibraryModified"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.libraryModified.X()) return "";
					return this.libraryModified.X(index);
				}
			}
			else if (option.X("LibraryItemCount"))
			{
				if (option.P())
				{
					int index = option.j();
					if (index < 0 || index >= this.libraryItemCounts.X()) return "";
					return "" + this.libraryItemCounts.y(index);
				}
			}
			else
			{
				return base.ResolveRequest(option);
			}

			return "";
		}
	}

	#pragma warning restore 0219, 1591
}
