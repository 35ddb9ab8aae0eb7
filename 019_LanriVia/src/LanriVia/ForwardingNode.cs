using DradaVexPdf;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LanriVia
{
	internal class ForwardingNode : PdfDictionary, INode, IPdfLayer
	{
		private INode _inner;

		public PdfImage2 GetImage()
		{
			return (object)this._inner as PdfImage2;
		}

		public void SetImage(PdfImage2 image)
		{
			if ((object)this._inner != (object)image)
			{
				this._inner = image;
			}
		}

		public int GetOrder()
		{
			return this.GetImage().GetCurrentFrame();
		}

		public void SetOrder(int order)
		{
			this.GetImage().SetCurrentFrame(order);
		}

		public int GetCount()
		{
			return this.GetImage().GetFrameCount();
		}

		int INode.GetCurrentFrame()
		{
			return this.GetOrder();
		}

		void INode.SetCurrentFrame(int value)
		{
			this.SetOrder(value);
		}

		int INode.GetFrameCount()
		{
			return this.GetCount();
		}

		public IPdfElement GetContainer()
		{
			return (object)this._inner as IPdfElement;
		}

		public System.Drawing.Image GetSourceImage()
		{
			return this._inner.GetSourceImage();
		}

		public int GetPixelWidth()
		{
			return this._inner.GetPixelWidth();
		}

		public int GetPixelHeight()
		{
			return this._inner.GetPixelHeight();
		}

		public bool GetIsMetafile()
		{
			return this._inner.GetIsMetafile();
		}

		public Metafile GetMetafile()
		{
			return this._inner.GetMetafile();
		}

		public MemoryStream GetMemoryBuffer()
		{
			return this._inner.GetMemoryBuffer();
		}

		public bool GetIsPrepared()
		{
			return this._inner.GetIsPrepared();
		}

		public void ApplyOptions(ElementWalker walker)
		{
			this._inner.ApplyOptions(walker);
		}

		public float GetHorizontalDpi()
		{
			return this._inner.GetHorizontalDpi();
		}

		public float GetVerticalDpi()
		{
			return this._inner.GetVerticalDpi();
		}

		protected internal string GetLabel()
		{
			return ((PdfImage2)(object)this._inner).GetColorSpaceNameValue();
		}

		protected internal void SetLabel(string label)
		{
			((PdfImage2)(object)this._inner).SetColorSpaceName(label);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			ForwardingNode other = obj as ForwardingNode;
			if (other == null)
			{
				return false;
			}
			return this.GetImage().EqualsImage(other.GetImage());
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			int code = 3;
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
			}
			this.GetImage().Serialize(writer);
		}

		public ForwardingNode(INode inner)
		{
			int code = 3;
			if (inner == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
			}
			this._inner = inner;
		}
	}
}
