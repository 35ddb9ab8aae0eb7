/*
 * PageRegion is a PDF dictionary that holds a region's text, index, bounds and eleven integer
 * layout settings, plus optional content, element children and attribute children. Values are
 * stored in fields by the constructor or the properties, and nothing reaches the dictionary until
 * WriteObject runs. WriteObject calls BuildElements, which turns the current field values into
 * keyed entries in a fixed order, and then hands off to the base dictionary writer. Changing a
 * property after construction is therefore picked up by the next write.
 */
using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    internal class PageRegion : PdfDictionary
    {
		public PageRegion()
		{
		}

		/// <summary>
		/// The text must be non-empty, and A_3 must supply at least eleven settings. They map by
		/// position: 0 margin, 1 width, 2 bottom, 3 right, 4 padding, 5 height, 6 offset, 7
		/// alignment, 8 top, 9 left, 10 flags. For example, {1,2,3,4,5,6,7,8,9,10,11} gives margin
		/// 1, height 6 and flags 11. Entries past index 10 are ignored.
		/// </summary>
		internal PageRegion(String A_0, int A_1, Rectangle A_2, int[] A_3)
		{
			// Null and empty text are both rejected before any field is set, so a failed
			// construction leaves nothing half-filled.
			if (A_0 == null || A_0 == String.Empty)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			if (A_3.Length < 11)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			this.text = A_0;
			this.index = A_1;
			this.bounds = A_2;
			this.margin = A_3[0];
			this.width = A_3[1];
			this.bottom = A_3[2];
			this.right = A_3[3];
			this.padding = A_3[4];
			this.height = A_3[5];
			this.offset = A_3[6];
			this.alignment = A_3[7];
			this.top = A_3[8];
			this.left = A_3[9];
			// Fields are assigned directly, so the non-negative checks in the Height and Padding
			// setters do not run for constructor values.
			this.flags = A_3[10];
		}

		public override void WriteObject(FilteredStreamWriter A_0)
		{
			// The writer is checked before BuildElements, so a null writer leaves the dictionary
			// entries unchanged.
			if (A_0 == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			// The entries are rebuilt on every write, just before the base class serialises the
			// dictionary, so they reflect the property values at that moment.
			this.BuildElements();
			base.WriteObject(A_0);
		}

        /// <summary>
        /// Writes the region values to the dictionary
        /// </summary>
		protected void BuildElements()
		{
			// AddElementChildren reads the entry under its own key before replacing it, so it runs
			// after the simple value entries. AddAttributeChildren, when it runs, comes last.
			this.AddTitleElement();
			this.AddTextElement();
			this.AddNumberElement();
			this.AddBoundsElement();
			this.AddFlagsElement();
			this.AddPaddingElement();
			this.AddAlignmentElement();
			this.AddMarginElement();
			this.AddTopElement();
			this.AddHeightElement();
			this.AddWidthElement();
			this.AddBottomElement();
			this.AddRightElement();
			this.AddLeftElement();
			this.AddIndexElement();
			this.AddContentElement();
			this.AddElementChildren();

			// Attribute children are written only when GetMode returns BoxMode.None2. In any other
			// mode Attributes is ignored even if set.
			if (this.GetMode() == BoxMode.None2)
				this.AddAttributeChildren();
		}

		protected void AddTitleElement()
		{
			// The title entry stores the same decoded string as both its key and its text value.
			SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
		}

        protected void AddTextElement()
        {
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), new TextElement(this.Text));
        }

        protected void AddNumberElement()
        {
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new IntegerElement(this.Index));
        }

		protected void AddBoundsElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), new ElementBox(this.Bounds));
        }

		protected void AddFlagsElement()
		{
			// Unlike the other builders, this uses Add only when the key is absent. A repeated
			// build therefore keeps whatever value was stored under that key first.
			if (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)))
            {
                this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), new IntegerElement(this.Flags));
			}
        }

		protected void AddPaddingElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new IntegerElement(this.Offset));
        }

		protected void AddAlignmentElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new IntegerElement(this.Alignment));
        }

		protected void AddMarginElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), new IntegerElement(this.Margin));
        }

		protected void AddTopElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new IntegerElement(this.Padding));
        }

		protected void AddHeightElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new IntegerElement(this.Height));
        }

		protected void AddWidthElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), new IntegerElement(this.Width));
        }

		protected void AddBottomElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), new IntegerElement(this.Bottom));
        }

		protected void AddRightElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new IntegerElement(this.Right));
        }

		protected void AddLeftElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), new IntegerElement(this.Left));
        }

		protected void AddIndexElement()
		{
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new IntegerElement(this.Top));
        }

		protected void AddContentElement()
		{
			// When Content is null, no entry is set here, and any value already stored under this
			// key is left as it is.
			if (this.Content != null)
            {
                SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), this.Content);
			}
        }

		protected void AddElementChildren()
		{
            // With no element list, no children entry is produced and the isEnabled flag has no
            // effect.
            if (this.Elements == null)
                return;

            string key = RepeatingCanvasInPdfPageEventParams.DecodeString("", 0);
            // When enabled, the value currently stored under the key is copied into Elements
            // before the key is set to the wrapper. Reversing these two steps would copy the
            // wrapper instead of the earlier value.
            if (this.isEnabled)
            {
                this.Elements.Add(key, GetItem(key));
            }
            SetItem(key, new ContentElement(this.Elements));
        }

		protected void AddAttributeChildren()
		{
            // A null attribute list writes nothing, even in BoxMode.None2.
            if (this.Attributes != null)
            {
                SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), new ContentElement(this.Attributes));
            }
        }

		// properties
		public bool IsEnabled
		{
			// The flag is write-only and defaults to false, so element children carry over the
			// existing entry only after this is set to true.
			set
			{
				this.isEnabled = value;
			}
		}

		public NamedItemList Content
		{
			get
			{
				return this.content;
			}
			set
			{
				// Each setter only assigns when the value differs and has no other side effect.
				// The new value is used at the next WriteObject.
				if (this.content != value)
				{
					this.content = value;
				}
			}
		}

		public String Text
		{
			get
			{
				return this.text;
			}
			set
			{
				if (this.text != value)
				{
					this.text = value;
				}
			}
		}

        public int Top
        {
			get
			{
				return this.top;
			}
			set
			{
				if (this.top != value)
				{
					this.top = value;
				}
			}
        }

        public int Left
        {
			get
			{
				return this.left;
			}
			set
			{
				if (this.left != value)
				{
					this.left = value;
				}
			}
        }

        public int Right
        {
			get
			{
				return this.right;
			}
			set
			{
				if (this.right != value)
				{
					this.right = value;
				}
			}
        }

        public int Bottom
        {
			get
			{
				return this.bottom;
			}
			set
			{
				if (this.bottom != value)
				{
					this.bottom = value;
				}
			}
        }

        public int Width
        {
			get
			{
				return this.width;
			}
			set
			{
				if (this.width != value)
				{
					this.width = value;
				}
			}
        }

        public int Height
        {
			get
			{
				return this.height;
			}
			set
			{
				// Negative heights are rejected, while zero is accepted. Padding below applies the
				// same rule.
				if (value < 0)
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				if (this.height != value)
				{
					this.height = value;
				}
			}
        }

        public int Padding
        {
			get
			{
				return this.padding;
			}
			set
			{
				if (value < 0)
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
				if (this.padding != value)
				{
					this.padding = value;
				}
			}
        }

        public int Margin
        {
			get
			{
				return this.margin;
			}
			set
			{
				if (this.margin != value)
				{
					this.margin = value;
				}
			}
        }

        public int Alignment
        {
			get
			{
				return this.alignment;
			}
			set
			{
				if (this.alignment != value)
				{
					this.alignment = value;
				}
			}
        }

        public int Offset
        {
			get
			{
				return this.offset;
			}
			set
			{
				if (this.offset != value)
				{
					this.offset = value;
				}
			}
        }

        public int Flags
        {
			get
			{
				return this.flags;
			}
			set
			{
				if (this.flags != value)
				{
					this.flags = value;
				}
			}
        }

        public int Index
        {
			get
			{
				return this.index;
			}
			set
			{
				if (this.index != value)
				{
					this.index = value;
				}
			}
        }

        protected internal Rectangle Bounds
        {
			get
			{
				return this.bounds;
			}
			set
			{
				// Rectangle is a value type, so this compares position and size rather than
				// identity.
				if (this.bounds != value)
				{
					this.bounds = value;
				}
			}
        }

        protected internal ContentBase Elements
        {
			get
			{
				return this.elements;
			}
			set
			{
				if (this.elements != value)
				{
					this.elements = value;
				}
			}
        }

		protected internal ContentBase Attributes
		{
			get
			{
				return this.attributes;
			}
			set
			{
				if (this.attributes != value)
				{
					this.attributes = value;
				}
			}
		}

		// private vars
		private ContentBase elements;
		private ContentBase attributes;
		private NamedItemList content;
		private String text;
        private int top;
        private int left;
        private int right;
        private int bottom;
        private int width;
        private int height;
        private int padding;
        private int margin;
        private int alignment;
        private int offset;
        private int flags;
        private Rectangle bounds;
        private int index;
        /// <summary>
        /// Set only through IsEnabled and read only by AddElementChildren.
        /// </summary>
        private bool isEnabled;
    }
}
