// Stand-in for the Independentsoft.Exchange EWS client library and the Exchange server behind it.
// The service URL names a local XML file (file:///path/mailboxes.xml) that holds the mailboxes:
//   <Mailboxes>
//     <Mailbox Address="alice" Password="secret" Domain="" Id="root-alice">
//       <Folder Id="inbox-alice" Name="Inbox" Class="IPF.Note"> <Folder .../> </Folder>
//     </Mailbox>
//   </Mailboxes>
// A Mailbox element is the mailbox's MsgFolderRoot; its Folder elements are the folders beneath it.
// Every request reads the file, checks the credentials against a mailbox's Address, Password and
// Domain, and answers with the direct child folders of the folder asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Independentsoft.Exchange
{
	public enum StandardFolder
	{
		MsgFolderRoot
	}

	public class Mailbox
	{
		public string EmailAddress;

		public Mailbox(string emailAddress)
		{
			EmailAddress = emailAddress;
		}
	}

	public class FolderId
	{
		public string Id;

		public FolderId(string id)
		{
			Id = id;
		}
	}

	public class StandardFolderId
	{
		public StandardFolder Folder;
		public Mailbox Mailbox;

		public StandardFolderId(StandardFolder folder, Mailbox mailbox)
		{
			Folder = folder;
			Mailbox = mailbox;
		}
	}

	public class Folder
	{
		public FolderId FolderId;
		public FolderId ParentId;
		public string DisplayName;
		public string FolderClass;
		public int ChildFolderCount;
	}

	public class FindFolderResponse
	{
		public IList<Folder> Folders = new List<Folder>();
	}

	public class ServiceRequestException : Exception
	{
		public ServiceRequestException(string message) : base(message)
		{
		}
	}

	public class Service
	{
		private readonly Uri url;
		private readonly NetworkCredential credential;

		public CookieContainer CookieContainer { get; set; }

		public Service(string url, NetworkCredential credential)
		{
			this.url = new Uri(url);
			this.credential = credential;
		}

		public FindFolderResponse FindFolder(StandardFolder parentFolder)
		{
			return Children(SignIn());
		}

		public FindFolderResponse FindFolder(StandardFolderId parentFolder)
		{
			XElement own = SignIn();
			XElement mailbox = own.Document.Root.Elements("Mailbox").FirstOrDefault(m => string.Equals((string)m.Attribute("Address"), parentFolder.Mailbox.EmailAddress, StringComparison.OrdinalIgnoreCase));
			if (mailbox == null)
			{
				throw new ServiceRequestException("The SMTP address has no mailbox associated with it.");
			}
			return Children(mailbox);
		}

		public FindFolderResponse FindFolder(FolderId parentFolder)
		{
			XElement folder = SignIn().Document.Descendants().FirstOrDefault(f => (string)f.Attribute("Id") == parentFolder.Id);
			if (folder == null)
			{
				throw new ServiceRequestException("The specified folder could not be found in the store.");
			}
			return Children(folder);
		}

		// Loads the server's store and returns the signed-in user's own mailbox.
		private XElement SignIn()
		{
			if (!url.IsFile || !File.Exists(url.LocalPath))
			{
				throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
			}
			XElement own = XDocument.Load(url.LocalPath).Root.Elements("Mailbox").FirstOrDefault(m =>
				string.Equals((string)m.Attribute("Address"), credential.UserName, StringComparison.OrdinalIgnoreCase)
				&& (string)m.Attribute("Password") == credential.Password
				&& string.Equals((string)m.Attribute("Domain") ?? "", credential.Domain ?? "", StringComparison.OrdinalIgnoreCase));
			if (own == null)
			{
				throw new WebException("The remote server returned an error: (401) Unauthorized.", WebExceptionStatus.ProtocolError);
			}
			return own;
		}

		private static FindFolderResponse Children(XElement parent)
		{
			FindFolderResponse response = new FindFolderResponse();
			foreach (XElement child in parent.Elements("Folder"))
			{
				response.Folders.Add(new Folder
				{
					FolderId = new FolderId((string)child.Attribute("Id")),
					ParentId = new FolderId((string)parent.Attribute("Id")),
					DisplayName = (string)child.Attribute("Name"),
					FolderClass = (string)child.Attribute("Class"),
					ChildFolderCount = child.Elements("Folder").Count()
				});
			}
			return response;
		}
	}
}
