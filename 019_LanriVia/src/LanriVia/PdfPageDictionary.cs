using System;
using DradaVexPdf;

namespace LanriVia {

	#region class PdfPageDictionary

	internal class PdfPageDictionary : PdfDictionary {
		private PdfDictionary kids;
		private PdfDictionary annotations;
		private PdfDictionary outlines;
		private PdfDictionary metadata;
		private CanvasAdder pageTarget;
		private TextCollection texts;

		public void SetPageTarget(CanvasAdder value) {
			var key = 12;
			if (!ReferenceEquals(pageTarget, value)) {
				this.CopyEntries(RepeatingCanvasInPdfPageEventParams.DecodeString("", key), (PdfDictionary)value);
				pageTarget = value;
			}
		}

		/// <summary>
		/// Gets the kids dictionary, creating it on first use.
		/// </summary>
		protected internal PdfDictionary GetKids()
		{
			if (kids == null) {
				var key = 2;
				kids = new PdfDictionary();
				if (ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)) == false) {
					Add(MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)), (IPdfElement)kids);
				}
			}
			return kids;
		}

		/// <summary>
		/// Gets the annotations dictionary, creating it on first use.
		/// </summary>
		protected internal PdfDictionary GetAnnotations()
		{
			if (annotations == null) {
				var key = 8;
				annotations = new PdfDictionary();
				if (ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)) == false) {
					Add(MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)), (IPdfElement)annotations);
				}
			}
			return annotations;
		}

		/// <summary>
		/// Gets the outlines dictionary, creating it on first use.
		/// </summary>
		protected internal PdfDictionary GetOutlines()
		{
			if (outlines == null) {
				var key = 14;
				outlines = new PdfDictionary();
				if (ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)) == false) {
					Add(MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)), (IPdfElement)outlines);
				}
			}
			return outlines;
		}

		/// <summary>
		/// Gets the metadata dictionary, creating it on first use.
		/// </summary>
		protected internal PdfDictionary GetMetadata()
		{
			if (metadata == null) {
				this.CreateMetadata();
			}
			return metadata;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageDictionary"/> class.
		/// </summary>
		public PdfPageDictionary()
			: base () {
			var key = 3;
			texts = new TextCollection();
			Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", key), (IPdfElement)texts);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageDictionary"/> class.
		/// </summary>
		/// <param name="parent">The parent for this instance.</param>
		internal PdfPageDictionary(PdfDictionary parent)
			: base (parent) {
			IPdfElement element;
			var key = 12;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			annotations = this.Unwrap(element) as PdfDictionary;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			kids = this.Unwrap(element) as PdfDictionary;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			outlines = this.Unwrap(element) as PdfDictionary;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			if (element != null) {
				texts = new TextCollection(this.Unwrap(element) as ElementList);
			}
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			if (element != null) {
				pageTarget = new CanvasAdder(this.Unwrap(element) as PdfDictionary);
			}
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			metadata = this.Unwrap(element) as PdfDictionary;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageDictionary"/> class.
		/// </summary>
		/// <param name="parent">Parent for this instance.</param>
		/// <param name="writer">Writer used to resolve the referenced objects.</param>
		internal PdfPageDictionary(PdfDictionary parent, PdfWriter writer)
			: base (parent) {
			IPdfElement element;
			ElementList list;
			var key = 8;
			this.CopyTo2(writer);
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			annotations = writer.ResolveObject(element) as PdfDictionary;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			kids = writer.ResolveObject(element) as PdfDictionary;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			outlines = writer.ResolveObject(element) as PdfDictionary;
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			if (element != null) {
				if ((list = writer.ResolveObject(element) as ElementList) != null) {
					texts = new TextCollection(list);
				}
			}
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			if (element != null) {
				pageTarget = new CanvasAdder(writer.ResolveObject(element) as PdfDictionary);
			}
			element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			metadata = writer.ResolveObject(element) as PdfDictionary;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageDictionary"/> class as a copy from an existent instance.
		/// </summary>
		/// <param name="source">An existent instance.</param>
		public PdfPageDictionary(PdfPageDictionary source)
			: base (source) {
			var key = 15;
			if (source == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-ֆ", key));
			}
			if (source.kids != null) {
				kids = new PdfDictionary(source.kids);
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Մ", key), (IPdfElement)kids);
			}
			if (source.annotations != null) {
				annotations = new PdfDictionary(source.annotations);
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Ս", key), (IPdfElement)annotations);
			}
			if (source.outlines != null) {
				outlines = new PdfDictionary(source.outlines);
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", key), (IPdfElement)outlines);
			}
			if (source.metadata != null) {
				metadata = new PdfDictionary(source.metadata);
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Կ", key), (IPdfElement)metadata);
			}
			if (source.pageTarget != null) {
				pageTarget = new CanvasAdder((PdfDictionary)source.pageTarget);
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-ֆ", key), (IPdfElement)pageTarget);
			}
			if (source.texts != null) {
				texts = new TextCollection((ElementList)source.texts);
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-ֆ", key), (IPdfElement)texts);
			}
		}


		/// <summary>
		/// Adds a node to the kids dictionary unless its label is already present.
		/// </summary>
		/// <param name="node">Node for adding.</param>
		/// <returns>True if added, false otherwise.</returns>
		public bool TryAddIndirect(ForwardingNode node) {
			var key = 3;
			bool result;
			if (node == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Ց", key));
			}
			if (this.GetKids().ContainsName(node.GetLabel()) == false) {
				var wrapper = new PageWrapper(node.GetImage());
				this.GetKids().Add(node.GetLabel(), (IPdfElement)wrapper);
				result = true;
			}
			else {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Adds a canvas to the annotations dictionary unless its label is already present.
		/// </summary>
		/// <param name="canvas">The canvas to add.</param>
		/// <returns>True if added, false otherwise.</returns>
		public bool TryAddNamed(CanvasProxy canvas) {
			var key = 3;
			bool result;
			string name;
			if (canvas == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-ՠ", key));
			}
			name = canvas.GetLabel();
			if (this.GetAnnotations().ContainsName(name) == false) {
				var wrapper = new PageWrapper(canvas.GetPageMetrics());
				this.GetAnnotations().Add(name, (IPdfElement)wrapper);
				result = true;
			}
			else {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Adds a canvas to the outlines dictionary unless its title is already present.
		/// </summary>
		/// <param name="canvas">The canvas to add.</param>
		/// <returns>True if added, false otherwise.</returns>
		public bool TryAddKeyed(RepeatingPageCanvas canvas) {
			var key = 6;
			bool result;
			if (canvas == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Ձ", key));
			}
			if (this.GetOutlines().ContainsName(canvas.TitleText) == false) {
				var wrapper = new PageWrapper(canvas);
				this.GetOutlines().Add(canvas.TitleText, (IPdfElement)wrapper);
				result = true;
			}
			else {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Adds a canvas to the kids dictionary unless its text is already present.
		/// </summary>
		/// <param name="canvas">The canvas to add.</param>
		/// <returns>True if added, false otherwise.</returns>
		public bool TryAddReferenced(RepeatingCanvas canvas) {
			var key = 14;
			bool result;
			if (canvas == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Պ", key));
			}
			if (this.GetKids().ContainsName(canvas.GetText()) == false) {
				var wrapper = new PageWrapper(canvas);
				this.GetKids().Add(canvas.GetText(), (IPdfElement)wrapper);
				result = true;
			}
			else {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Adds options to the metadata dictionary unless their caption is already present.
		/// A missing caption is generated first.
		/// </summary>
		/// <param name="walker">Generates a caption when the options have none.</param>
		/// <param name="options">The options to add.</param>
		/// <returns>True if added, false otherwise.</returns>
		public bool TryAddVisited(ElementWalker walker, ScalingOptions options) {
			var key = 13;
			bool result;
			if (options == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-ֆ", key));
			}
			if (options.Caption == null) {
				options.SetCaption(walker.GenerateId());
			}
			if (this.GetMetadata().ContainsName(options.Caption)) {
				result = false;
			}
			else {
				var wrapper = new PageWrapper(options);
				this.GetMetadata().Add(options.Caption, (IPdfElement)wrapper);
				result = true;
			}
			return result;
		}

		internal void WriteAll(PdfWriter writer) {
			var key = 6;
			this.WriteObject(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)], writer);
			this.WriteObject(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)], writer);
			this.WriteObject(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)], writer);
			this.WriteObject(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)], writer);
			this.WriteObject(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", key)], writer);
		}

		/// <summary>
		/// Registers a key-value table, or merges its entries into the existing one.
		/// </summary>
		/// <param name="name">Key name.</param>
		/// <param name="values">Values for the given key.</param>
		protected void CopyEntries(string name, PdfDictionary values) {
			var key = 9;
			PdfDictionary target;
			if (name == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Ղ", key));
			}
			if (name.Length == 0) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			if (values == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("XᢖՉ8_D-Ց", key));
			}
			if (ContainsName(name) == false) {
				var entryKey = MakeKey(name);
				Add(entryKey, (IPdfElement)values);
			}
			else {
				target = this[name] as PdfDictionary;
				foreach (DictionaryEntryWrapper entry in values) {
					target.SetElement(entry.GetKey(), entry.GetValue());
				}
			}
		}

		private void CreateMetadata() {
			var key = 7;
			if (ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", key)) == false) {
				metadata = new PdfDictionary();
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", key), (IPdfElement)metadata);
			}
		}


		private IPdfElement Unwrap(IPdfElement element) {
			PageWrapper wrapper;
			if ((wrapper = element as PageWrapper) != null) {
				element = wrapper.Inner;
			}
			return element;
		}

		private void WriteObject(IPdfElement element, PdfWriter writer) {
			PdfReference reference;
			PageWrapper wrapper;
			if ((wrapper = element as PageWrapper) != null) {
				writer.AddPageObject(wrapper.Inner);
			}
			if ((reference = element as PdfReference) != null) {
				writer.AddPageObject(writer.ResolveObject((IPdfElement)reference));
			}
		}
	}

	#endregion

}
