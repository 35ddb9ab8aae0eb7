using System;
using System.Drawing;
using DradaVexPdf;
using LanriVia;

namespace LanriVia
{
	internal class RepeatingCanvasElement2 : PdfDictionary, IBaseProperties
	{
		private CanvasContext owner;

		private float margin;

		private RepeatingCanvas3 content;

		private FieldFlags options;

		private ElementBase parent;

		private PageWrapper pageWrapper;

		private ElementWalker walker;

		private Color backColor = Color.Empty;

		public RectangleF Bounds()
		{
			CanvasBox box = this[RepeatingCanvasInPdfPageEventParams.DecodeString("Ⲡ乶ஹ", 7)] as CanvasBox;
			if (box != null)
			{
				return box.Bounds;
			}
			return RectangleF.Empty;
		}

		public void SetBounds(RectangleF bounds)
		{
			CanvasBox box = this[RepeatingCanvasInPdfPageEventParams.DecodeString("㤶ᠸ㌺娼ா", 10)] as CanvasBox;
			if (box != null)
			{
				box.Bounds = bounds;
			}
			this.AddBounds(bounds);
		}

		public string Label()
		{
			PdfString label = this[RepeatingCanvasInPdfPageEventParams.DecodeString("1溺ᨾ", 8)] as PdfString;
			if (label != null)
			{
				return label.GetText();
			}
			return null;
		}

		public void SetLabel(string text)
		{
			PdfString label = this[RepeatingCanvasInPdfPageEventParams.DecodeString("⠶挶ᨼክㄾ䐰", 15)] as PdfString;
			string current = label != null ? label.GetText() : null;
			if (current != text)
			{
				this.AddLabel(text);
			}
		}

		public CanvasContext Owner()
		{
			return owner;
		}

		public Color BackColor()
		{
			return backColor;
		}

		public void SetBackColor(Color color)
		{
			if (backColor != color)
			{
				backColor = color;
			}
		}

		public float Margin()
		{
			return margin;
		}

		public void SetMargin(float value)
		{
			if (margin != value)
			{
				margin = value;
			}
		}

		public IBoundsAccessor Content()
		{
			if (content == null)
			{
				content = new RepeatingCanvas3(walker, Bounds());
			}
			return content;
		}

		public FieldFlags Options()
		{
			return options;
		}

		public void SetOptions(FieldFlags value)
		{
			if (options != value)
			{
				options = value;
			}
		}

		public ISourceProvider Parent()
		{
			return parent;
		}

		public void SetParent(ISourceProvider value)
		{
			if ((object)parent != (object)value)
			{
				parent = value as ElementBase;
			}
		}

		public virtual AnnotationKind Placement()
		{
			return AnnotationKind.Default;
		}

		public RepeatingCanvasElement2(ElementWalker walker, RectangleF bounds)
		{
			if (walker == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("䨶䌸氺吼儾呀䝂䥄摆搈眊爌瑎瑐漒渔渖攘攚挜搞㑠㕢椤搦㑨㝪㡬ege瑲", 1));
			}
			this.walker = walker;
			SetBounds(bounds);
			Initialize();
		}

		public RepeatingCanvasElement2(CanvasContext owner, RectangleF bounds)
			: this((owner as RepeatingCanvas6).GetDocument(), bounds)
		{
			this.owner = owner;
			this.SetOwner(owner);
		}

