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

		public IPdfElement GetContainer()
		{
			return (object)this._inner as IPdfElement;
		}

		public System.Drawing.Image GetSourceImage()
		{
			return this._inner.GetSourceImage();
		}

		public int GetPageNumber()
		{
			return this._inner.GetPageNumber();
		}

		public int GetRowCount()
		{
			return this._inner.GetRowCount();
		}

		public bool IsReady()
		{
			return this._inner.IsReady();
		}

		public Metafile GetMetafile()
		{
			return this._inner.GetMetafile();
		}

		public MemoryStream GetStream()
		{
			return this._inner.GetStream();
		}

		public bool IsClosed()
		{
			return this._inner.IsClosed();
		}

		public void Render(ElementWalker walker)
		{
			this._inner.Render(walker);
		}

		public float GetWidth()
		{
			return this._inner.GetWidth();
		}

		public float GetHeight()
		{
			return this._inner.GetHeight();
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
