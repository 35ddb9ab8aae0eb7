using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class RepeatingPageCanvas : ContentBuffer, BitmapData2, PdfTemplate, IBaseStyle
	{
		public RepeatingPageCanvas(ElementWalker walker, RectangleF rectangleF)
		{
			int num = 3;
			if (walker == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ார\u0c81ี\u0f43༕ྗ\u1059᝟᡽\u175dᱟᵡὣụ⃧⇩Å∭┯♱✳⡵⥷⩹⭻⩽⵿ⱁⵃ❅┇╉▋❍❏║◓◕┙╛☝♟♡⢣ⲥⰧ⳩⭫⩭", num));
			}
			this.walker = walker;
			this.TitleText = this.walker.GenerateId();
			this.bounds = rectangleF;
		}

		BitmapData2 BitmapData2.FindPageElement(bool deep)
		{
			return this;
		}

		public AnchorMode NumberingStyle
		{
			get
			{
				return this.numberingStyle;
			}
			set
			{
				if (this.numberingStyle != value)
				{
					this.numberingStyle = value;
				}
			}
		}

		public RepeatingCanvasCollection ActiveCanvas
		{
			get
			{
				return this.GetObjectTable();
			}
		}

		public CanvasContent PageRenderer
		{
			get
			{
				if (this.renderer == null)
				{
					this.renderer = new ElementLayouter(this.walker, this);
				}
				return this.renderer;
			}
		}

		private BitmapData2 Self
		{
			get
			{
				return this;
			}
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			int num = 5;
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ார\u0c81ี\u0f43༕ྗ\u1059᝟᡽\u175dᱟᵡὣụ⃧⇩Å∭┯♱✳⡵⥷⩹⭻⩽⵿ⱁⵃ❅┇╉▋❍❏║◓◕┙╛☝♟♡⢣ⲥⰧ⳩⭫⩭", num));
			}
			this.WriteEntries();
			this.WriteTransform();
			base.Serialize(writer);
		}

		private void WriteEntries()
		{
			this.AddNameEntry();
			this.AddVersionEntry();
			this.AddStateEntry();
			this.AddStyleEntry();
			this.AddBoxEntry();
			this.AddWidthEntry();
			this.AddHeightEntry();
			this.AddDictionaryEntry();
		}

		private void AddDictionaryEntry()
		{
			int num = 14;
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ந\u0c89\u0e3bམ྇\u1051᝟᡼ὸὼ℺∰♢⠤⭦", num), (IPdfElement)this.Self.GetChildLayout());
		}

		private void WriteTransform()
		{
			this.AddMatrixEntry();
		}

		private void AddNameEntry()
		{
			int num = 11;
			TextValue textValue = new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("ன\u0c81ผ༃ྉ᝟᡽", num));
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ன\u0c81ผ༃ྉ᝟᡽", num), textValue);
		}

		private void AddVersionEntry()
		{
			int num = 13;
			LongItem longItem = new LongItem(1L);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("த\u0c97ศ༑ཏ\u103d᝟᡽ᱟὯ∫╾☼⤸〻", num), longItem);
		}

		private void AddStateEntry()
		{
			int num = 11;
			long num2;
			if (this.IsEnabled2)
			{
				num2 = 2L;
			}
			else
			{
				num2 = 1L;
			}
			LongItem longItem = new LongItem(num2);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ன\u0c81ผ༃ྉ᝟᡽", num), longItem);
		}

		private void AddStyleEntry()
		{
			int num = 15;
			LongItem longItem = new LongItem((long)((int)this.NumberingStyle));
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ழ\u0c99ภ༅༅༇", num), longItem);
		}

		private void AddBoxEntry()
		{
			int num = 6;
			CanvasBox canvasBox = new CanvasBox(new RectangleF(this.Location, this.Size));
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ม\u0c89\u0e3d\u0f4b༇ཏལྗ", num), canvasBox);
		}

		private void AddWidthEntry()
		{
			int num = 10;
			SizeF sizeF = this.Size;
			LongItem longItem = new LongItem((long)sizeF.Width);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ப\u0c8b\u0e3fό", num), longItem);
		}

		private void AddHeightEntry()
		{
			int num = 12;
			SizeF sizeF = this.Size;
			LongItem longItem = new LongItem((long)sizeF.Height);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ஈ\u0c85\u0e3f༉྇\u1055᝟᡽\u1771", num), longItem);
		}

		private void AddMatrixEntry()
		{
			int num = 15;
			if (this.LayoutInfo != null)
			{
				this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ழ\u0c99ภ༅༅༇", num), (IPdfElement)PdfHelper.ToMatrixValues(this.LayoutInfo.CurrentMatrix()));
			}
		}

		public PointF Location
		{
			get
			{
				return this.bounds.Location;
			}
			set
			{
				if (this.bounds.Location != value)
				{
					this.bounds.Location = value;
				}
			}
		}

		public SizeF Size
		{
			get
			{
				return this.bounds.Size;
			}
			set
			{
				if (this.bounds.Size != value)
				{
					this.bounds.Size = value;
				}
			}
		}

		public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
			set
			{
				if (this.bounds != value)
				{
					this.bounds = value;
				}
			}
		}

		PdfPageDictionary BitmapData2.GetChildLayout()
		{
			if (this.pageDictionary == null)
			{
				this.pageDictionary = new PdfPageDictionary();
			}
			return this.pageDictionary;
		}

		void BitmapData2.SetChildLayout(PdfPageDictionary value)
		{
			if (this.pageDictionary != value)
			{
				this.pageDictionary = value;
			}
		}

		SizeF BitmapData2.GetBoxSize() { return this.Size; }
		CanvasContent BitmapData2.GetPainter() { return this.PageRenderer; }
		float BitmapData2.GetLeftOffset() { return this.DefaultOffsetX; }
		float BitmapData2.GetTopOffset() { return this.DefaultOffsetY; }
		float BitmapData2.GetRightOffset() { return this.DefaultScaleX; }
		float BitmapData2.GetBottomOffset() { return this.DefaultScaleY; }
		RepeatingCanvasCollection BitmapData2.GetLayoutItems() { return this.ActiveCanvas; }

		public float DefaultOffsetX
		{
			get
			{
				return 0f;
			}
		}

		public float DefaultScaleX
		{
			get
			{
				return 0f;
			}
		}

		public float DefaultOffsetY
		{
			get
			{
				return 0f;
			}
		}

		public float DefaultScaleY
		{
			get
			{
				return 0f;
			}
		}

		public Thickness DefaultOptions
		{
			get
			{
				return Thickness.Zero;
			}
		}

		public string TitleText
		{
			get
			{
				return this.titleText;
			}
			set
			{
				if (this.titleText != value)
				{
					this.titleText = value;
				}
			}
		}

		public bool IsEnabled2
		{
			get
			{
				return this.enabled;
			}
		}

		public TransformMatrix LayoutInfo
		{
			get
			{
				return this.transform;
			}
		}

		private RectangleF bounds;

		private PdfPageDictionary pageDictionary;

		private TransformMatrix transform;

		private string titleText;

		private bool enabled = true;

		private AnchorMode numberingStyle = AnchorMode.Default;

		private CanvasContent renderer;

		private ElementWalker walker;
	}
}
