using System;
using System.Collections;
using System.Text;
using System.Threading;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		private readonly byte[] markerBytes = new byte[4]
		{
			170,
			171,
			172,
			173
		};

		private Thickness margins = Thickness.Zero;

		private bool applyDefaults = true;

		private int limit = 10;

		private Hashtable namedObjects = new Hashtable();

		private int nextId = 1;

		private ArrayList childDocuments = new ArrayList();

		private ArrayList registeredElements = new ArrayList();

		private bool enabled = true;

		internal RepeatingCanvasHandler Content()
		{
			return canvasState;
		}

		internal PdfReference Template()
		{
			return colorSpaces;
		}

		internal void SetTemplate(PdfReference template)
		{
			if (colorSpaces != template)
			{
				colorSpaces = template;
			}
		}

		internal RepeatingCanvasRenderer Renderer()
		{
			if (pageWriter != null)
			{
				return pageWriter;
			}
			pageWriter = new RepeatingCanvasRenderer(this);
			return pageWriter;
		}

		public ImageCollection Elements()
		{
			return content;
		}

		public PropertyNode CurrentElement()
		{
			if (annotationList == null)
			{
				annotationList = new PropertyNode(this);
				Renderer().Page = annotationList;
				RegisterElement(annotationList);
			}
			return annotationList;
		}

		public NativeFlags State()
		{
			if (!Renderer().HasPendingCanvas())
			{
				return NativeFlags.None;
			}
			return NativeFlags.Busy;
		}

		public void SetState(NativeFlags state)
		{
			Renderer().SetBusy(state == NativeFlags.Busy);
		}

		public ColorMode RepeatMode()
		{
			return repeatMode;
		}

		public ColorSpaceKind ColorSpace()
		{
			return images;
		}

		internal bool IsVisible()
		{
			return isFinal;
		}

		internal bool IsActive()
		{
			return active;
		}

		public bool IsEnabled()
		{
			return enabled;
		}

		public void SetEnabled(bool value)
		{
			enabled = value;
		}

		internal void AddPageStart(LinkCollection handler)
		{
			LinkCollection current = pageEndHandlers;
			LinkCollection previous;
			do
			{
				previous = current;
				LinkCollection combined = (LinkCollection)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref pageEndHandlers, combined, previous);
			}
			while (current != previous);
		}

		internal void RemovePageStart(LinkCollection handler)
		{
			LinkCollection current = pageEndHandlers;
			LinkCollection previous;
			do
			{
				previous = current;
				LinkCollection remaining = (LinkCollection)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref pageEndHandlers, remaining, previous);
			}
			while (current != previous);
		}

		internal void AddPageEnd(LinkCollection handler)
		{
			LinkCollection current = endHandler;
			LinkCollection previous;
			do
			{
				previous = current;
				LinkCollection combined = (LinkCollection)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref endHandler, combined, previous);
			}
			while (current != previous);
		}

		internal void RemovePageEnd(LinkCollection handler)
		{
			LinkCollection current = endHandler;
			LinkCollection previous;
			do
			{
				previous = current;
				LinkCollection remaining = (LinkCollection)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref endHandler, remaining, previous);
			}
			while (current != previous);
		}

		public ElementWalker()
		{
			InitializeState();
		}

		/// <summary>Opens the PDF document read from the stream.</summary>
		public ElementWalker(System.IO.Stream stream)
			: this(stream, null)
		{
		}

		/// <summary>Opens the encrypted PDF document read from the stream with its user password.</summary>
		public ElementWalker(System.IO.Stream stream, string password)
		{
			this.fileName = password;
			this.LoadFromStream(stream);
		}

		public ElementWalker(string file)
			: this(file, null)
		{
		}

		public ElementWalker(string file, string password)
			: this(new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), password)
		{
		}

		/// <summary>Depth of the page events being raised.</summary>
		public int EventDepth;

		public PdfOpacity CreateOpacity(int opacity)
		{
			return new ScalingOptions(opacity);
		}

		public static GradientBrush CreateGradient(System.Drawing.Color start, System.Drawing.Color end, System.Drawing.Drawing2D.LinearGradientMode mode)
		{
			return new GradientBrush(mode, start, end);
		}

		public static RenderContext CreateRenderContext()
		{
			return new CanvasSettings();
		}

		/// <summary>
		/// Writes the document: the page end handlers finish the pages first; a loaded document they copied
		/// unchanged is not written again.
		/// </summary>
		public void SaveToStream(System.IO.Stream stream)
		{
			PdfStreamWriter writer = new PdfStreamWriter(stream, this.textEncoding);
			writer.Owner = this;
			PageEventArgs args = new PageEventArgs(writer);
			long start = stream.Position;
			this.RaisePageStart(args);
			this.RaisePageEnd(args);
			if (stream.Position == start)
			{
				this.WriteContent(writer);
				this.Renderer().WriteContent(writer);
			}
			writer.Flush();
		}

		public void SaveToFile(string file)
		{
			using (System.IO.FileStream stream = new System.IO.FileStream(file, System.IO.FileMode.Create, System.IO.FileAccess.Write))
			{
				this.SaveToStream(stream);
			}
		}

		public ElementWalker(ColorMode mode, ColorSpaceKind template, ColorProfileKind profile)
			: this()
		{
			int stringKey = 15;
			repeatMode = mode;
			images = template;
			if (repeatMode == ColorMode.Hidden)
			{
				CurrentElement().Resolved.ToString();
				SetState(NativeFlags.None);
				AddRunningFooter();
				return;
			}
			if (repeatMode == ColorMode.Visible)
			{
				SetState(NativeFlags.None);
				PropertyNode node = CurrentElement() as PropertyNode;
				if (node != null)
				{
					node.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString("Test page 1 header text"));
					node.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString("Test page 2 header text"));
					node.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue("#PAGE_NUMBER#"));
					node.ExpiryDate = DateTime.Now;
					node.ApplyDate(DateTime.Now);
					if (node.TextValue == string.Empty)
					{
						node.TextValue = "<div style=\"font-size:9pt; font-family:verdana,geneva,sans-serif;\"><i>\r\n\t\t\t\t\t\t\t\tEvaluation &ndash; HTML To Pdf .NET Core component<br/>\r\n\t\t\t\t\t\t\t\tPurchase on https://www.hiqpdf.com/Product.aspx?ProductId=13\r\n\t\t\t\t\t\t\t</i></div>\r\n\t\t\t\t\t\t\t<div style=\"text-align:center; font-size:10pt; font-family:verdana,geneva,sans-serif;\"> \r\n\t\t\t\t\t\t\t\t<i>Evaluation version of this software. The HTML pages used in this sample are property of the respective owners.</i>\r\n\t\t\t\t\t\t\t</div>";
					}
				}
				PdfDictionary settings = new PdfDictionary();
				settings.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				ElementList list = new ElementList();
				list.InsertElement(0, settings);
				Content().SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), list);
				return;
			}
			if (images == ColorSpaceKind.Rgb && profile != ColorProfileKind.Default)
			{
				AddRunningFooter();
			}
		}

		private void AddRunningFooter()
		{
			PdfDictionary settings = new PdfDictionary();
			ContentBuffer buffer = new ContentBuffer();
			((PdfDictionary)buffer).SetElementByName("width", new LongItem(3L));
			buffer.SetBytes(this.GetFooterStyle());
			settings.SetElementByName("table.running.left", new PageWrapper(buffer));
			settings.SetElementByName("table.running.center", new PdfString(string.Empty));
			settings.SetElementByName("table.running.right", new PdfString(""));
			settings.SetElementByName("labelAuthor.running.date.visibility", new PdfString(string.Empty));
			settings.SetElementByName("labelAuthor.running.date.width", new PdfString(""));
			settings.SetElementByName("running.date.font", new TextValue("Verdana,Geneva,Arial,Helvetica,Sans-Serif"));
			settings.SetElementByName("running.date.font.size", new TextValue("7pt"));
			ElementList list = new ElementList();
			list.AddElement(settings);
			Content().SetElementByName("footer.running", list);
		}

		/// <summary>
		/// An sRGB ICC profile (version 2, gamma 2.2 curves, D50 white point) for the output intent.
		/// </summary>
		private byte[] GetFooterStyle()
		{
			System.IO.MemoryStream tags = new System.IO.MemoryStream();
			ArrayList table = new ArrayList();
			AddProfileTag(table, tags, "desc", ProfileText("desc", "sRGB", true));
			AddProfileTag(table, tags, "cprt", ProfileText("text", "No copyright", false));
			AddProfileTag(table, tags, "wtpt", ProfileXyz(0.9642, 1.0, 0.8249));
			AddProfileTag(table, tags, "rXYZ", ProfileXyz(0.4361, 0.2225, 0.0139));
			AddProfileTag(table, tags, "gXYZ", ProfileXyz(0.3851, 0.7169, 0.0971));
			AddProfileTag(table, tags, "bXYZ", ProfileXyz(0.1431, 0.0606, 0.7141));
			byte[] curve = new byte[] { 0x63, 0x75, 0x72, 0x76, 0, 0, 0, 0, 0, 0, 0, 1, 0x02, 0x33, 0, 0 };
			AddProfileTag(table, tags, "rTRC", curve);
			AddProfileTag(table, tags, "gTRC", curve);
			AddProfileTag(table, tags, "bTRC", curve);
			int dataStart = 128 + 4 + table.Count * 12;
			System.IO.MemoryStream profile = new System.IO.MemoryStream();
			byte[] header = new byte[128];
			WriteProfileInt(header, 0, dataStart + (int)tags.Length);
			Encoding.ASCII.GetBytes("none").CopyTo(header, 4);
			WriteProfileInt(header, 8, 0x02100000);
			Encoding.ASCII.GetBytes("mntrRGB XYZ ").CopyTo(header, 12);
			Encoding.ASCII.GetBytes("acsp").CopyTo(header, 36);
			WriteProfileInt(header, 68, 0xF6D6);
			WriteProfileInt(header, 72, 0x10000);
			WriteProfileInt(header, 76, 0xD32D);
			profile.Write(header, 0, header.Length);
			byte[] count = new byte[4];
			WriteProfileInt(count, 0, table.Count);
			profile.Write(count, 0, 4);
			foreach (int[] entry in table)
			{
				byte[] record = new byte[12];
				WriteProfileInt(record, 0, entry[0]);
				WriteProfileInt(record, 4, dataStart + entry[1]);
				WriteProfileInt(record, 8, entry[2]);
				profile.Write(record, 0, 12);
			}
			tags.WriteTo(profile);
			return profile.ToArray();
		}

		private static void AddProfileTag(ArrayList table, System.IO.MemoryStream tags, string signature, byte[] data)
		{
			byte[] name = Encoding.ASCII.GetBytes(signature);
			table.Add(new int[] { (name[0] << 24) | (name[1] << 16) | (name[2] << 8) | name[3], (int)tags.Length, data.Length });
			tags.Write(data, 0, data.Length);
			while (tags.Length % 4 != 0)
			{
				tags.WriteByte(0);
			}
		}

		private static byte[] ProfileXyz(double x, double y, double z)
		{
			byte[] data = new byte[20];
			Encoding.ASCII.GetBytes("XYZ ").CopyTo(data, 0);
			WriteProfileInt(data, 8, (int)Math.Round(x * 65536));
			WriteProfileInt(data, 12, (int)Math.Round(y * 65536));
			WriteProfileInt(data, 16, (int)Math.Round(z * 65536));
			return data;
		}

		private static byte[] ProfileText(string type, string text, bool described)
		{
			byte[] ascii = Encoding.ASCII.GetBytes(text + "\0");
			byte[] data = new byte[described ? 12 + ascii.Length + 78 : 8 + ascii.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(data, 0);
			if (described)
			{
				WriteProfileInt(data, 8, ascii.Length);
				ascii.CopyTo(data, 12);
			}
			else
			{
				ascii.CopyTo(data, 8);
			}
			return data;
		}

		private static void WriteProfileInt(byte[] data, int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}
	}
}