		public RepeatingCanvasElement2(CanvasContext owner, RectangleF bounds, string label)
			: this(owner, bounds)
		{
			SetLabel(label);
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("杶睸楺礼穾䭀", 15));
			}
			BuildLayout();
			CanvasBox box = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)] as CanvasBox;
			if (box == null)
			{
				base.Serialize(writer);
				return;
			}
			RectangleF r = box.Bounds;
			box.Bounds = this.TransformBounds(r);
			base.Serialize(writer);
			box.Bounds = r;
		}

		protected virtual void AttachOwner()
		{
			if (Owner() != null)
			{
				this.SetOwner(Owner());
			}
		}

		internal void SetOwner(CanvasContext value)
		{
			if (value != null)
			{
				RepeatingCanvas6 canvas = value as RepeatingCanvas6;
				if (pageWrapper == null)
				{
					pageWrapper = new PageWrapper(this);
				}
				if (canvas == null)
				{
					return;
				}
				if (canvas.GetElements().ContainsElement(pageWrapper))
				{
					return;
				}
				canvas.GetElements().AddElement(pageWrapper);
				owner = value;
				return;
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("䈶伸娺搼", 1));
		}

		internal virtual void RemoveFromOwner()
		{
			(Owner() as RepeatingCanvas6).GetElements().RemoveElement(pageWrapper);
		}

		protected void ApplyAlignment(AnnotationKind kind)
		{
			if (kind == 0)
			{
				kind = AnnotationKind.Default;
			}
			TextValue o = new TextValue(PdfHelper.EnumToString(kind));
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("开", 18), o);
		}

		protected void AddBounds(RectangleF bounds)
		{
			CanvasBox o = new CanvasBox(bounds);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("䀶㈸债录䈼刾", 3), o);
		}

		protected void AddLabel(string text)
		{
			PdfString o = new PdfString(text);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("愶✸款䄼嘾吀呂嘄䴆䈈擊瀌戎攐伒堔昖庘匚", 18), o);
		}

		protected void AddItem(NativeDestination item)
		{
			if (!(item is IPdfElement))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("弶唸嘺埼堾嬀喂嘄", 4));
			}
			Add(RepeatingCanvasInPdfPageEventParams.DecodeString("弶唸嘺埼堾嬀喂嘄", 4), item as IPdfElement);
		}

		protected void AddDefaultLabel()
		{
			TextValue o = new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("谶", 3));
			Add(RepeatingCanvasInPdfPageEventParams.DecodeString("谶", 3), o);
		}

		private void Initialize()
		{
			this.AddDefaultLabel();
			backColor = Color.Empty;
			margin = 0f;
			this.AttachOwner();
		}

		private void BuildAppearanceEntries()
		{
			AttachOwner();
			Color color = this.BackColor();
			if (!color.IsEmpty && !ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
			{
				ElementList colorEntry = new ElementList(PdfHelper.ColorToDeviceColor(this.BackColor()));
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), colorEntry);
			}
			if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
			{
				LongItem zero = new LongItem(0L);
				ElementList border = new ElementList();
				border.AddElement(zero);
				border.AddElement(zero);
				border.AddElement(new PdfNumber(this.Margin()));
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), border);
			}
			if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
			{
				this.ApplyAlignment(this.Placement());
			}
		}

		private void BuildFlagEntries()
		{
			if (content != null)
			{
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), content);
			}
			if (walker.RepeatMode() == ColorMode.Hidden)
			{
				options |= FieldFlags.Bordered;
			}
			if (options != 0)
			{
				this.AddFlagsEntry();
			}
			this.AddParentEntry();
		}

		private void AddParentEntry()
		{
			if (parent != null)
			{
				TextValue node = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("圶", 0));
				Add(node, parent);
			}
		}

		protected virtual void BuildLayout()
		{
			BuildAppearanceEntries();
			BuildFlagEntries();
		}

		internal RectangleF TransformBounds(RectangleF bounds)
		{
			RectangleF result = bounds;
			if (owner == null)
			{
				return result;
			}
			ElementLayouter layouter = owner.GetPainter() as ElementLayouter;
			layouter.MoveToNextLine(ref result);
			PointF location = layouter.ToPagePoint(result.X, result.Y);
			result.Location = location;
			return result;
		}

		private void AddFlagsEntry()
		{
			LongItem o = new LongItem((long)options);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("弶", 14), o);
		}
	}
}
