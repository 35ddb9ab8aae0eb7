using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace LanriVia
{
	internal partial class ElementRenderer : PdfObjectBase, IPageEventHandler, IDisposable, IElement, IPdfWritable
	{
		private struct PdfRenderItem
		{
			public ArrayElement Font;
			public RectangleF Bounds, ClipBounds;
			public IElement Content;
			public PdfRenderItem(ArrayElement font, RectangleF bounds, RectangleF clipBounds, IElement content)
			{
				Font = font;
				Bounds = bounds;
				ClipBounds = clipBounds;
				Content = content;
			}
		}
		private struct ElementAttachment
		{
			public string Text;
			public float Width;
			public ElementAttachment(string text, float width)
			{
				Text = text;
				Width = width;
			}
		}
		private delegate object WriteCallback();
		private delegate void DrawCallback(object value);
		private delegate void LayoutState();
		private delegate PdfResource FontCallback();
		private string ExtractTagName(string value)
		{
			if (value[0] == '(')
			{
				int length = value.Length - 2;
				char[] chars = new char[length];
				value.CopyTo(1, chars, 0, length);
				return new string(chars);
			}
			if (value[0] == '<')
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 18));
			if (value[0] == '/')
			{
				int length = value.Length - 1;
				char[] chars = new char[length];
				value.CopyTo(1, chars, 0, length);
				return new string(chars);
			}
			return value;
		}
		private void AppendStyledRun(StringBuilder builder, string appearance, float size, string text, bool highlighted)
		{
			ColorValue black = new ColorValue((byte)0, (byte)0, (byte)0);
			ColorValue highlight = new ColorValue(SystemColors.ActiveCaptionText);
			if (highlighted)
			{
				builder.Append(highlight.ToOperator(IMetadata.DeviceRgb, false));
				builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			}
			else if (IsBlankValue(appearance))
			{
				builder.Append(black.ToOperator(IMetadata.DeviceRgb, false));
				builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			}
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(size.ToString(CultureInfo.InvariantCulture));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(text);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
		}
		private bool IsBlankValue(string value)
		{
			StreamTextReader reader = new StreamTextReader(new MemoryStream(Encoding.ASCII.GetBytes(value)));
			reader.Seek(0L);
			reader.ReadToken();
			string token = reader.ReadToken();
			while (token != null && token != string.Empty)
			{
				token = reader.ReadToken();
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 3)
					|| token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 3)
					|| token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 3))
					return false;
			}
			return true;
		}
		private string[] ReadStringArray()
		{
			IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 1));
			if (entry == null)
				return null;
			ElementList list = resolver.Resolve(entry) as ElementList;
			if (list == null)
				return null;
			string[] values = new string[list.Count];
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				IElement item = resolver.Resolve(list.ItemAt(i));
				if (item is PdfString)
					values[i] = ((PdfString)item).Text();
				else if (item is ElementList)
					values[i] = (resolver.Resolve(((ElementList)item).ItemAt(1)) as PdfString).Text();
				else
					return null;
			}
			return values;
		}
		private float ParseFloat(string value)
		{
			StreamTextReader reader = new StreamTextReader(new MemoryStream(Encoding.ASCII.GetBytes(value)));
			reader.Seek(0L);
			float result = 0f;
			string current = reader.ReadToken();
			string next = reader.ReadToken();
			while (next != null && next != string.Empty)
			{
				current = next;
				next = reader.ReadToken();
				if (next == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 13))
					result = (float)double.Parse(current, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			return result;
		}
		private ElementAttachment ParseSizedText(string value)
		{
			StreamTextReader reader = new StreamTextReader(new MemoryStream(Encoding.ASCII.GetBytes(value)));
			reader.Seek(0L);
			float size = 0f;
			string current = reader.ReadToken();
			string next = reader.ReadToken();
			string previous = null;
			ElementAttachment result = default(ElementAttachment);
			while (next != null && next != string.Empty)
			{
				previous = current;
				current = next;
				next = reader.ReadToken();
				if (next == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 5))
				{
					size = (float)double.Parse(current, NumberStyles.Float, CultureInfo.InvariantCulture);
					result.Text = previous;
					result.Width = size;
				}
			}
			return result;
		}
		private bool HasTextValue()
		{
			object value = GetFieldValue();
			if (value == null)
				return false;
			string text = value as string;
			if (text == null)
				return true;
			return text.Length != 0;
		}
		private PdfResource CreateTextStyle()
		{
			return null;
		}
	}
}
