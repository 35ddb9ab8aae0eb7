using DradaVexPdf;
using System;
using System.Drawing;

namespace LanriVia
{
	internal sealed class ImageNodeFactory
	{
		public static INode CreateFromImage(System.Drawing.Image image)
		{
			int code = 8;
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
			}
			return new ForwardingNode(new PdfImage2(image));
		}

		public static INode CreateFromPath(string path)
		{
			int code = 16;
			if (path == null || path.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
			}
			return CreateFromImage(PdfHelper.LoadImageFromFile(path));
		}

		public static INode CreateCopy(INode source)
		{
			int code = 16;
			if (source == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
			}
			ForwardingNode copy = new ForwardingNode(((object)source as ForwardingNode).GetImage().Clone() as PdfImage2);
			((INode)copy).SetCurrentFrame(source.GetCurrentFrame());
			return copy;
		}
	}
}
