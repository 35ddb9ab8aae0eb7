/*
 * Form field annotations that carry a list of strings and a font and are written out as PDF
 * dictionaries. CanvasElement2 checks and stores the strings, copying them on set, and the font.
 * It maps several boolean options onto element flags and adds the strings as a PDF array when
 * entries are built. TextCanvasElement marks itself with the Combo flag. When drawn, it swaps or
 * registers its font with the host, fills an empty content and name from the first string, and
 * writes appearance markup and text. ItemOptions is a plain holder for a border style and three
 * colors.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	abstract internal class CanvasElement2 : CanvasElement, IPrintable, NativeFormField
	{
		private string[] tags;
		private TextFont document;
		public TextFont get_Document()
		{
			return this.document;
		}
		public void set_Document(TextFont A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᢲࠧⴚ₌Ⴞॺ㉹ሷᑾᣄ⩦Ṣ꧀碨멦ᳬᲰĊɊỈି₎", 14));
			}
			// The font is prepared only when a different instance is set; setting the same one
			// again keeps the already prepared instance.
			if (this.document != A_0)
			{
				this.document = PdfUtilities.Prepare(A_0);
			}
		}
		public string[] get_Tags()
		{
			return this.tags;
		}
		public void set_Tags(string[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᢲࠧⴚ₌ሲ㉲ሻᑣᣅ⩦Ṻ꧀碨멦ᳬᲰĊɊỈତଙ㇑┝⭀⿎㩎㕸", 18));
			}
			// Stores a copy, so later changes to the caller's array do not reach the element.
			this.tags = (A_0.Clone() as string[]);
		}
		/// <summary>
		/// Each boolean option here is one bit of the element flags, and each setter changes only
		/// its own bit.
		/// </summary>
		public bool get_ShowBorder()
		{
			return (this.GetFlags() & ElementFlags.MultiSelect) == ElementFlags.MultiSelect;
		}
		public void set_ShowBorder(bool A_0)
		{
			if (A_0)
			{
				this.SetFlags(this.GetFlags() | ElementFlags.MultiSelect);
				return;
			}
			this.SetFlags(this.GetFlags() & ~ElementFlags.MultiSelect);
		}
		public bool get_ShowFill()
		{
			return (this.GetFlags() & ElementFlags.Sort) == ElementFlags.Sort;
		}
		public void set_ShowFill(bool A_0)
		{
			if (A_0)
			{
				this.SetFlags(this.GetFlags() | ElementFlags.Sort);
				return;
			}
			this.SetFlags(this.GetFlags() & ~ElementFlags.Sort);
		}
		/// <summary>
		/// Inverted flag: Clipped is true while DoNotSpellCheck is clear, and setting Clipped to
		/// false sets that bit.
		/// </summary>
		public bool get_Clipped()
		{
			return (this.GetFlags() & ElementFlags.DoNotSpellCheck) == 0;
		}
		public void set_Clipped(bool A_0)
		{
			if (!A_0)
			{
				this.SetFlags(this.GetFlags() | ElementFlags.DoNotSpellCheck);
				return;
			}
			this.SetFlags(this.GetFlags() & ~ElementFlags.DoNotSpellCheck);
		}
		public bool get_KeepTogether()
		{
			return (this.GetFlags() & ElementFlags.CommitOnSelChange) == ElementFlags.CommitOnSelChange;
		}
		public void set_KeepTogether(bool A_0)
		{
			if (A_0)
			{
				this.SetFlags(this.GetFlags() | ElementFlags.CommitOnSelChange);
				return;
			}
			this.SetFlags(this.GetFlags() & ~ElementFlags.CommitOnSelChange);
		}
		public CanvasElement2(AnnotationParent A_0, RectangleF A_1, string[] A_2, TextFont A_3)
			: base(A_0, A_1)
		{
			if (A_2 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᢲࠧⴚ₌ሲ㉲ሻᑣᣅ⩦Ṻ꧀碨멦ᳬᲰĊɊỈତଙ㇑┝⭀⿎㩎㕸", 6));
			}
			if (A_3 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᢲࠧⴚ₌Ⴞॺ㉹ሷᑾᣄ⩦Ṣ꧀碨멦ᳬᲰĊɊỈି₎", 6));
			}
			// Goes through the setters, so the tag array is copied and the font prepared just as
			// on later changes.
			this.set_Tags(A_2);
			this.set_Document(A_3);
		}
		public override void WriteObject(FilteredStreamWriter A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᢲࠧⴚ₌ሲ《ᑹᣗ⩫Ṩꧤ碢멺ᳯᲰ", 3));
			}
			// Makes tags an empty array rather than null before the base class writes the object.
			if (this.tags == null)
			{
				this.tags = new string[0];
			}
			base.WriteObject(A_0);
		}
		protected internal override string GetHeaderText()
		{
			return RepeatingCanvasInPdfPageEventParams.DecodeString("ቼ᡺ଽบ᐀ᨎ⏄㹀", 0x12);
		}
		protected override void BuildEntries()
		{
			base.BuildEntries();
			// Tag entries are added after the base entries.
			this.AddTagEntries();
		}
		private void AddTagEntries()
		{
			TextElement key = this.jy(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᢲଶข", 5));
			ElementList list = new ElementList();
			// One PDF string per tag, in array order; an empty tag array gives an empty list.
			for (int i = 0; i < this.get_Tags().Length; i++)
			{
				PdfString p = new PdfString(this.get_Tags()[i]);
				list.Add(p);
			}
			this.Add(key, list);
		}
	}
    internal class TextCanvasElement : CanvasElement2, ComboBoxImpl, IPrintable, NativeFormField
	{
		public bool get_IsUnderlined()
		{
			return (this.GetFlags() & ElementFlags.Edit) == ElementFlags.Edit;
		}
		public void set_IsUnderlined(bool A_0)
		{
			if (A_0)
			{
				this.SetFlags(this.GetFlags() | ElementFlags.Edit);
				return;
			}
			this.SetFlags(this.GetFlags() & ~ElementFlags.Edit);
		}
		public TextCanvasElement(AnnotationParent A_0, RectangleF A_1, string[] A_2, TextFont A_3, PageBuilder A_4)
			: base(A_0, A_1, A_2, A_3)
		{
			// Adds Combo to whatever flags the base constructor set.
			this.SetFlags(this.GetFlags() | ElementFlags.Combo);
			this.Host = A_4;
		}
		protected override void DrawWith(PdfContext A_0)
		{
			if (this.Host != null)
			{
				// When what ᜇ() returns is a TextFont2, the font is replaced by a FontMetrics2 on
				// the host's default font that copies size and style; without a default font it
				// stays unchanged. Any other font is registered with the host.
				if ((this.get_Document() as FontMetrics2).ᜇ() is TextFont2)
				{
					FontBase defaultFont = this.Host.GetDefaultFont();
					if (defaultFont != null)
					{
						FontMetrics2 metrics = new FontMetrics2(defaultFont);
						metrics.SetSize(this.get_Document().Size());
						metrics.SetBold(this.get_Document().IsBold());
						metrics.SetItalic(this.get_Document().IsItalic());
						metrics.SetUnderline(this.get_Document().IsUnderline());
						metrics.SetStrikeout(this.get_Document().IsStrikeout());
						this.set_Document(metrics);
					}
				}
				else
				{
					this.Host.RegisterFont(this.get_Document());
				}
			}
			// The first tag, or empty when there are none; it is taken before the sort below, so
			// it is the first tag as given.
			string text = this.get_Tags().Length != 0 ? this.get_Tags()[0] : string.Empty;
			if (this.GetContent() == null || this.GetContent().Length == 0)
			{
				this.SetContent(text);
			}
			if (this.GetName() == null || this.GetName().Length == 0)
			{
				this.SetName(text);
			}
			// A parent value of 0 draws the outline form; any other value draws the content form.
			if ((int)this.GetCurrentState().get_Parent() == 0)
			{
				this.DrawOutline(this.GetCanvas().og());
			}
			else
			{
				this.DrawContent(this.GetCanvas().og());
			}
			// The markup is the footer markup for the state's body value followed by the font's
			// container markup, stored as one PDF string.
			StringBuilder stringBuilder = new StringBuilder();
			RepeatingCanvasRenderer renderer = this.GetCanvas().og() as RepeatingCanvasRenderer;
			RenderContext context = renderer.CreatePageOptions();
			renderer.AppendFooterMarkup(context, this.GetCurrentState().get_Body(), stringBuilder);
			renderer.WriteContainerTo(this.get_Document(), stringBuilder);
			this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("ቼᡫ", 9), new PdfString(stringBuilder.ToString()));
			if (this.get_ShowFill())
			{
				// Sorts the stored tag array in place with the default comparer; the text was
				// already taken above.
				Array.Sort(this.get_Tags(), Comparer.Default);
			}
			if (this.IsReady())
			{
				RectangleF value = this.GetCursor().ᜀ();
				value.X += 2f;
				// Insets the text 2 units from the left and centers one line vertically; for
				// example, a height of 20 and a line height of 12 move Y down by 4.
				value.Y += (value.Height - this.get_Document().GetLineHeight()) / 2f;
				renderer.WriteTextAtCoords(value.X, value.Y, text, this.get_Document());
			}
		}
	}
    internal class ItemOptions : ElementBase
	{
		private BorderStyleKind parent;
		private PdfColor2 header;
		private PdfColor2 body;
		private PdfColor2 footer;
		public static ItemOptions Create()
		{
			return new ItemOptions();
		}
		public BorderStyleKind get_Parent()
		{
			return this.parent;
		}
		public void set_Parent(BorderStyleKind A_0)
		{
			if (this.parent != A_0)
			{
				this.parent = A_0;
			}
		}
		public PdfColor2 get_Header()
		{
			return this.header;
		}
		public void set_Header(PdfColor2 A_0)
		{
			this.header = A_0;
		}
		public PdfColor2 get_Body()
		{
			return this.body;
		}
		public void set_Body(PdfColor2 A_0)
		{
			this.body = A_0;
		}
		public PdfColor2 get_Footer()
		{
			return this.footer;
		}
		public void set_Footer(PdfColor2 A_0)
		{
			this.footer = A_0;
		}
	}
}
