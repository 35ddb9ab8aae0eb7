using System;

namespace LanriVia
{
	/// <summary>
	/// An element holding a title, a body and a child element that are written to a PDF stream.
	/// </summary>
	[Serializable()]
	internal class LayoutResult : IPdfElement, IDisposable
	{
		/// <summary>
		/// Child element to write
		/// </summary>
		private IPdfElement element;

		/// <summary>
		/// Is true when object has been disposed
		/// </summary>
		private bool disposed = false;

		private ColorMode style;

		public ColorMode Style() { return this.style; }
		public void Style(ColorMode value) { this.style = value; }

		private bool enabled = true;

		public bool Enabled() { return this.enabled; }
		public void Enabled(bool value) { this.enabled = value; }

		private ColorSpaceKind layout;

		public ColorSpaceKind Layout() { return this.layout; }
		public void Layout(ColorSpaceKind value) { this.layout = value; }

		/// <summary>
		/// Gets the child element
		/// </summary>
		public IPdfElement Element() { return this.element; }

		/// <summary>
		/// Sets the child element
		/// </summary>
		/// <param name="value">The child element</param>
		public void Element(IPdfElement value)
		{
			if (this.element != value)
			{
				this.element = value;
			}
		}

		/// <summary>
		/// Gets the body of this object
		/// </summary>
		public string Body() { return this.body; }

		/// <summary>
		/// Sets the body of this object
		/// </summary>
		/// <param name="value">The body value</param>
		public void Body(string value)
		{
			if (this.body != value)
			{
				this.body = value;
			}
		}

		/// <summary>
		/// Gets the title of this object
		/// </summary>
		public string Title() { return this.title; }

		/// <summary>
		/// Sets the title of this object
		/// </summary>
		/// <param name="value">The title value</param>
		public void Title(string value)
		{
			if (this.title != value)
			{
				this.title = value;
			}
		}

		/// <summary>
		/// The title
		/// </summary>
		private string title = String.Empty;

		/// <summary>
		/// The body
		/// </summary>
		private string body = String.Empty;

		/// <summary>
		/// Default constructor
		/// </summary>
		public LayoutResult()
		{

		}

		/// <summary>
		/// Creates an object with the given title, child element and body
		/// </summary>
		/// <param name="title">The title</param>
		/// <param name="element">The child element</param>
		/// <param name="body">The body</param>
		public LayoutResult(
				string title,
				IPdfElement element,
				string body
			)
			: this()
		{
			this.Title(title);
			this.Element(element);
			this.Body(body);
		}

		/// <summary>
		/// Used to clean up resources
		/// </summary>
		#region IDisposable Members
		public void Dispose()
		{
			if (!this.disposed)
			{
				if (this.element is IDisposable)
				{
					((IDisposable)this.element).Dispose();
					this.element = null;
				}
				if (this.title != null)
				{
					this.title = null;
				}
				if (this.body != null)
				{
					this.body = null;
				}
				this.disposed = true;
			}
		}
		#endregion //IDisposable Members

		/// <summary>
		/// Writes this object to a stream writer.
		/// </summary>
		/// <param name="writer">The object to write this object to</param>
		public void WriteTo(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			else
			{
				if (this.Title() != null && this.Title().Length > 0)
				{
					writer.WriteString(this.Title());
					writer.WriteString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				}
				if (this.Element() != null) 
				{
					this.Element().WriteTo(writer);
				}
				if (this.Body() != null && this.Body().Length > 0)
				{
					writer.WriteString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
					writer.WriteString(this.Body());
				}
			}
		}
	}
}
