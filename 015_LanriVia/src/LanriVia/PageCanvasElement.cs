/*
 * Models a page-level canvas element that holds bounds, a text value taken from its PdfContext at
 * construction, and a renderer, content and child list that are each created on first use.
 * RenderPage requires a non-null writer. It then inserts a bounds operation at position 0 of the
 * list from ᢏ, passes the keys StructParent, StructParents, Type, BBox and Resources with their
 * values to jp, adds Group only when Layout is set, and finally hands the writer to the base
 * RenderPage.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia {
	internal class PageCanvasElement : ContentBase, ElementContent, ElementCloneResult {
		private TextElement text;

		/// <summary>
		/// Starts as an all-zero rectangle, and both public constructors overwrite it.
		/// </summary>
		private RectangleF bounds = Rectangle.Empty;

		private Transform layout;

		private ContentElement2 content;

		private BezierDrawer renderer;

		private PdfContext context;

		private object tag;

		private ArrayList children = null;

		/// <summary>
		/// Location and Size change the bounds field in place, which compiles only because bounds
		/// is a field of the struct type RectangleF, so turning it into a property would break
		/// these setters.
		/// </summary>
		public PointF Location {
			get {
				return this.bounds.Location;
			}
			set {
				if (this.bounds.Location != value) {
					this.bounds.Location = value;
				}
			}
		}

		public SizeF Size {
			get {
				return this.bounds.Size;
			}
			set {
				if (this.bounds.Size != value) {
					this.bounds.Size = value;
				}
			}
		}

		public RectangleF Bounds {
			get {
				return this.bounds;
			}
			set {
				if (this.bounds != value) {
					this.bounds = value;
				}
			}
		}

		public BezierDrawer Renderer {
			get {
				// The renderer is created on first access with this element as its owner, so the
				// cast to RepeatingCanvasRenderer in AddBoundsOperation succeeds for renderers
				// made here.
				if (this.renderer == null) {
					this.renderer = new RepeatingCanvasRenderer(this.context, this);
				}
				return this.renderer;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		ContentElement2 ElementContent.wf() {
			if (this.content == null) {
				this.content = new ContentElement2();
			}
			return this.content;
		}

		[System.Runtime.CompilerServices.SpecialName]
		void ElementContent.wg(ContentElement2 A_0) {
			if (this.content != A_0) {
				this.content = A_0;
			}
		}

		/// <summary>
		/// The four float members all report 0 for this element.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		float ElementContent.wh() {
			return 0f;
		}

		[System.Runtime.CompilerServices.SpecialName]
		float ElementContent.wi() {
			return 0f;
		}

		[System.Runtime.CompilerServices.SpecialName]
		float ElementContent.wj() {
			return 0f;
		}

		[System.Runtime.CompilerServices.SpecialName]
		float ElementContent.wk() {
			return 0f;
		}

		public ElementStyle Info {
			get {
				return ElementStyle.ᜈ();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		EntryListBase ElementContent.we() {
			return this.ᢏ();
		}

		protected internal string TextValue {
			get {
				if (!TextElement.ValueEquals(this.text, null)) {
					return this.text.ᜄ();
				}
				return null;
			}
		}

		protected internal void SetText(string A_0) {
			// Keeps the existing TextElement when its string already equals A_0, so a new one is
			// created only when the value changes.
			if (!TextElement.ValueEquals(this.text, null) && this.text.ᜄ() == A_0) {
				return;
			}
			this.text = new TextElement(A_0);
		}

		protected internal TextElement Content {
			get {
				return this.text;
			}
		}

		protected internal Transform Layout {
			get {
				return this.layout;
			}
		}

		protected internal void SetTag(object A_0) {
			this.tag = A_0;
		}

		private ElementContent ContentView {
			get {
				return this;
			}
		}

		public ArrayList Children {
			get {
				if (this.children == null) {
					this.children = new ArrayList();
				}
				return this.children;
			}
		}

		private PageCanvasElement(PdfContext A_0) {
			this.context = A_0;
			// This text is later written as the Type value.
			this.SetText(this.context.ᝈ());
		}

		public PageCanvasElement(PdfContext A_0, SizeF A_1)
			: this(A_0, new RectangleF(PointF.Empty, A_1)) {
		}

		public PageCanvasElement(PdfContext A_0, RectangleF A_1)
			: this(A_0) {
			this.bounds = A_1;
		}

		ElementContent ElementContent.wl(bool A_0) {
			return this;
		}

		public override void RenderPage(FilteredStreamWriter A_0) {
			if (A_0 == null) {
				throw new Exception("");
			}
			// All other entries are written before Group, and both happen before the base call.
			this.WriteEntries();
			this.WriteGroupEntries();
			base.RenderPage(A_0);
		}

		private void WriteEntries() {
			this.AddBoundsOperation();
			this.WriteStructParent();
			this.WriteStructParents();
			this.WriteType();
			this.WriteBBox();
			this.WriteResources();
		}

		private void WriteGroupEntries() {
			this.WriteGroup();
		}

		private void AddBoundsOperation() {
			RepeatingCanvasRenderer canvasRenderer = this.Renderer as RepeatingCanvasRenderer;
			PdfOperation value = canvasRenderer.ToPdfOperation(this.Location.X, this.Location.Y, this.Size.Width, this.Size.Height);
			// Index 0 puts the bounds operation ahead of anything the list already holds.
			this.ᢏ().bak(0, value);
		}

		private void WriteStructParent() {
			TextElement element = this.jy("StructParent");
			this.jp("StructParent", element);
		}

		private void WriteStructParents() {
			TextElement element = this.jy("StructParents");
			this.jp("StructParents", element);
		}

		private void WriteType() {
			TextElement element = this.jy(this.TextValue);
			this.jp("Type", element);
		}

		private void WriteBBox() {
			ElementBox value = new ElementBox(this.Bounds);
			this.jp("BBox", value);
		}

		private void WriteGroup() {
			if (this.Layout != null) {
				this.jp("Group", PdfUtilities.ConvertMatrix(this.Layout.Matrix()));
			}
		}

		private void WriteResources() {
			// Goes through the interface so the content is created on demand if it is not yet set.
			this.jp("Resources", this.ContentView.wf());
		}
	}
}
