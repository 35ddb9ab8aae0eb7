/*
 * Wraps a document's native page store and two kinds of PDF action behind a COM-visible API. Every
 * page member reaches the store through document.nativeDocument.mm() and wraps each returned
 * AnnotationParent handle with PdfPage.Create, passing the owning document. Any exception thrown
 * inside a guarded native call is replaced by a new DradaVexPdfException, so callers never see the
 * native exception type or message. Each action class keeps a typed native handle in its own field
 * and copies it into base.NativeAction, so both fields always hold the same object.
 */
using LanriVia;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// AutoDual makes COM generate a dual interface for this class. The constructor is internal, so
	/// only this assembly can create an instance for a document.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfPagesCollection : IEnumerable
	{
		/// <summary>
		/// Used both as the source of the native page store and as the owner given to
		/// PdfPage.Create, so every page built here refers back to this same document.
		/// </summary>
		private PdfDocument document;

		internal PdfPagesCollection(PdfDocument document)
		{
			this.document = document;
		}

		/// <summary>
		/// Each call returns a new PageEnumerator, and that enumerator asks tx() for its own source
		/// when it is constructed.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new PdfPagesCollection.PageEnumerator(this);
		}

		public PdfDocument Document
		{
			get
			{
				return this.document;
			}
		}

		public int Count
		{
			get
			{
				// Reads the count from the native store on every access instead of caching it, so
				// added and removed pages show up at once.
				try
				{
					return this.document.nativeDocument.mm().Count;
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ਓԓݒؒقࠑْ̓ख़ੜؒٙ߾յٜࠗԓٔܔ߂౒Ԕஞܐԟ؀̄౒ࠖ౒˖߿ઝݔٙܐԝஶ᜘ݒஞ˔ϚݒԖਖ਼߭߁ΒٔܔߐὨયӓ˖ೣ߯Ӕݒԓ۩ڕ؛", 10), new object[0]));
				}
			}
		}

		/// <summary>
		/// The getter returns null when the native handle is null instead of wrapping it. The
		/// setter reads value.Implementation inside the try, so a null value is reported as a
		/// DradaVexPdfException.
		/// </summary>
		public PdfPage this[int index]
		{
			get
			{
				AnnotationParent pageHandle;
				try
				{
					pageHandle = this.document.nativeDocument.mm().tk(index);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒ԕۖߓᜋᜦ҄امىݏࠑ֮ח͌ئࠍߋࠖᜋ̗߽ٙ߻औߵݕُِ", 15), new object[0]));
				}
				if (pageHandle == null)
				{
					return null;
				}
				return PdfPage.Create(this.document, pageHandle);
			}
			set
			{
				try
				{
					this.document.nativeDocument.mm().tl(index, value.Implementation);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒ԓևߏᜓᜦ҄اىݕࠑֳ՚٬ࠏߣࠌۆᜓဴٙߦܱ݀נَٵߋګೢࠈݗخॸߋܕ͌੖ڍಶ͚ࠊڑ", 5), new object[0]));
				}
			}
		}

		/// <summary>
		/// This overload uses the document's own Margins.marginValues, while the other overloads
		/// take the caller's margins. PdfPage.Create runs outside the try, so an exception from it
		/// propagates as it is.
		/// </summary>
		public PdfPage AddPage()
		{
			AnnotationParent pageHandle;
			try
			{
				pageHandle = this.document.nativeDocument.mm().tm(this.document.Margins.marginValues);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ棢ءہऱӌ͗ଝझ̝̓ᜑىࠍߍݗޕە", 13), new object[0]));
			}
			return PdfPage.Create(this.document, pageHandle);
		}

		public PdfPage AddPage(PdfDocumentMargins margins)
		{
			AnnotationParent pageHandle;
			try
			{
				pageHandle = this.document.nativeDocument.mm().tm(margins.marginValues);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ棢ء۟ޓڝഃۚٙฌޕࠑὨ̗ଝवअछᜎߌڄڔݎݑޅޕଝᜓឣޚ࠙॥텰ध", 9), new object[0]));
			}
			return PdfPage.Create(this.document, pageHandle);
		}

		/// <summary>
		/// The page size is copied into a SizeF from Width and Height, so a size of 595 by 842
		/// reaches tn as new SizeF(595, 842).
		/// </summary>
		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins)
		{
			AnnotationParent pageHandle;
			try
			{
				pageHandle = this.document.nativeDocument.mm().tn(new SizeF(size.Width, size.Height), margins.marginValues);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ棢ء۟ޓڝഃۚٙฌߕࠞᜓ᧡௕ऐٳۄۄܼܿؿ١ࠗଜ़ᜈᜠ۲Ғᜁݕ߰ᜡڲਔᜒᜄ࠘ॖڋࠎ୛囚ޙػؽٙ", 13), new object[0]));
			}
			return PdfPage.Create(this.document, pageHandle);
		}

		/// <summary>
		/// The public orientation enum is converted with PdfEnumConverter.ToInternalPageOrientation
		/// before the native call.
		/// </summary>
		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
			AnnotationParent pageHandle;
			try
			{
				pageHandle = this.document.nativeDocument.mm().to(new SizeF(size.Width, size.Height), PdfEnumConverter.ToInternalPageOrientation(orientation), margins.marginValues);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ棢ء۟ޓڝഃۚٙฌߕࠞᜓ᧡௕ऐަڅܼܵܽؼԾ׷ॠଜᜈԜ۫Кळещ༔઒࿈", 7), new object[0]));
			}
			return PdfPage.Create(this.document, pageHandle);
		}

		/// <summary>
		/// Takes the same arguments as the orientation overload of AddPage, with the insertion
		/// index passed first to tp.
		/// </summary>
		public PdfPage AddPageAtIndex(int index, PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
			AnnotationParent pageHandle;
			try
			{
				pageHandle = this.document.nativeDocument.mm().tp(index, new SizeF(size.Width, size.Height), PdfEnumConverter.ToInternalPageOrientation(orientation), margins.marginValues);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ棢ؠބ՚ᚬࠏऴک࿚ޒᜓᜠٻޓڝᜓᜣѐ଴डҌࠆᜄຜ੝ᚭ୔᜕۪਒", 16), new object[0]));
			}
			return PdfPage.Create(this.document, pageHandle);
		}

		/// <summary>
		/// Unlike the other AddPage overloads, this one returns the int produced by the native Add
		/// call rather than a PdfPage wrapper.
		/// </summary>
		public int AddPage(PdfPage page)
		{
			try
			{
				return this.document.nativeDocument.mm().Add(page.Implementation);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ粢۞ۄௐͅᜓຜ੤ीऐᜌݖ࡝ޕߗ۞͚ߊ۞͚ߊ€ܟڜऎᜏ॰試ۗݯᜬഁᤤ஥ஒݓࠍছ۞६ңݝࠋܞࠔৠ", 14), new object[0]));
			}
		}

		public void AddPageAtIndex(int index, PdfPage page)
		{
			try
			{
				this.document.nativeDocument.mm().tq(index, page.Implementation);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("਒Ӓ؝ࠆݓᜒߜᜢ粢۞ۄௐͅᜓຜ੤ीऐశݖࠔݧݔ݅ͮܟڜऎᜏᜈࡀޕߗ۞͚“Ⴀឤԛ̞ߋܕťទ٦ݜݑٵဿीऐ़ۋᜫᝀ", 7), new object[0]));
			}
		}

		/// <summary>
		/// Passes the page's Implementation to tv and returns its int result unchanged.
		/// </summary>
		public int IndexOf(PdfPage page)
		{
			try
			{
				return this.document.nativeDocument.mm().tv(page.Implementation);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), new object[0]));
			}
		}

		public void Remove(PdfPage page)
		{
			try
			{
				this.document.nativeDocument.mm().tr(page.Implementation);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), new object[0]));
			}
		}

		/// <summary>
		/// Resolves the page through the indexer and then calls Remove(PdfPage). An exception from
		/// either step is caught here and replaced by this method's own DradaVexPdfException.
		/// </summary>
		public void Remove(int index)
		{
			try
			{
				this.Remove(this[index]);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new object[0]));
			}
		}

		/// <summary>
		/// Keeps the collection so that Current can give PdfPage.Create the owning document. Each
		/// read of Current builds a new wrapper, and an element that is not an AnnotationParent
		/// fails the cast and is rethrown as a DradaVexPdfException.
		/// </summary>
		private class PageEnumerator : IEnumerator
		{
			private PdfPagesCollection collection;

			private IEnumerator pages;

			public PageEnumerator(PdfPagesCollection collection)
			{
				this.collection = collection;
				try
				{
					this.pages = collection.Document.nativeDocument.mm().tx();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
				}
			}

			public bool MoveNext()
			{
				try
				{
					return this.pages.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				}
			}

			public void Reset()
			{
				try
				{
					this.pages.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
				}
			}

			public object Current
			{
				get
				{
					try
					{
						return PdfPage.Create(this.collection.Document, (AnnotationParent)this.pages.Current);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
					}
				}
			}
		}
	}

	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfGoToAction : PdfActionBase
	{
		/// <summary>
		/// The `new` modifier hides the base NativeAction with a DestinationHandle-typed field, so
		/// every assignment sets both fields.
		/// </summary>
		internal new DestinationHandle NativeAction;

		private PdfDocument parentDocument;

		/// <summary>
		/// Leaves both handles null, so Destination returns null until it is assigned.
		/// </summary>
		public PdfGoToAction()
		{
		}

		public PdfGoToAction(PdfDestination destination)
		{
			if (destination == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			try
			{
				this.NativeAction = PdfContext.mf(destination.nativeDestination);
				base.NativeAction = this.NativeAction;
			}
			catch
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			// Taken from the destination's page after the handle is created, so the Destination
			// getter can pass the owning document to PdfDestination.Create.
			this.parentDocument = destination.Page.ParentDocument;
		}

		public PdfDestination Destination
		{
			get
			{
				if (this.NativeAction == null)
				{
					return null;
				}
				try
				{
					return PdfDestination.Create(this.parentDocument, this.NativeAction.ᝏ());
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				}
			}
			// On the first assignment to an action built without a destination, the native handle
			// is created from the value and its page's document is recorded. ᝐ is then called in
			// every case. parentDocument is set only on that first creation, so later values from
			// another document do not change it.
			set
			{
				if (value == null)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
				}
				if (this.NativeAction == null)
				{
					try
					{
						this.NativeAction = PdfContext.mf(value.nativeDestination);
						base.NativeAction = this.NativeAction;
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
					}
					this.parentDocument = value.Page.ParentDocument;
				}
				try
				{
					this.NativeAction.ᝐ(value.nativeDestination);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
				}
			}
		}
	}

	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfJavaScriptAction : PdfActionBase
	{
		/// <summary>
		/// Mirrored into base.NativeAction by SetScript.
		/// </summary>
		internal ScriptHandle NativeScript;

		public PdfJavaScriptAction()
		{
		}

		public PdfJavaScriptAction(string script)
		{
			this.SetScript(script);
		}

		/// <summary>
		/// Null is rejected before any native call. Each call replaces both handles with a new one
		/// from mf, so this action no longer refers to the previous script handle.
		/// </summary>
		public void SetScript(string script)
		{
			if (script == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			try
			{
				this.NativeScript = PdfContext.mf(script);
				base.NativeAction = this.NativeScript;
			}
			catch
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
		}
	}
}
