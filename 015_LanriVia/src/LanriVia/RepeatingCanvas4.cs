/*
 * Holds the state of one named canvas and writes it out when BuildElements runs. That state is a
 * condition given either as an IViewport source or as an EntryStyle backdrop, links to parent and
 * next canvases, an owning container, a PdfColor2 layout and an ElementFlags2 alignment. Source
 * and backdrop exclude each other: changing either through its setter clears the other.
 * BuildElements builds the base elements first, then, unless ajt() returns true, calls one private
 * Write method per field in a fixed order; each adds its value under a key when present and
 * otherwise calls ju with that key.
 */
using System;

namespace LanriVia
{
	internal class RepeatingCanvas4: CanvasContext, CanvasOwner
	{
		/// <summary>
		/// Changing this through SetSource nulls backdrop, and changing backdrop through
		/// SetBackdrop nulls this.
		/// </summary>
		private IViewport source;
		private string name;
		private RepeatingCanvas4 parentCanvas;
		private RepeatingCanvas4 nextCanvas;
		/// <summary>
		/// Stored as CanvasContext; GetContainer casts it with as, so a context that is not also a
		/// CanvasOwner reads back as null.
		/// </summary>
		private CanvasContext container;
		private PdfElementBase backdrop;
		private PdfColor2 layout;
		private ElementFlags2 alignment;

		public virtual IViewport GetSource()
		{
			return this.source;
		}

		public virtual void SetSource(IViewport value)
		{
			if ( this.source != value )
			{
				// Setting the same source again leaves the backdrop untouched; only a different
				// value drops it.
				this.backdrop = null;
				this.source = value;
			}
		}

		public virtual string GetName()
		{
			return this.name;
		}

		public virtual void SetName(string value)
		{
			// Name is never null once set here, but the dictionary constructor does not set it at
			// all.
			if ( value == null )
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("6", 17));

			if ( this.name != value )
				this.name = value;
		}

		public virtual CanvasOwner GetContainer()
		{
			return this.container as CanvasOwner;
		}

		public virtual void SetContainer(CanvasOwner value)
		{
			if ( this.container != value )
			{
				// A value that is not a CanvasContext is ignored without error, so the old
				// container stays in place.
				if ( !(value is CanvasContext) )
					return;
				
				this.container = value as CanvasContext;
			}
		}

		/// <summary>
		/// Unlike SetContainer, this assigns with no equality or type check and accepts null.
		/// </summary>
		public void AssignContainer(CanvasContext repeatingCanvas)
		{
			this.container = repeatingCanvas;
		}

		public EntryStyle GetBackdrop()
		{
			return this.backdrop;
		}

		public void SetBackdrop(EntryStyle value)
		{
			if ( this.backdrop != value )
			{
				// A new backdrop clears the source. The value is stored via as PdfElementBase, so
				// an EntryStyle that is not a PdfElementBase stores null while the source is still
				// cleared.
				this.source = null;
				this.backdrop = value as PdfElementBase;
			}
		}

		protected internal virtual RepeatingCanvas4 GetParentCanvas()
		{
			return this.parentCanvas;
		}

		protected internal virtual void SetParentCanvas(RepeatingCanvas4 value)
		{
			if ( this.parentCanvas != value )
			{
				this.parentCanvas = value;
			}
		}

		protected internal virtual RepeatingCanvas4 GetNextCanvas()
		{
			return this.nextCanvas;
		}

		protected internal virtual void SetNextCanvas(RepeatingCanvas4 value)
		{
			if ( this.nextCanvas != value )
			{
				this.nextCanvas = value;
			}
		}

		public PdfColor2 GetLayout()
		{
			return this.layout;
		}

		public void SetLayout(PdfColor2 value)
		{
			if ( PdfColor2.AreNotEqual(this.layout, value) )
			{
				this.layout = value;
			}
		}

		public ElementFlags2 GetAlignment()
		{
			return this.alignment;
		}

		public void SetAlignment(ElementFlags2 value)
		{
			if ( this.alignment != value )
			{
				this.alignment = value;
			}
		}

		/// <summary>
		/// The owner goes straight into container, bypassing SetContainer's type check. Source and
		/// backdrop start null, so a null condition leaves both null.
		/// </summary>
		public RepeatingCanvas4(CanvasContext ownerOfTheCanvas, string canvasId, IViewport showCondition)
		{
			if (canvasId == null || ownerOfTheCanvas == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("4", 15));

			container = ownerOfTheCanvas;
			this.SetSource(showCondition);
			this.SetName(canvasId);
		}

		public RepeatingCanvas4(CanvasContext ownerOfTheCanvas, string canvasId, EntryStyle elementSStateConditionChecker)
		{
			if (canvasId == null || ownerOfTheCanvas == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("4", 10));

			container = ownerOfTheCanvas;
			this.SetBackdrop(elementSStateConditionChecker);
			this.SetName(canvasId);
		}

		/// <summary>
		/// Leaves every field at its default; the base constructor receives the dictionary before
		/// this null check runs.
		/// </summary>
		protected RepeatingCanvas4(PdfDictionary pdfSerializationData): base(pdfSerializationData)
		{
			if (pdfSerializationData == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("5", 13));
		}

