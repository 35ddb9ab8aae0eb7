/*
 * Holds settings and collections that a caller fills in before an HTML-to-PDF conversion, plus a
 * read-only result describing the loaded HTML. The attribute and POST field collections each wrap
 * a NameValueCollection: values go in through an Add method and come out as new wrapper objects
 * through an index, which their private enumerators also use. The table-of-contents class queues
 * PDF documents, files or streams, each with its header and footer flags, in the order the insert
 * methods are called.
 */
namespace DradaVexPdf
{
	using System;
	using System.Drawing.Printing;
	using System.Runtime.InteropServices;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.IO;
	using System.Security.Cryptography.X509Certificates;
	using System.Net.Security;
	using System.Reflection.Emit;

	/// <summary>
	/// Represents the collection of an HTML element attributes and values for the HTML to PDF conversion
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class HtmlElementAttributesCollection : IEnumerable
	{
		/// <summary>
		/// Gets the element attributes count
		/// </summary>
		public int Count 
		{ 
			get 
			{ 
				// This counts distinct names rather than Add calls, because the collection merges
				// values added under the same name.
				return m.Count;
			}
		}
		
		/// <summary>
		/// Clears the element attributes
		/// </summary>
		public void Clear() 
		{ 
			m.Clear();
		}
		
		/// <summary>
		/// Gets an HTML element attributes enumerator
		/// </summary>
		/// <returns>HTML element attributes enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return new HtmlElementAttributesEnumerator(this);
		}
		
		/// <summary>
		/// Adds an HTML element attributes
		/// </summary>
		/// <param name="attributeName">attribute name</param>
		/// <param name="attributeValue">attribute value</param>
		public void AddAttribute(string attributeName, string attributeValue) 
		{
			// A null name or value is dropped silently and no exception is thrown, but empty
			// strings are accepted.
			if (attributeName == null || attributeValue == null) 
			{
				return;
			}
			// NameValueCollection.Add appends to an existing name, and names are compared without
			// regard to case by default. For example, adding "class"="a" and then "Class"="b"
			// leaves Count at 1, and that attribute's value reads as "a,b".
			m.Add(attributeName, attributeValue);
		}

		/// <summary>
		/// Each name keeps the position where it was first added, which is the position the index
		/// and the enumerator use.
		/// </summary>
		private System.Collections.Specialized.NameValueCollection m = new System.Collections.Specialized.NameValueCollection();
		/// <summary>
		/// Gets an HTML element attribute from the collection by index
		/// </summary>
		public HtmlElementAttribute this[int index]
		{
			get
			{
				// An index out of range returns null instead of throwing, so reading the
				// enumerator's Current before MoveNext or after the end also gives null.
				if (index < 0 || index >= m.Count)
				{
					return null;
				}
				string name = m.Keys[index];
				
				string value = m[name];
				// A new HtmlElementAttribute is built on every read, so changing the returned
				// object does not change the collection.
				return new HtmlElementAttribute(name, value);
			}
		}

		/// <summary>
		/// The enumerator reads the live collection through its index rather than a snapshot.
		/// Calling Clear during enumeration therefore ends the loop without an exception.
		/// </summary>
		private class HtmlElementAttributesEnumerator : System.Collections.IEnumerator
		{
			private HtmlElementAttributesCollection c;
			private int i = -1;

			public HtmlElementAttributesEnumerator(HtmlElementAttributesCollection collection)
			{
				this.c = collection;
			}

