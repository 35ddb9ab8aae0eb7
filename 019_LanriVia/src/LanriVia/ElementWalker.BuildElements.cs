/*
 * Creates the document-level elements a layout refers to: embedded files, stream and text
 * elements, destinations, links, annotations, pages, templates and actions. Several factories
 * check for null or empty arguments and register what they build with RegisterElement. Attachments
 * go through EmitPageElement, which creates a shared name tree of embedded files when needed and
 * stores it, wrapped, in Content().Secondary. In that method, isCompleted and contentStream decide
 * whether the tree is added to the output. Page builders call elementFactory and then
 * ProcessElement, and the static methods wrap their argument in an action object.
 */
using System;
using System.Drawing;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		private void EmitPageElement(FileSource file, string name, string key)
		{
			int id = 5;
			// A file and a non-empty name are required. Each failure throws with the message
			// DecodeString gives for index id.
			if (file == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", id));
			}
			if (name == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", id));
			}
			if (name == string.Empty)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", id));
			}
			// An existing name tree may be stored directly or inside a PageWrapper.
			object value = ResolveValue(Content().Secondary, RepeatingCanvasInPdfPageEventParams.DecodeString("", id), typeof(PageNavigator));
			PageNavigator navigator = null;
			if (value is PageNavigator)
			{
				navigator = value as PageNavigator;
			}
			else if (value is PageWrapper)
			{
				navigator = (object)(value as PageWrapper).Inner as PageNavigator;
			}
			if (navigator != null)
			{
				// If a tree exists while a content stream is set and isCompleted is still false,
				// the method returns before the file is embedded.
				if (contentStream != null && !isCompleted)
				{
					return;
				}
			}
			else
			{
				// When there is no tree yet, one is created, enabled, registered and stored
				// wrapped in Secondary under the same key.
				navigator = new PageNavigator();
				navigator.IsEnabled = true;
				RegisterElement((IPdfElement)navigator);
				PageWrapper wrapper = new PageWrapper(navigator);
				Content().Secondary.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", id), (IPdfElement)wrapper);
				// With a content stream, Secondary and Content are added as page objects. Content
				// also gets a wrapped reference to Secondary unless it already holds that name.
				if (contentStream != null)
				{
					contentStream.AddPageObject((IPdfElement)Content().Secondary);
					contentStream.AddPageObject((IPdfElement)Content());
					if (!Content().ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", id)))
					{
						PageWrapper namesWrapper = new PageWrapper(Content().Secondary);
						Content().SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", id), (IPdfElement)namesWrapper);
					}
				}
				// isCompleted is set once the tree is created, so later calls with a content
				// stream go on to embed their files.
				isCompleted = true;
			}
			RegisterElement((IPdfElement)file);
			// The description becomes the resource's key.
			ResourceNode resource = new ResourceNode(name, (ContentBuffer)file);
			resource.SetKey(key);
			RegisterElement((IPdfElement)resource);
			// The node name in the tree comes from NextIndent, not from the file name.
			string nodeName = this.NextIndent();
			navigator.AddNamedNode(nodeName, (IPdfElement)resource);
		}

		public IModeAccessor CreateStreamElement(CanvasContext context, RectangleF bounds, Stream stream, string name)
		{
			int num = 18;
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			if (stream == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			if (name == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			if (name == string.Empty)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			// The file and its resource are registered, but the returned RepeatingCanvas4 is not.
			FileSource file = new FileSource(stream);
			RegisterElement((IPdfElement)file);
			ResourceNode resource = new ResourceNode(name, (ContentBuffer)file);
			RegisterElement((IPdfElement)resource);
			return new RepeatingCanvas4(bounds, context, resource);
		}

		public IBaseProperties CreateTextElement(CanvasContext context, RectangleF bounds, string path)
		{
			int num = 0;
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			if (path == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			if (path.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			// The path is stored both as the resource name and as ResolvedPathValue. Only the
			// element is registered.
			ResourceNode resource = new ResourceNode(path);
			resource.ResolvedPathValue = path;
			RepeatingCanvasElement element = new RepeatingCanvasElement(bounds, context, resource);
			RegisterElement((IPdfElement)element);
			return element;
		}

		public NativeDestination CreatePositionedBox(DestinationType type, PointF location, CanvasContext context)
		{
			int num = 19;
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			// Only this method sets a destination type. WrapInBox leaves type and location at
			// PageDestination's defaults, and CreateBoxAt sets only the location.
			PageDestination destination = new PageDestination(context);
			destination.SetDestinationType(type);
			destination.SetLocation(location);
			return destination;
		}

		public NativeDestination WrapInBox(CanvasContext context)
		{
			int num = 3;
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			return new PageDestination(context);
		}

		public NativeDestination CreateBoxAt(CanvasContext context, PointF location)
		{
			int num = 12;
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			PageDestination destination = new PageDestination(context);
			destination.SetLocation(location);
			return destination;
		}

		public BoxedPageElement CreateDestinationLink(CanvasContext page, NativeDestination destination, RectangleF bounds)
		{
			return new BoxedPageElement(page, bounds, destination);
		}

		/// <summary>
		/// Writes the text of a drawn region of the page as invisible text over it, so the text can be selected and searched.
		/// </summary>
		public void AddCaption(CanvasContext page, RectangleF bounds, string text)
		{
			// Nothing is written for a missing page, empty text, or a box of zero or negative
			// height.
			if (page == null || text == null || text.Length == 0 || bounds.Height <= 0f)
			{
				return;
			}
			CanvasContent painter = page.GetPainter();
			RenderContext context = painter.CreateDefaultOptions();
			context.SetDivider((StrokeDefaults)3); // text rendering mode 3: neither filled nor stroked
			// A new CanvasProxy over the default font's page metrics gets the box height as its
			// line width.
			CanvasProxy font = new CanvasProxy(((CanvasProxy)this.GetDefaultFont()).GetPageMetrics());
			font.SetLineWidth(bounds.Height);
			painter.DrawTextCore(bounds, text, font, context, RectangleF.Empty);
		}

		public RepeatingCanvas7 CreateUriLink(CanvasContext page, RectangleF bounds, string uri)
		{
			return new RepeatingCanvas7(bounds, page, uri);
		}

		public TextAnnotation CreateTextAnnotation(CanvasContext page, RectangleF bounds, string text)
		{
			return new TextAnnotation(bounds, page, text);
		}

		/// <summary>Embeds the file in the document.</summary>
		public void AddFileAttachment(string file, string description)
		{
			// The attachment name is the file name without its directory.
			this.EmitPageElement(new FileSource(file), Path.GetFileName(file), description);
		}

		/// <summary>Embeds the content of the stream in the document under the given file name.</summary>
		public void AddStreamAttachment(Stream stream, string name, string description)
		{
			// Unlike AddFileAttachment, the caller supplies the name here.
			this.EmitPageElement(new FileSource(stream), name, description);
		}

		public CanvasContext BuildDefaultElement()
		{
			// Each builder gets a page from elementFactory and runs ProcessElement on it before
			// returning it.
			CanvasContext page = this.elementFactory.AddPage(this.Destination);
			this.ProcessElement(page);
			return page;
		}

		public CanvasContext BuildSizedElement(SizeF size, PageOrientation orientation, Thickness margins)
		{
			CanvasContext page = this.elementFactory.AddPageWithOrientation(size, orientation, margins);
			this.ProcessElement(page);
			return page;
		}

		public CanvasContext BuildIndexedElement(int index, SizeF size, PageOrientation orientation, Thickness margins)
		{
			// index is passed to InsertPage as the insertion position.
			CanvasContext page = this.elementFactory.InsertPage(index, size, orientation, margins);
			this.ProcessElement(page);
			return page;
		}

		public PdfTemplate GetRectangleBox(SizeF size)
		{
			// The size-only overloads place the box at the origin.
			return CreateRectangleBox(new RectangleF(PointF.Empty, size));
		}

		public PdfTemplate CreateRectangleBox(RectangleF bounds)
		{
			// ElementProxy is returned without registration, unlike the RepeatingCanvas in
			// WrapRectangleBox.
			return new ElementProxy(this, bounds);
		}

		public ElementGroup WrapSizeBox(SizeF size)
		{
			return WrapRectangleBox(new RectangleF(PointF.Empty, size));
		}

		public ElementGroup WrapRectangleBox(RectangleF bounds)
		{
			RepeatingCanvas canvas = new RepeatingCanvas(this, bounds);
			RegisterElement((IPdfElement)canvas);
			return canvas;
		}

		public static ITargetProvider CreateWrapper(NativeDestination destination)
		{
			// The static factories wrap their argument in a go-to, JavaScript, submit-form or
			// reset-form action.
			return new GoToAction(destination);
		}

		public static ScriptHandle CreateNamedObject(string script)
		{
			return new JavaScriptAction(script);
		}

		public static SubmitFormImpl CreateEmptyObject()
		{
			return new SubmitFormAction();
		}

		public static FormFieldCollection CreateNewObject()
		{
			return new ResetFormAction();
		}
	}
}
