/*
 * Collects PDF objects in the inherited list and serializes them to a stream as indirect objects,
 * letting a PdfWriter record offsets and emit the trailing document structure. WriteElements sets
 * encryption trailer entries first, writes each collected element through WriteElement, writes any
 * unfinished ElementRenderer batch, then adds identifier and page entries before
 * writer.WriteDocument. WriteElement turns each object into a reference through ResolveElement,
 * which can enqueue newly referenced objects through ProcessElement. While writer compression is
 * active, ordinary generation-0 objects are batched into an ElementRenderer instead of being
 * written directly. A replacements table redirects the targets of ContentElement objects before
 * their references are created.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml.XPath;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Security.Cryptography;

namespace LanriVia
{
	//-------------------------------------------------------------------
	internal class RepeatingCanvasRenderer3 : EntryListBase, IDisposable
	{
		/// <summary>
		/// Taken from the writer's current dictionary; WriteElement and the trailer helpers set its
		/// entries before the writer emits the document.
		/// </summary>
		private PdfDictionary trailer;
		private PdfPage2 page;
		private PdfWriter writer;
		private PdfContext context;
		/// <summary>
		/// Created lazily; maps an element, and for canvases each of its parent canvases, to the
		/// object that should be referenced instead.
		/// </summary>
		private Hashtable replacements;
		/// <summary>
		/// References already handled by WriteElement, so an element reached twice is written only
		/// once; created on first use.
		/// </summary>
		private ArrayList writtenReferences;
		/// <summary>
		/// The open batch of objects collected while compression is active; null when no batch is
		/// open.
		/// </summary>
		private ElementRenderer elementRenderer;
		/// <summary>
		/// Incremented once for each element that passes the skip and duplicate checks in
		/// WriteElement.
		/// </summary>
		private int objectCount = 1;		

		[System.Runtime.CompilerServices.SpecialName]
		internal PdfPage2 Page()
		{
			return page;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void AssignPage(PdfPage2 value)
		{
			// Page stays null only until a value is assigned, and WritePageEntry adds no entry in
			// that case.
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("⼷뱵ᴽ恿̵ऻ੹༻࿽ᅿ", 7)); 

			page = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsRenderPending()
		{
			// Reports the writer's compression flag, which decides whether WriteElement batches
			// objects or writes them directly.
			return writer.IsCompressionActive();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRenderPending(bool value)
		{
			writer.SetCompressionActive(value);
		}

		//--------------------------------------------------------------------
		public RepeatingCanvasRenderer3(PdfContext pdfContext)
		{
			if (pdfContext == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("⼷뱵ᴽ恿̵", 2));
			context = pdfContext;
			// This constructor creates its own writer and gives it the context; the other
			// constructor reuses the supplied writer without calling SetContext.
			writer = new PdfWriter();
			trailer = writer.CurrentDictionary();
			writer.SetContext(pdfContext);
		}

		//--------------------------------------------------------------------
		public RepeatingCanvasRenderer3(PdfContext pdfContext, PdfWriter pdfWriter)
		{
			if (pdfContext == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("⼷뱵ᴽ恿̵ऻ", 17));
			context = pdfContext;
			writer = pdfWriter;
			trailer = pdfWriter.CurrentDictionary();
		}


		//------------------------------------------------------------------------
		public void Dispose()
		{
			// Only readers that report no more data are disposed here; readers with data left are
			// dropped from the list without disposal.
			for(int i = 0; i < Count; i++)
			{
				Object item = GetItem(i);
				if(item is IDocumentReader)
				{
					IDocumentReader reader = (IDocumentReader)item;
					if(reader.HasMore() == false)
						reader.Dispose();
				}
			}
			
			Clear();
		}	
							
		//------------------------------------------------------------------------
		public void WriteElements(FilteredStreamWriter stream)
		{
			if(stream == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("⾷帣⧵楧", 18));
			
			// Resolving the encryption object here adds it to the list before enumeration starts.
			WriteEncryptionEntries();
			CollectionEnumerator it = CreateEnumerator();
			try
			{
				while(it.MoveNext())
				{
					IPdfObject element = it.CurrentElement();
					WriteElement(element, stream);
				}
			}
			finally
			{
				IDisposable disposable = (object)it as IDisposable;
				if(disposable != null)
				{
					disposable.Dispose();
				}
			}

			// AddToRenderer hands a batch over only at 100 entries, so a smaller leftover batch is
			// written here.
			if(elementRenderer != null)
				WriteElement((IPdfObject)elementRenderer, stream);

			// The identifier entry, then the page entry, must be in the trailer before the writer
			// emits the document.
			WriteIdentifierEntry();
			WritePageEntry();
			writer.WriteDocument(stream);
		}
			
		//------------------------------------------------------------------------
		public void RenderElement(IPdfObject element, IPdfObject target)
		{
			writer.LinkObjects(element, target);
		}

		//------------------------------------------------------------------------
		public override void ProcessElement(IPdfObject element)
		{
			if(element == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			// The inner object is stored rather than its ContainerBlock, so the Contains check
			// sees the same object that ResolveElement passes in.
			if(element is ContainerBlock)
				element = ((ContainerBlock)element).GetInner();

			if(Contains(element))
				return;
				
			base.ProcessElement(element);
		}

		//------------------------------------------------------------------
		internal void WriteElement(IPdfObject element, FilteredStreamWriter stream)
		{
			if(stream == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			if(element == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("⢷ר", 4));

			// A reader that still has data is skipped, as is an encryption object with no
			// passwords.
			if(element is IDocumentReader && ((IDocumentReader)element).HasMore())
				return;

			if(element is PdfEncryption && !((PdfEncryption)element).HasPasswords())
				return;

			if(writtenReferences == null)
				writtenReferences = new ArrayList();

			// Resolving can enqueue further objects, and duplicates are detected by reference
			// rather than by element.
			ScalarElement reference = ResolveElement(element);
			if(writtenReferences.Contains(reference))
				return;

			writtenReferences.Add(reference);

			if(element is RepeatingCanvasHandler)
			{
				// A RepeatingCanvasHandler gets its reference stored in the trailer, and in None2
				// or Compact box mode also a pair of random identifier strings.
				trailer.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), (IPdfObject)reference);
				if(context.GetBoxMode() == BoxMode.None2 || context.GetBoxMode() == BoxMode.Compact)
					trailer.AddEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), (IPdfObject)CreateIdentifier());
			}

			context.RegisterReference(reference);

			// Written directly when the element is one of these types, when compression is off, or
			// when its generation is non-zero; for example, a plain generation-0 object with
			// compression on goes to the batch instead.
			if(element is ContentBase || element is PdfEncryption || element is RepeatingCanvasHandler || element is DocumentSerializer
				|| !writer.IsCompressionActive() || reference.GetGeneration() != 0)
			{
				// The stream position is registered before writing so the recorded offset points
				// at the start of the object.
				writer.RegisterEntry(stream.GetPosition(), reference);
				WriteIndirectObject(element, reference, stream);
				// Once the batch itself has been written, the field is cleared so the next
				// AddToRenderer starts a new batch.
				if((object)element == (object)elementRenderer)
					elementRenderer = null;
			}
			else
			{
				AddToRenderer(element, reference);
			}

			objectCount++;

			// A RepeatingCanvas5 writes further output to the stream after its own object.
			if(element is RepeatingCanvas5)
				((RepeatingCanvas5)element).RenderWith(stream);
		}
		
		//------------------------------------------------------------------------
		private void AddToRenderer(IPdfObject element, ScalarElement reference)
		{			
			if(elementRenderer == null)
				elementRenderer = new ElementRenderer(context);
			
			elementRenderer.GetCount();
			// The batch is registered with the writer as the source for this reference before the
			// element is added to it.
			writer.RegisterSource(elementRenderer, reference);				
			elementRenderer.Add(element, reference);

			// Adding the 100th element hands the batch to ProcessElement as an ordinary object and
			// resets the field, so the next object opens a new batch.
			if(elementRenderer.GetCount() >= 100)
			{
				ProcessElement(elementRenderer);
				elementRenderer = null;
			}
		}
		
		//------------------------------------------------------------------------
		private void WriteIndirectObject(IPdfObject element, ScalarElement reference, FilteredStreamWriter stream)
		{
			// Writes the object number and generation as invariant-culture text, with fixed text
			// around them, ahead of the body.
			stream.WriteText(reference.GetObjectNumber().ToString(CultureInfo.InvariantCulture));
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
			stream.WriteText(reference.GetGeneration().ToString(CultureInfo.InvariantCulture));
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
			
			// Box mode, cipher and loaded state are copied from the context so the element writes
			// its body under the current settings.
			element.SetBoxMode(context.GetBoxMode());
			element.SetCipher(context.GetCipher());
			element.SetLoaded(context.IsLoaded());
			
			element.WriteObject(stream);
			
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
			stream.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘄", 2));
		}

		//------------------------------------------------------------------------
		internal ScalarElement ResolveElement(IPdfObject element)
		{
			bool deferred = false;
			// A ContentElement that differs from null stands for its target, which is first
			// redirected through the replacement table; its deferred flag then decides whether a
			// new target is enqueued.
			if(element is ContentElement)
			{
				ContentElement PdfOpenTypeFontPackage = (ContentElement)element;
				if(ContentElement.Differs(PdfOpenTypeFontPackage, null))
				{
					element = PdfOpenTypeFontPackage.GetTarget();
					element = LookupElement(element);
					deferred = PdfOpenTypeFontPackage.IsDeferred();
				}
			}

			if(element is ContainerBlock)
			{
				element = ((ContainerBlock)element).GetInner();
			}
			
			bool element_added_to_page = false;
			// The writer reports whether the reference is new; only a new, non-deferred element is
			// added to the list through ProcessElement.
			ScalarElement reference = writer.GetOrCreateReference(element, out element_added_to_page);
			if(element_added_to_page == true && deferred == false)
				ProcessElement(element);
				
			return reference;
		}

		//-------------------------------------------------------------------
		internal void RegisterElement(IPdfObject element, IPdfObject replacement)
		{
			if(replacements == null)
				replacements = new Hashtable();
			
			replacements[element] = replacement;

			RepeatingCanvas5 canvas = element as RepeatingCanvas5;
			// Walks up every parent canvas and maps each to the same replacement, so a lookup on
			// any ancestor is redirected too.
			while(canvas != null && canvas.GetParentCanvas() != null)
			{
				canvas = canvas.GetParentCanvas();
				replacements[canvas] = replacement;
			}
		}

		//-------------------------------------------------------------------
		internal IPdfObject LookupElement(IPdfObject element)
		{
			if(replacements == null)
				replacements = new Hashtable();

			IPdfObject replacement = replacements[element] as IPdfObject;
			// An element with no mapping is returned unchanged.
			if(replacement == null)
				replacement = element;

			return replacement;
		}

		//------------------------------------------------------------------
		private void WriteEncryptionEntries()
		{
			ElementStyle2 style = context.GetStyle();
			// Encryption entries are added only when the context style is attached.
			if(style.IsAttached())
			{
				ScalarElement reference = ResolveElement((IPdfObject)style.Children());
				trailer.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘩", 9), (IPdfObject)reference);
				trailer.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘩", 9), (IPdfObject)style.Children().GetCryptMethod());
			}
		}

		//------------------------------------------------------------------
		private void WriteIdentifierEntry()
		{
			ElementStyle2 style = context.GetStyle();
			if(style.IsAttached())
			{
				trailer.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘩", 13), (IPdfObject)style.Children().GetCryptMethod());
			}
		}
	        			
		//------------------------------------------------------------------
		private ElementList CreateIdentifier()
		{
			// Builds a two-element array of 16-byte strings taken from a cryptographic random
			// generator; the generator is disposed when the using block ends.
			using(RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				PdfString PdfArrayOfSimplePdfValues = new PdfString(CreateRandomBytes(random));
				PdfString PdfArrayOfSimplePdfValues1 = new PdfString(CreateRandomBytes(random));
				PdfArrayOfSimplePdfValues.IsParsed = false;
				PdfArrayOfSimplePdfValues1.IsParsed = false;
				ElementList PdfArrayOfPdfValuesContainers = new ElementList();
				PdfArrayOfPdfValuesContainers.Add((IPdfObject)PdfArrayOfSimplePdfValues);
				PdfArrayOfPdfValuesContainers.Add((IPdfObject)PdfArrayOfSimplePdfValues1);
				return PdfArrayOfPdfValuesContainers;
			}
		}
			
		//------------------------------------------------------------------
		private byte[] CreateRandomBytes(RandomNumberGenerator random)
		{
			byte[] array = new byte[16];
			random.GetBytes(array);
			
			return array;
		}
		
		//------------------------------------------------------------------
		private void WritePageEntry()
		{
			if(Page() != null)
			{
				// The page is resolved like any other object, so it is also enqueued if it has no
				// reference yet.
				ScalarElement reference = ResolveElement((IPdfObject)((object)page as PageTemplate));
				trailer.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("蘬", 12), (IPdfObject)reference);
			}
		}
	}
}