		/// <summary>
		/// Hands this instance to the writer's mg before the base Accept runs.
		/// </summary>
		internal override void Accept(PdfContext pdfWriter) {
			pdfWriter.mg(this as IPdfObject);
			base.Accept(pdfWriter);			
		}

		protected override void BuildElements()
		{
			base.BuildElements();

			// When ajt() returns true, only the base elements exist and none of this canvas's
			// fields are written.
			if (this.ajt())
				return;
			
			// WriteName runs first and throws when the name is null, before any other field is
			// written.
			WriteName(this.GetName());
			WriteNextCanvas(this.GetNextCanvas());
			WriteParentCanvas(this.GetParentCanvas());
			WriteContainer(this.container);
			WriteSource(this.GetSource());
			WriteBackdrop();
			WriteLayout(this.GetLayout());
			WriteAlignment(this.GetAlignment());
		}

		private void WriteName(string a_strValue)
		{
			if (a_strValue == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("3", 3));
			
			PdfString l_stringValueTag = new PdfString(a_strValue);
			jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("HqtcpkdwjmvzyrmgpzpccTvhfkltwpbntrtpgtmrfhcksbctxyzhrgbeissaqnbodzqcgfaabzradjtsrptcgnihzqqnsrvwrqk", 3), l_stringValueTag);	
		}
		
		private void WriteLayout(PdfColor2 a_valueAtMarker)
		{
			// An empty layout takes the ju branch instead of being written as an array.
			if ( a_valueAtMarker.IsEmpty() )
			{
				ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("PCRTJKCSIPIYROUJGZUPCIZUMARTNCWWDONGXCNXNWUGUSRWPVKCACSGRRSRBZFYPGMTMXOVMPYSJWCPPUZZQCBBPFXLNP", 9));
				return;
			}
							
			jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("JPEAAASWLPLFFVGBTLYDYXWOUBRGYFRMKYMWRQQFXALULSOPGFCFJCONHJLTWBQMZNXJVXANCBILIICPAFGIZXGINM", 9), a_valueAtMarker.ToPdfArray());
		}

		private void WriteAlignment(ElementFlags2 a_displayValue)
		{
			// Zero counts as unset: flags that cast to 0 go to ju, while a value of 4 is written
			// as IntegerElement 4.
			if ((int)(a_displayValue) == 0)
			{
				ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("LHGEITFCFVMAWYPTENMDGTMWDUKZTBULQMNEPDOUNBQDJHHBZBEDGZFGZZXXWOAUJCWDEURTYCUJBUSYWLRHNOAJWLPBTIHJZ", 18));
				return;
			}
			
			jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("OVAYNQTWSTHONVNKCVCYFPJXRQBOHRSPVZTZWKQQXVSUAVPBMBFLLGJXMGSZPYVOGHHYDGLLTMAXRTSQUXZDYJWLOVZCYSWOZV", 18), 
					new IntegerElement((long)(int)(a_displayValue)));
		}

		private void WriteSource(IViewport a_orientationCondition)
		{
			if (a_orientationCondition != null)
			{
			    // The source is passed through as ElementContent2, so an IViewport that is not an
			    // ElementContent2 reaches Add as null.
			    Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("UDYEMJDHMREEEBPUNYBATDSNXRNSUTURYGPLSRYINXLTEDZUDPOJUDHRXESZXNVMYUVNJYSNMSKYZTJNUKURPJULJNMTML", 4), a_orientationCondition as ElementContent2);
				return;
			}
			
			ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("TMBTTHOGVMGJSFHUOFLOFAHZOAXRFLPXDOJREUSGQADPBVRIIISGIMIBPAEZCCVBXPRIJUSIUSIYEJTLREWNDUUCWSQFBUOZJBT", 4));
		}

		private void WriteNextCanvas(RepeatingCanvas4 a_canvas)
		{
			if (a_canvas != null)
			{
				// Next, parent and container links are each wrapped in a new ContentElement before
				// being added.
				ContentElement canvasReference = new ContentElement(a_canvas);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8), canvasReference);
				return;
			}

			ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
		}

		private void WriteParentCanvas(RepeatingCanvas4 a_canvas)
		{
			if (a_canvas != null)
			{
				ContentElement canvasReference = new ContentElement(a_canvas);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), canvasReference);
				return;
			}

			ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
		}

		private void WriteContainer(CanvasContext a_container)
		{
			if (a_container != null)
			{
				ContentElement containerReference = new ContentElement(a_container);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), containerReference);
				return;
			}

			ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
		}

		private void WriteBackdrop()
		{
			if (this.backdrop != null)
			{
				// The backdrop's key comes from jy, and the backdrop goes to Add cast as
				// IPdfObject.
				TextElement idLeft = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("LCHCQMLGKGTMSILCYQXRLOWVTCSSTTOOLHGWSVVKOOHAVHIBZEJWVUVSTZUFQGXNWFDVQYUOOXYCRNQVEETCONYWQCTXKNBLBJRTONBI", 1));
				Add(idLeft, this.backdrop as IPdfObject);
				return;
			}
			
			ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("JNBYHVVRSHHWSPVJOKQCAYZQNNCWKMJKRTSNCIQSVVICFXZJBOJJALZVKFQHFNQYBFMUCZUSAKAKXIPDZEMZNRDQMLJFMYTTZU", 1));
		}
	}
}
