/*
 * A canvas that fills its own dictionary with entries whose keys come from DecodeString by index
 * number. Each constructor runs InitializeEntries, which re-adds one existing entry and ORs
 * FieldSource.Group into Flags. Render calls LayoutContent, which attaches a lazily built body
 * dictionary and adds an entry wrapping Source, then hands over to the base layout.
 */
using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class RepeatingCanvas6 : RepeatingCanvas3
	{
		private PdfDictionary body;
		private IPdfObject reference;

		internal PdfDictionary GetBody()
		{
			// Built on first request and then reused, so AttachBody and any other caller share one
			// instance.
			if (body == null)
				body = new PdfDictionary();
			return body;
		}

		public void Render()
		{
			LayoutContent();
		}

		public RepeatingCanvas6(PdfContext context, System.Drawing.RectangleF bounds)
			: base(context, bounds)
		{
			InitializeEntries();
		}

		public RepeatingCanvas6(AnnotationParent parent, System.Drawing.RectangleF bounds)
			: base(parent, bounds)
		{
			InitializeEntries();
		}

		public RepeatingCanvas6(AnnotationParent parent, IPdfObject target, System.Drawing.RectangleF bounds)
			: this(parent, bounds)
		{
			// The chained constructor has already run InitializeEntries while reference was unset,
			// so the target entry is added here directly.
			reference = target;
			Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), (IPdfObject)new ContentElement(target));
		}

		public override ElementKind GetDefaultKind()
		{
			return ElementKind.Widget;
		}

		protected override void LayoutContent()
		{
			int index = 0;
			// The body is attached before the base layout runs.
			AttachBody();
			// Source is cast with as, so a Source that is not an IPdfObject is wrapped as null.
			Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", index), (IPdfObject)new ContentElement(Source as IPdfObject));
			base.LayoutContent();
		}

		private void InitializeEntries()
		{
			int index = 3;
			// Stores the value already held under this key again, cast to IPdfObject.
			Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", index), (IPdfObject)Get(RepeatingCanvasInPdfPageEventParams.DecodeString("", index)));
			if (reference != null)
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", index), (IPdfObject)new ContentElement(reference));
			// ORing keeps any flags already set.
			Flags = Flags | FieldSource.Group;
		}

		private void AttachBody()
		{
			SetEntry(Get(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)), (IPdfObject)GetBody());
		}
	}
}
