/*
 * Reads and writes the standard entries of a PDF document information dictionary. Text entries are
 * stored as PdfString values and read back as empty strings when absent. Dates are stored as
 * DateEntry values. A new dictionary gets the producer set to this assembly's name and the
 * creation date set to the current local time. The copying constructor only takes the entries of
 * source.
 */
using System;

namespace LanriVia
{
	/// <summary>
	/// The document information dictionary (/Info) of a document.
	/// </summary>
	internal class PropertyNode : PdfDictionary, INodeValue
	{
		private ElementWalker walker;

		public PropertyNode(ElementWalker walker)
		{
			this.walker = walker;
			this.SetProducer(typeof(PropertyNode).Assembly.GetName().Name);
			this.SetCreationDate(DateTime.Now);
		}

		public PropertyNode(ElementWalker walker, PdfWriter writer, PdfDictionary source) : base(source)
		{
			this.walker = walker;
		}

		/// <summary>The reference the dictionary is written under.</summary>
		public PdfReference Resolved
		{
			get
			{
				return this.walker.Renderer().Resolve(this);
			}
		}

		/// <summary>The title; empty when the document has none.</summary>
		public string TextValue
		{
			get
			{
				return this.GetTitle();
			}
			set
			{
				this.SetTitle(value);
			}
		}

		/// <summary>
		/// Reads and writes the CreationDate entry, the same entry as GetCreationDate and
		/// SetCreationDate.
		/// </summary>
		public DateTime ExpiryDate
		{
			get
			{
				return this.GetCreationDate();
			}
			set
			{
				this.SetCreationDate(value);
			}
		}

		/// <summary>
		/// Stores the date as the ModDate entry and leaves CreationDate untouched.
		/// </summary>
		public void ApplyDate(DateTime value)
		{
			this.SetElementByName("ModDate", new DateEntry(value));
		}

		public string GetTitle()
		{
			return this.GetText("Title");
		}

		public void SetTitle(string value)
		{
			this.SetText("Title", value);
		}

		public string GetAuthor()
		{
			return this.GetText("Author");
		}

		public void SetAuthor(string value)
		{
			this.SetText("Author", value);
		}

		public string GetSubject()
		{
			return this.GetText("Subject");
		}

		public void SetSubject(string value)
		{
			this.SetText("Subject", value);
		}

		public string GetKeywords()
		{
			return this.GetText("Keywords");
		}

		public void SetKeywords(string value)
		{
			this.SetText("Keywords", value);
		}

		public string GetCreator()
		{
			return this.GetText("Creator");
		}

		public void SetCreator(string value)
		{
			this.SetText("Creator", value);
		}

		public string GetProducer()
		{
			return this.GetText("Producer");
		}

		public void SetProducer(string value)
		{
			this.SetText("Producer", value);
		}

		public DateTime GetCreationDate()
		{
			// A missing entry, or one that is not a DateEntry, gives DateTime.MinValue.
			DateEntry date = PdfWriter.UnwrapObject(this["CreationDate"]) as DateEntry;
			return date == null ? DateTime.MinValue : date.GetEncodedBytes();
		}

		public void SetCreationDate(DateTime value)
		{
			this.SetElementByName("CreationDate", new DateEntry(value));
		}

		private string GetText(string key)
		{
			PdfString text = this.GetTypedElement(key);
			return text == null ? string.Empty : text.GetText();
		}

		private void SetText(string key, string value)
		{
			// A null or empty value is passed on as null rather than as an empty PdfString;
			// GetText returns an empty string either way.
			this.SetElementOrRemove(key, string.IsNullOrEmpty(value) ? null : new PdfString(value));
		}
	}
}
