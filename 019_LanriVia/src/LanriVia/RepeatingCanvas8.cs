using System;
using System.Drawing;

namespace LanriVia
{
	internal class RepeatingCanvas8 : RepeatingCanvasElement2
	{
		private PdfDictionary layer;
		private IPdfElement element;

		internal PdfDictionary Layer()
		{
			if (this.layer == null)
			{
				this.layer = new PdfDictionary();
			}
			return this.layer;
		}

		public void Prepare()
		{
			this.BuildLayout();
		}

		public RepeatingCanvas8(ElementWalker A_0, RectangleF A_1) : base(A_0, A_1)
		{
			this.Initialize();
		}

		public RepeatingCanvas8(CanvasContext A_0, RectangleF A_1) : base(A_0, A_1)
		{
			this.Initialize();
		}

		public RepeatingCanvas8(CanvasContext A_0, IPdfElement A_1, RectangleF A_2) : this(A_0, A_2)
		{
			int num = 0x11;
			this.element = A_1;
			base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num), new PageWrapper(A_1));
		}

		public override AnnotationKind Placement()
		{
			return AnnotationKind.Widget;
		}

		protected override void BuildLayout()
		{
			int num2 = 5;
			this.AttachLayer();
			base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num2), new PageWrapper(this.Owner() as IPdfElement));
			base.BuildLayout();
		}

		private void Initialize()
		{
			int index = 1;
			base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index), this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index)));
			if (this.element != null)
			{
				base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index), new PageWrapper(this.element));
			}
			this.SetOptions(this.Options() | FieldFlags.Bordered);
		}

		private void AttachLayer()
		{
			int num2 = 9;
			this.SetElement(this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num2)), this.Layer());
		}
	}
}

namespace LanriVia
{
	internal abstract class ContentSourceBase : ContentBuffer
	{
		private ElementList firstPart;
		private ElementList secondPart;

		protected abstract int ComputeSize();

		public ElementList SecondPart()
		{
			return this.secondPart;
		}

		public void SetSecondPart(ElementList A_0)
		{
			if ((object)this.secondPart == (object)A_0)
			{
				return;
			}
			this.secondPart = A_0;
		}

		public ElementList FirstPart()
		{
			return this.firstPart;
		}

		public void SetFirstPart(ElementList A_0)
		{
			if ((object)this.firstPart == (object)A_0)
			{
				return;
			}
			this.firstPart = A_0;
		}

		public ContentSourceBase()
		{
			this.AddSize();
		}

		public override void Serialize(PdfStreamWriter A_0)
		{
			int num3 = 0xB;
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num3));
			}
			this.AddChildren();
			this.PostInitialize();
			base.Serialize(A_0);
		}

		private void AddSize()
		{
			int num3 = 7;
			if (this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num3)))
			{
				return;
			}
			LongItem sizeItem = new LongItem(this.ComputeSize());
			base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num3), sizeItem);
		}

		protected virtual void AddChildren()
		{
			int index = 2;
			if (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index)))
			{
				base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index), this.FirstPart());
			}
			if (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index)))
			{
				base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, index), this.SecondPart());
			}
		}

		protected virtual void PostInitialize()
		{
		}
	}
}

namespace LanriVia
{
	internal struct ElementData
	{
		private bool enabled;
		private int order;
		private float opacity;
		private int depth;
		private string label;

		public bool IsEnabled()
		{
			return this.enabled;
		}

		public int Order()
		{
			return this.order;
		}

		public void SetOrder(int A_0)
		{
			if (this.order == A_0)
			{
				return;
			}
			this.order = A_0;
		}

		public float Opacity()
		{
			return this.opacity;
		}

		public void SetOpacity(float A_0)
		{
			if (A_0 == this.opacity)
			{
				return;
			}
			this.opacity = A_0;
		}

		public int Depth()
		{
			return this.depth;
		}

		public void SetDepth(int A_0)
		{
			if (this.depth == A_0)
			{
				return;
			}
			this.depth = A_0;
		}

		internal string Label()
		{
			return this.label;
		}

		public ElementData(bool A_0, int A_1, float A_2, int A_3, string A_4)
		{
			this.enabled = A_0;
			this.order = A_1;
			this.opacity = A_2;
			this.depth = A_3;
			this.label = A_4;
		}
	}
}

namespace LanriVia
{
	internal struct TextBlock
	{
		private string text;
		private int wordCount;
		private float scale;
		private bool locked;

		public string Text()
		{
			return this.text;
		}

		public void SetText(string A_0)
		{
			string text;
			if (!(this.text != A_0))
			{
				return;
			}
			this.text = A_0;
			text = this.Text().Trim();
			this.wordCount = text.Split(new char[]
			{
				' '
			}).Length;
		}

		public int WordCount()
		{
			return this.wordCount;
		}

		public float Scale()
		{
			return this.scale;
		}

		public void SetScale(float A_0)
		{
			if (this.scale == A_0)
			{
				return;
			}
			this.scale = A_0;
		}

		public bool IsLocked()
		{
			return this.locked;
		}

		public void SetLocked(bool A_0)
		{
			if (this.locked == A_0)
			{
				return;
			}
			this.locked = A_0;
		}

		public TextBlock(string A_0, float A_1)
		{
			int num2 = 6;
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, num2));
			}
			this.text = null;
			this.wordCount = 0;
			this.scale = A_1;
			this.locked = false;
			this.SetText(A_0);
		}
	}
}