			public bool MoveNext()
			{
				// The position is advanced even past the end. With a Count of 2, successive calls
				// give 0 (true), 1 (true) and 2 (false).
				i++;
				return i < c.Count;
			}
			public void Reset()
			{
				this.i = -1;
			}
			public object Current
			{
				get
				{
					return c[this.i];
				}
			}
		}
	}

	/// <summary>
    /// Represents information about HTML loaded for the conversion 
    /// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class HtmlLoadedParams
	{
		private int w;
		private int h;
		private float wf;
		private float hf;
		/// <summary>
		/// Only the library can create this object, and no member changes the four values after
		/// construction.
		/// </summary>
		internal HtmlLoadedParams(int wi, int he, float wp, float hp)
		{
			this.w = wi;
			this.h = he;
			this.wf = wp;
			this.hf = hp;
		}
		/// <summary>
		/// The HTML content width in pixels at current conversion quality
		/// </summary>
		public int HtmlWidthPx
		{
			get
			{ 
				return w;
			}
		}
		/// <summary>
		/// The HTML content height in pixels at current conversion quality
		/// </summary>
		public int HtmlHeightPx
		{
			get
			{ 
				return h;
			}
		}
		/// <summary>
		/// The HTML content width in points
		/// </summary>
		public float HtmlWidthPoints
		{
			get
			{ 
				return wf;
			}
		}
		/// <summary>
		/// The HTML content height in points
		/// </summary>
		public float HtmlHeightPoints
		{
			get
			{ 
				return hf;
			}
		}
	}
	
	/// <summary>
	/// Represents an HTTP POST field with a name and a value
	/// </summary>
	public class HttpPostField
	{
		private string f_N;
		private string f_V;
		
		/// <summary>
		/// Creates a new instance of HttpPostField
		/// </summary>
		public HttpPostField()
		{
			// The default constructor starts with empty strings. The two-argument constructor and
			// the setters store whatever they are given, including null, which AddPostField would
			// reject.
			f_N = string.Empty;
			f_V = string.Empty;
		}
		
		/// <summary>
		/// Creates a new instance of HttpPostField
		/// </summary>
		/// <param name="postFieldName">post field name</param>
		/// <param name="postFieldValue">post field value</param>
		public HttpPostField(string postFieldName, string postFieldValue)
		{
			this.f_N = postFieldName; 
			this.f_V = postFieldValue; 
		}

		/// <summary>
		/// Gets or sets the field name
		/// </summary>
		public string Name
		{
			get 
			{
				return f_N;
			}
			set 
			{ 
				f_N = value;
			}
		}
		/// <summary>
		/// Gets or sets the field value
		/// </summary>
		public string Value
		{
			get 
			{
				return f_V;
			}
			set 
			{ 
				f_V = value;
			}
		}
		
	}
	
	/// <summary>
	/// Represents a collection of an HTTP POST fields for the HTML to PDF conversion
	/// </summary>
	public class HttpPostFieldsCollection : IEnumerable
	{
		/// <summary>
		/// Gets the post fields count
		/// </summary>
		public int Count 
		{ 
			get 
			{ 
				// As with the attributes, this counts distinct names, so repeated AddPostField
				// calls with the same name do not raise it.
				return v.Count;
			}
		}
		
		/// <summary>
		/// Clears the post fields
		/// </summary>
		public void Clear() 
		{ 
			v.Clear();
		}
		
		/// <summary>
		/// Gets a HTTP POST fields enumerator
		/// </summary>
		/// <returns>HTTP POST fields enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return new HttpPostFieldsEnumerator(this);
		}
		
		/// <summary>
		/// Adds an HTTP POST field
		/// </summary>
		/// <param name="postFieldName">post field name</param>
		/// <param name="postFieldValue">post field value</param>
		public void AddPostField(string postFieldName, string postFieldValue) 
		{
			// A null name or value is ignored without error, while empty strings are kept.
			if (postFieldName == null || postFieldValue == null) 
			{
				return;
			}
			// A repeated name is merged without regard to case. For example, "id"="1" followed by
			// "ID"="2" yields one field whose Value is "1,2".
			v.Add(postFieldName, postFieldValue);
		}

		private System.Collections.Specialized.NameValueCollection v = new System.Collections.Specialized.NameValueCollection();
		
		/// <summary>
		/// Gets an HTTP POST field from the collection by index
		/// </summary>
		public HttpPostField this[int index]
		{
			get
			{
				if (index < 0 || index >= v.Count)
				{
					return null;
				}
				string name = v.Keys[index];
				
				string value = v[name];
				// A fresh HttpPostField is returned on every read, so setting its Name or Value
				// does not write back to the collection.
				return new HttpPostField(name, value);
			}
		}

		/// <summary>
		/// This enumerator works like the attribute enumerator: it reads the live collection by
		/// index, and Current is null outside the valid range.
		/// </summary>
		private class HttpPostFieldsEnumerator : System.Collections.IEnumerator
		{
			private HttpPostFieldsCollection c;
			private int i = -1;

			public HttpPostFieldsEnumerator(HttpPostFieldsCollection collection)
			{
				this.c = collection;
			}

			public bool MoveNext()
			{
				i++;
				return i < c.Count;
			}
			public void Reset()
			{
				this.i = -1;
			}
			public object Current
			{
				get
				{
					return c[this.i];
				}
			}
		}
	}
	/// <summary>
	/// Represents the table of contents options of a PDF document, including the additional PDF documents to be inserted before the generated table of contents
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocTableOfContents : PdfTableOfContents
	{
		/// <summary>
		/// Inserts a pdf document at the end of document as an additional document
		/// All additional documents will be inserted before the generated toc
		/// </summary>
		/// <param name="pdfDocument">pdf document object</param>
		/// <param name="applyHeaderFooter">if header footer must be created for this pdf document as well</param>
		/// <param name="applyHeaderInFirstPage">if header must be created for the first page of this pdf document</param>
        /// <param name="applyFooterInFirstPage">if footer must be created for the first page of this pdf document</param>
		public void InsertPdfDocumentBefore(PdfDocument pdfDocument, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			// A null document is ignored and nothing is queued.
			if (pdfDocument == null)
			{
				return;
			}
			// Each queued entry is a four-item ArrayList: the source, the effective header/footer
			// flag, the first-page header flag and the first-page footer flag. The type of item 0
			// (PdfDocument, string or Stream) is the only thing that tells the three insert
			// methods' entries apart.
			ArrayList al = new ArrayList();
			al.Add(pdfDocument);
			// ExclusivePageNumbering is read now, not later. When it is true the stored flag is
			// false whatever the caller passed, and changing ExclusivePageNumbering afterwards
			// does not alter entries already queued.
			al.Add(applyHeaderFooter && !ExclusivePageNumbering);
			al.Add(applyHeaderInFirstPage);
			al.Add(applyFooterInFirstPage);
			// Entries are appended, so they keep the order of the insert calls across all three
			// methods.
			additionalDocuments.Add(al);
		}
		
		/// <summary>
		/// Inserts a pdf document at the end of document as an additional document
		/// All additional documents will be inserted before the generated toc
		/// </summary>
		/// <param name="pdfFile">pdf saved file name</param>
		/// <param name="applyHeaderFooter">if header footer must be created for this pdf document as well</param>
		/// <param name="applyHeaderInFirstPage">if header must be created for the first page of this pdf document</param>
        /// <param name="applyFooterInFirstPage">if footer must be created for the first page of this pdf document</param>
        public void InsertPdfFileBefore(string pdfFile, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			// Only null is rejected here; an empty or nonexistent file name is still queued.
			if (pdfFile == null)
			{
				return;
			}
			ArrayList al = new ArrayList();
			al.Add(pdfFile);
			al.Add(applyHeaderFooter && !ExclusivePageNumbering);
			al.Add(applyHeaderInFirstPage);
			al.Add(applyFooterInFirstPage);
			additionalDocuments.Add(al);
		}

		/// <summary>
		/// Inserts a pdf document at the end of document as an additional document
		/// All additional documents will be inserted before the generated toc
		/// </summary>
		/// <param name="pdfStream">pdf stream</param>
		/// <param name="applyHeaderFooter">if header footer must be created for this pdf document as well</param>
		/// <param name="applyHeaderInFirstPage">if header must be created for the first page of this pdf document</param>
        /// <param name="applyFooterInFirstPage">if footer must be created for the first page of this pdf document</param>
        public void InsertPdfStreamBefore(System.IO.Stream pdfStream, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			if (pdfStream == null)
			{
				return;
			}
			ArrayList al = new ArrayList();
			// Only the stream reference is stored here, and the stream is not read at this point.
			al.Add(pdfStream);
			al.Add(applyHeaderFooter && !ExclusivePageNumbering);
			al.Add(applyHeaderInFirstPage);
			al.Add(applyFooterInFirstPage);
			additionalDocuments.Add(al);
		}
		
		/// <summary>
		/// Set to true by default to close the additional pdf documents to free unused resources, false to keep the resources for further processing
		/// </summary>
		public bool CloseAdditionalDocuments
		{
			get 
			{ 
				return c;
			}
			set 
			{ 
				c = value;
			}
		}
		
		/// <summary>
		/// If NewSectionForEachHtml is set to true, each HTML string or file will be converted to a separate document for a pdf section.
		/// The default value is true.
		/// </summary>
		public bool NewSectionForEachHtml
		{
			get 
			{ 
				return s;
			}
			set 
			{ 
				s = value;
			}
		}
		/// <summary>
		/// All three insert methods append to this shared list, and nothing in this class removes
		/// entries from it.
		/// </summary>
		internal System.Collections.ArrayList additionalDocuments = new System.Collections.ArrayList();
		/// <summary>
		/// Both options default to true until a caller sets them.
		/// </summary>
		private bool c = true;
		private bool s = true;
	}
	
}
