/*
 * Holds the walker's state and exposes it through properties. Most getters create their backing
 * object on first read, with this walker as its owner. The page-tree, content and canvas-host
 * getters also hand Content() to contentStream when a loaded document is present. LoadFromStream
 * may fill several of these fields from the file beforehand, in which case the getters return the
 * loaded objects. Page-created handlers are added and removed with lock-free compare-exchange
 * loops.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		private RepeatingCanvasPageEvent2 canvas;

		private DecoderStatus fontRegistry;

		private CanvasContainer canvasHost;

		private CanvasProxy fontResources;

		private PageCollection elementFactory;

		private ElementCollection3 resources;

		private ImageCollection content;

		private PropertyNode annotationList;

		/// <summary>
		/// Next object number: 1 for a new document, the file's object count after loading.
		/// </summary>
		private long position;

		private RepeatingCanvasHandler canvasState;

		private Encoding textEncoding;

		private PdfReference colorSpaces;

		/// <summary>
		/// Backing value for Zoom; fontRegistry is kept in step with it by the setter.
		/// </summary>
		private NativeCompressionMode cellStyle;

		private RepeatingCanvasRenderer pageWriter;

		private ContentSection contentBuilder;

		private CanvasGroup metadata;

		private FontScope eventBinder;

		private StyledElement pageEvents;

		private Stream outputStream;

		private PdfWriter contentStream;

		private bool isClosed;

		private string fileName;

		private bool isDirty;

		private CanvasBinding resourceRef;

		private bool active;

		private bool isCollapsed;

		private bool isEncrypted;

		private ColorMode repeatMode;

		private ColorSpaceKind images;

		private bool isCompleted;

		/// <summary>
		/// Gates whether DisposeResources disposes registeredElements.
		/// </summary>
		private bool hasPendingPages;

		private bool isFinal;

		public int CurrentPage;

		private bool isEnabled;

		/// <summary>
		/// Invoked by LayoutElements once for each page it creates.
		/// </summary>
		private NativePageHandler childCreatedHandler;

		private EntryReader target;

		private SignatureField processedHandler;

		private CryptFilter contextHandler;

		private LinkCollection pageEndHandlers;

		private LinkCollection endHandler;

		public void AddPageEventHandler(NativePageHandler handler)
		{
			NativePageHandler current = childCreatedHandler;
			NativePageHandler previous;
			// The combined delegate is published only if the field still holds the value read.
			// Otherwise CompareExchange returns the newer value and the loop retries with it, so
			// concurrent additions are not lost.
			do
			{
				previous = current;
				NativePageHandler combined = (NativePageHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref childCreatedHandler, combined, previous);
			}
			while ((object)current != previous);
		}

		public void RemovePageEventHandler(NativePageHandler handler)
		{
			NativePageHandler current = childCreatedHandler;
			NativePageHandler previous;
			do
			{
				// Same retry loop as adding; removing a handler that is not in the list leaves the
				// field unchanged.
				previous = current;
				NativePageHandler reduced = (NativePageHandler)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref childCreatedHandler, reduced, previous);
			}
			while ((object)current != previous);
		}

		public EntryReader Target
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
			}
		}

		public bool FontsActive
		{
			get
			{
				return isEnabled;
			}
			set
			{
				isEnabled = value;
			}
		}

		public CanvasBinding ResourceRef
		{
			get
			{
				if (resourceRef == null)
				{
					resourceRef = new CanvasBinding(this);
				}
				return resourceRef;
			}
		}

		public CanvasGroup Metadata
		{
			get
			{
				if (metadata == null)
				{
					metadata = new CanvasGroup(this);
				}
				return metadata;
			}
		}

		public ContentSection ContentWriter
		{
			get
			{
				// LoadFromStream sets contentBuilder to a PdfPageTree when the file has a page
				// root, so a new ElementFactory is made only when none exists.
				if (contentBuilder == null)
				{
					contentBuilder = new ElementFactory(this, Content());
					if (contentStream != null)
					{
						contentStream.AddPageObject((IPdfElement)Content());
					}
				}
				return contentBuilder;
			}
		}

		public Thickness Destination
		{
			get
			{
				return margins;
			}
			set
			{
				if (margins != value)
				{
					margins = value;
				}
			}
		}

		public ArrayList PendingItems
		{
			get
			{
				return registeredElements;
			}
		}

		public bool IsReady
		{
			get
			{
				return hasPendingPages;
			}
			set
			{
				hasPendingPages = value;
			}
		}

		public bool IsFinal
		{
			set
			{
				isFinal = value;
			}
		}

		public IPageEventHandler PageTree
		{
			get
			{
				// LoadFromStream may already have built canvas from the file's catalog entry;
				// otherwise a new one is created and registered here.
				if (canvas == null)
				{
					canvas = new RepeatingCanvasPageEvent2(Content());
					RegisterElement((IPdfElement)canvas);
					if (contentStream != null)
					{
						contentStream.AddPageObject((IPdfElement)Content());
					}
				}
				return canvas;
			}
		}

		public bool HasChanges
		{
			get
			{
				return applyDefaults;
			}
			set
			{
				applyDefaults = value;
			}
		}

		public int PageCount
		{
			get
			{
				return limit;
			}
			set
			{
				limit = value;
			}
		}

		public NativeCompressionMode Zoom
		{
			get
			{
				return cellStyle;
			}
			set
			{
				// An unchanged value returns early. None maps fontRegistry to Plain, and every
				// other mode maps it to Compressed.
				if (cellStyle == value)
				{
					return;
				}
				cellStyle = value;
				if (cellStyle == NativeCompressionMode.None)
				{
					fontRegistry = DecoderStatus.Plain;
				}
				else
				{
					fontRegistry = DecoderStatus.Compressed;
				}
			}
		}

		public FontScope Outlines
		{
			get
			{
				if (eventBinder == null)
				{
					eventBinder = new FontScope(this);
				}
				return eventBinder;
			}
		}

		public StyledElement PageEvents
		{
			get
			{
				if (pageEvents == null)
				{
					pageEvents = new StyledElement(this);
				}
				return pageEvents;
			}
		}

		public CanvasContainer GetCanvasHost()
		{
			if (canvasHost == null)
			{
				bool loaded = false;
				// For a loaded document, an existing catalog entry is parsed first. A missing
				// entry or any exception during parsing falls through to creating a new host.
				if (isCollapsed)
				{
					try
					{
						if (Content().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)))
						{
							PdfDictionary dictionary = PdfWriter.UnwrapObject(Content()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)]) as PdfDictionary;
							if (dictionary != null)
							{
								RepeatingElement3 element = new RepeatingElement3(dictionary, contentStream);
								element.Parse();
								canvasHost = element.Content();
								((RepeatingCanvas5)element).SetIsEnabled(true);
								// The raw dictionary and its parsed element are both handed to
								// MergeElements, as LoadFromStream does for the catalog.
								Renderer().MergeElements((IPdfElement)dictionary, (IPdfElement)element);
								contentStream.AddPageObject((IPdfElement)element);
								loaded = true;
							}
						}
					}
					catch
					{
					}
				}
				if (!loaded)
				{
					// The new canvas and its PageList reference each other through SetContent, and
					// the canvas is registered with the renderer.
					RepeatingCanvas5 repeatingCanvas = new RepeatingCanvas5(Content());
					canvasHost = new PageList(repeatingCanvas);
					repeatingCanvas.SetContent(canvasHost);
					RegisterElement((IPdfElement)repeatingCanvas);
					if (contentStream != null)
					{
						contentStream.AddPageObject((IPdfElement)Content());
					}
				}
			}
			return canvasHost;
		}

		public CanvasContext GetLastPageReference()
		{
			// An empty collection gets a default page first, so the index is never -1; with 3
			// pages the result is Pages[2].
			if (Pages.Count == 0)
			{
				BuildDefaultElement();
			}
			return Pages[Pages.Count - 1];
		}

		public FontHandle GetDefaultFont()
		{
			// Adding Helvetica does not assign fontResources here; the return value is whatever
			// the field holds after the call.
			if (fontResources == null)
			{
				Resources.AddPrimitive(BuiltInFont.Helvetica);
			}
			return fontResources;
		}

		public PageCollection Pages
		{
			get
			{
				return elementFactory;
			}
		}

		public ElementCollection3 Resources
		{
			get
			{
				return resources;
			}
		}
	}
}
