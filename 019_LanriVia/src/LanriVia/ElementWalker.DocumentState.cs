/*
 * Manages the walker's lifetime and its shared element registry. InitializeState and
 * InitializeDefaults build the starting state for a new document. The factory helpers create
 * canvases and register each one once with Renderer(). AddChildDocument adopts another walker's
 * content section. DisposeResources tears everything down, then recursively disposes the
 * registered walkers and child walkers.
 */
using System;
using System.Drawing;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		public void DisposeResources()
		{
			// isClosed is set before any teardown, so a second call returns at once. This includes
			// a call that arrives back through a registered or child walker.
			if (this.isClosed)
			{
				return;
			}
			this.isClosed = true;
			if (this.contentStream != null)
			{
				this.contentStream.Dispose();
				this.contentStream = null;
			}
			if (this.outputStream != null)
			{
				// The stream is closed first; CloseOutputStream then only drops the reference.
				this.outputStream.Close();
				this.CloseOutputStream();
			}
			this.contentBuilder = null;
			this.canvasHost = null;
			this.resources = null;
			this.canvasState = null;
			this.content = null;
			this.annotationList = null;
			this.elementFactory = null;
			this.canvas = null;
			if (this.pageWriter != null)
			{
				this.pageWriter.Dispose();
				this.pageWriter = null;
			}
			// The renderer's canvas is disposed only when PageEvents was created and has a
			// renderer; pageEvents is cleared in every case.
			if (this.pageEvents != null && this.pageEvents.GetRenderer != null)
			{
				this.pageEvents.GetRenderer.GetCanvas().Dispose();
			}
			this.pageEvents = null;
			// Registered walkers are disposed only while hasPendingPages (exposed as IsReady) is
			// true. Each exception is swallowed so the remaining walkers are still disposed.
			if (this.hasPendingPages)
			{
				foreach (ElementWalker element in this.registeredElements)
				{
					try
					{
						if (element != null)
						{
							element.DisposeResources();
						}
					}
					catch
					{
					}
				}
			}
			this.registeredElements = null;
			foreach (ElementWalker child in this.childDocuments)
			{
				try
				{
					if (child != null)
					{
						child.DisposeResources();
					}
				}
				catch
				{
				}
			}
			this.childDocuments = null;
			GC.SuppressFinalize(this);
		}

		public void CloseOutputStream()
		{
			this.outputStream = null;
		}

		/// <summary>
		/// The prefix of the header string depends on three cases: IsEnabled with RepeatMode 0
		/// first, then any nonzero State, otherwise a default. A fixed suffix follows it.
		/// markerBytes is written between two further fixed strings.
		/// </summary>
		private void WriteContent(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			StringBuilder stringBuilder = new StringBuilder();
			if (this.IsEnabled() && this.RepeatMode() == 0)
			{
				stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			else if (this.State() != 0)
			{
				stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			else
			{
				stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			writer.WriteString(stringBuilder.ToString());
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			writer.WriteBytes(this.markerBytes);
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		private void InitializeState()
		{
			// Object numbering starts at 1 for a new document. canvasState is registered before
			// the page collection exists, and InitializeDefaults runs last.
			this.position = 1L;
			this.margins = Thickness.Zero;
			this.canvasState = new RepeatingCanvasHandler(this);
			this.RegisterElement(this.canvasState);
			this.elementFactory = new PageCollection(this);
			this.InitializeDefaults();
		}

		/// <summary>
		/// LoadFromStream also calls this after loading, so resources, content, encoding and Zoom
		/// are reset for loaded documents too.
		/// </summary>
		private void InitializeDefaults()
		{
			this.textEncoding = Encoding.ASCII;
			this.resources = new ElementCollection3(this);
			this.content = new ImageCollection(this);
			// Assigning through Zoom rather than the field also updates fontRegistry.
			this.Zoom = NativeCompressionMode.Default;
		}

		/// <summary>
		/// Digits in the GUID text are shifted to letters: char 103 is 'g', so '0' becomes 'g' and
		/// '9' becomes 'p'. For example, "3a" yields "ja". The text is appended after the prefix
		/// passed to the StringBuilder constructor.
		/// </summary>
		internal string GenerateId()
		{
			Guid guid = Guid.NewGuid();
			string text = guid.ToString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			StringBuilder stringBuilder = new StringBuilder(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c >= '0' && c <= '9')
				{
					c = (char)(103 + (c - 48));
				}
				stringBuilder.Append(c);
			}
			return stringBuilder.ToString();
		}

		internal void SetFontResources(CanvasProxy proxy)
		{
			if (proxy == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			this.fontResources = proxy;
		}

		internal RepeatingPageCanvas CreateElementBox(RectangleF bounds)
		{
			RepeatingPageCanvas pageCanvas = new RepeatingPageCanvas(this, bounds);
			this.RegisterElement(pageCanvas);
			return pageCanvas;
		}

		/// <summary>
		/// valueType is only checked for null; the lookup uses key alone.
		/// </summary>
		internal object ResolveValue(PdfDictionary dictionary, string key, Type valueType)
		{
			if (dictionary == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			if (key == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			if (key.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			if (valueType == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			return dictionary[key];
		}

		internal void RegisterElement(IPdfElement element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			// The Contains check keeps the renderer free of duplicates, so registering the same
			// element twice is harmless.
			if (!this.Renderer().Contains(element))
			{
				this.Renderer().Add2(element);
			}
		}

		internal PageCanvasBase CreateTextEncoder(EncodingKind kind)
		{
			PageCanvasBase pageCanvas = null;
			// Only EncodingKind.Layer creates a canvas; for any other kind null reaches
			// RegisterElement, which throws.
			if (kind == EncodingKind.Layer)
			{
				pageCanvas = new PageLayerCanvas();
			}
			this.RegisterElement(pageCanvas);
			return pageCanvas;
		}

		internal CanvasElementCollectionBase CreateImageEncoder(ImageKind kind)
		{
			CanvasElementCollectionBase elements = null;
			// Only ImageKind.Shading creates a collection; any other kind passes null to
			// RegisterElement, which throws.
			if (kind == ImageKind.Shading)
			{
				elements = new CanvasElementCollection();
			}
			this.RegisterElement(elements);
			return elements;
		}

		public void AddChildDocument(ElementWalker document)
		{
			ContentSection section = document.ContentWriter;
			// Reading ContentWriter can create the other walker's section. Sections with no
			// elements are ignored.
			if (section.ElementList().Count <= 0)
			{
				return;
			}
			// A page tree registers its callback even when this walker already has a content
			// builder.
			if (section is PdfPageTree)
			{
				(section as PdfPageTree).RegisterCallback(this);
			}
			// Only the first non-empty section adopted becomes this walker's contentBuilder.
			if (this.contentBuilder != null)
			{
				return;
			}
			(section as ElementFactory).RegisterWithHandler(this.Content());
			this.contentBuilder = section;
		}

		internal IPdfElement GetElement(IPdfElement element, bool resolve)
		{
			// An index of -1 is passed, unlike ConvertNodeAt, which supplies an explicit index.
			return this.ConvertNode(element, resolve, -1);
		}
	}
}
