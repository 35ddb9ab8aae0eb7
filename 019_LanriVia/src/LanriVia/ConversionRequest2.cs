namespace LanriVia {
	using DradaVexPdf;
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Text;

	internal class ConversionRequest2
	{
		public ConversionRequest2(bool useUrl, string url, string htmlCode, string baseUrl, string text4, string text5, ConversionMode2 conversionMode, uint timeout, uint value8, uint value9, ConversionTriggerMode triggerMode, int value11, int value12, int value13, bool flag14, int value15, int value16, int value17, int value18, bool flag19, bool flag20, bool flag21, int value22, bool flag23, bool flag24, PdfAutoOutlines autoOutlines, PdfTableOfContents tableOfContents, string[] list27, bool flag28, string[] list29, bool flag30, string[] list31, string[] list32, string[] list33, HttpAuthentication authentication, BrowserImpersonation browserImpersonation, bool flag36, HttpHeadersCollection headers, bool flag38, HttpCookiesCollection cookies, HttpPostFieldsCollection postFields, bool flag41, bool flag42, bool flag43, bool flag44, bool flag45, bool flag46, bool flag47, bool flag48, bool flag49, NetworkProxy proxy, string text51, string text52, bool flag53, bool flag54, bool flag55, bool flag56, bool flag57, bool flag58, bool flag59, bool flag60, bool flag61, bool flag62, bool flag63, bool flag64, bool flag65, string text66, bool flag67)
		{
			if (useUrl)
			{
				if (url == null || url.Trim().Length == 0)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				}
			}
			this.useUrl = useUrl;
			this.url = ((url == null) ? string.Empty : url);
			this.htmlCode = ((htmlCode == null) ? string.Empty : htmlCode);
			this.baseUrl = ((baseUrl == null) ? string.Empty : baseUrl);
			this.text4 = ((text4 == null) ? string.Empty : text4);
			this.text5 = ((text5 == null) ? string.Empty : text5);
			this.conversionMode = conversionMode;
			this.timeout = timeout;
			this.value8 = value8;
			this.value9 = value9;
			this.triggerMode = triggerMode;
			this.value11 = value11;
			this.value12 = value12;
			this.value13 = value13;
			this.flag14 = flag14;
			this.value15 = value15;
			this.value16 = value16;
			this.value17 = value17;
			this.value18 = value18;
			this.flag19 = flag19;
			this.flag61 = flag61;
			this.flag62 = flag62;
			this.flag63 = flag63;
			this.flag64 = flag64;
			this.flag65 = flag65;
			this.flag20 = flag20;
			this.flag21 = flag21;
			this.value22 = value22;
			this.flag23 = flag23;
			this.flag24 = flag24;
			this.autoOutlines = ((autoOutlines == null) ? new PdfAutoOutlines() : autoOutlines);
			this.list27 = ((list27 == null) ? new string[0] : list27);
			this.flag28 = flag28;
			this.tableOfContents = ((tableOfContents == null) ? new PdfTableOfContents() : tableOfContents);
			this.list29 = ((list29 == null) ? new string[0] : list29);
			this.list31 = ((list31 == null) ? new string[0] : list31);
			this.list32 = ((list32 == null) ? new string[0] : list32);
			this.list33 = ((list33 == null) ? new string[0] : list33);
			this.flag30 = flag30;
			this.authentication = ((authentication == null) ? new HttpAuthentication() : authentication);
			this.browserImpersonation = ((browserImpersonation == null) ? new BrowserImpersonation() : browserImpersonation);
			this.cookies = ((cookies == null) ? new HttpCookiesCollection() : cookies);
			this.postFields = ((postFields == null) ? new HttpPostFieldsCollection() : postFields);
			this.headers = ((headers == null) ? new HttpHeadersCollection() : headers);
			this.flag38 = flag38;
			this.flag41 = flag41;
			this.flag42 = flag42;
			this.flag36 = flag36;
			this.flag43 = flag43;
			this.flag44 = flag44;
			this.flag45 = flag45;
			this.flag46 = flag46;
			this.flag47 = flag47;
			this.flag48 = flag48;
			this.flag49 = flag49;
			this.proxy = ((proxy == null) ? new NetworkProxy() : proxy);
			this.text51 = ((text51 == null) ? string.Empty : text51);
			this.text52 = ((text52 == null) ? string.Empty : text52);
			this.flag53 = flag53;
			this.flag54 = flag54;
			this.flag55 = flag55;
			this.flag67 = flag67;
			this.flag56 = flag56;
			this.flag57 = flag57;
			this.flag58 = flag58;
			this.flag59 = flag59;
			this.flag60 = flag60;
			this.text66 = ((text66 == null) ? string.Empty : text66);
		}

		public uint Timeout
		{
			get
			{
				return this.timeout;
			}
		}

		public bool Flag46
		{
			get
			{
				return this.flag46;
			}
		}

		public ConversionMode2 ConversionMode
		{
			get
			{
				return this.conversionMode;
			}
		}

		public bool Flag24
		{
			get
			{
				return this.flag24;
			}
		}

		public BrowserImpersonation Impersonation
		{
			get
			{
				return this.browserImpersonation;
			}
		}

		public bool Flag42
		{
			get
			{
				return this.flag42;
			}
		}

		/// <summary>
		/// The request as the renderer process reads it: every setting in the order of the constructor, numbers as
		/// 32-bit little-endian values, flags as one byte, texts as a length and UTF-8 bytes, lists as a count and their items.
		/// The caller frees the returned memory.
		/// </summary>
		public IntPtr ToUnmanaged(out int size)
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
			WriteFlag(writer, useUrl);
			WriteText(writer, url);
			WriteText(writer, htmlCode);
			WriteText(writer, baseUrl);
			WriteText(writer, text4);
			WriteText(writer, text5);
			writer.Write((int)conversionMode);
			writer.Write(timeout);
			writer.Write(value8);
			writer.Write(value9);
			writer.Write((int)triggerMode);
			writer.Write(value11);
			writer.Write(value12);
			writer.Write(value13);
			WriteFlag(writer, flag14);
			writer.Write(value15);
			writer.Write(value16);
			writer.Write(value17);
			writer.Write(value18);
			WriteFlag(writer, flag19);
			WriteFlag(writer, flag20);
			WriteFlag(writer, flag21);
			writer.Write(value22);
			WriteFlag(writer, flag23);
			WriteFlag(writer, flag24);
			WriteFlag(writer, autoOutlines.OutlineHeadingTags);
			WriteFlag(writer, autoOutlines.HierarchicalOutlines);
			WriteTexts(writer, autoOutlines.OutlinedElements);
			writer.Write(autoOutlines.MaxTextChars);
			WriteFlag(writer, autoOutlines.OutlineEmptyText);
			WriteText(writer, autoOutlines.DefaultOutlineText);
			WriteFlag(writer, tableOfContents.TocEntriesForHeadingTags);
			writer.Write(tableOfContents.MaxTextChars);
			WriteTexts(writer, list27);
			WriteFlag(writer, flag28);
			WriteTexts(writer, list29);
			WriteFlag(writer, flag30);
			WriteTexts(writer, list31);
			WriteTexts(writer, list32);
			WriteTexts(writer, list33);
			WriteText(writer, authentication.Username);
			WriteText(writer, authentication.Password);
			WriteFlag(writer, authentication.UseCurrentUserCredentials);
			WriteFlag(writer, flag36);
			writer.Write(headers.Count);
			foreach (HttpRequestHeader header in headers)
			{
				WriteText(writer, header.Name);
				WriteText(writer, header.Value);
			}
			WriteFlag(writer, flag38);
			writer.Write(cookies.Count);
			foreach (HttpRequestCookie cookie in cookies)
			{
				WriteText(writer, cookie.Name);
				WriteText(writer, cookie.Value);
			}
			writer.Write(postFields.Count);
			foreach (HttpPostField field in postFields)
			{
				WriteText(writer, field.Name);
				WriteText(writer, field.Value);
			}
			WriteFlag(writer, flag41);
			WriteFlag(writer, flag42);
			WriteFlag(writer, flag43);
			WriteFlag(writer, flag44);
			WriteFlag(writer, flag45);
			WriteFlag(writer, flag46);
			WriteFlag(writer, flag47);
			WriteFlag(writer, flag48);
			WriteFlag(writer, flag49);
			writer.Write((int)proxy.Protocol);
			WriteText(writer, proxy.Host);
			writer.Write(proxy.Port);
			WriteText(writer, proxy.Username);
			WriteText(writer, proxy.Password);
			WriteTexts(writer, proxy.ExcludedHosts);
			WriteText(writer, text51);
			WriteText(writer, text52);
			WriteFlag(writer, flag53);
			WriteFlag(writer, flag54);
			WriteFlag(writer, flag55);
			WriteFlag(writer, flag56);
			WriteFlag(writer, flag57);
			WriteFlag(writer, flag58);
			WriteFlag(writer, flag59);
			WriteFlag(writer, flag60);
			WriteFlag(writer, flag61);
			WriteFlag(writer, flag62);
			WriteFlag(writer, flag63);
			WriteFlag(writer, flag64);
			WriteFlag(writer, flag65);
			WriteText(writer, text66);
			WriteFlag(writer, flag67);
			writer.Flush();

			size = (int)stream.Length;
			IntPtr data = Marshal.AllocHGlobal(size);
			Marshal.Copy(stream.GetBuffer(), 0, data, size);
			return data;
		}

		private static void WriteFlag(System.IO.BinaryWriter writer, bool value)
		{
			writer.Write((byte)(value ? 1 : 0));
		}

		private static void WriteText(System.IO.BinaryWriter writer, string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value == null ? string.Empty : value);
			writer.Write(bytes.Length);
			writer.Write(bytes);
		}

		private static void WriteTexts(System.IO.BinaryWriter writer, string[] values)
		{
			writer.Write(values == null ? 0 : values.Length);
			if (values != null)
			{
				foreach (string value in values)
				{
					WriteText(writer, value);
				}
			}
		}

		public static TextHeaderStruct ReadTextHeaderStruct(IntPtr data)
		{
			return (TextHeaderStruct)Marshal.PtrToStructure(data, typeof(TextHeaderStruct));
		}

		public static PageHeaderStruct ReadPageHeaderStruct(IntPtr data)
		{
			return (PageHeaderStruct)Marshal.PtrToStructure(data, typeof(PageHeaderStruct));
		}

		public static ImageStruct ReadImageStruct(IntPtr data)
		{
			return (ImageStruct)Marshal.PtrToStructure(data, typeof(ImageStruct));
		}

		public static FontStruct ReadFontStruct(IntPtr data)
		{
			return (FontStruct)Marshal.PtrToStructure(data, typeof(FontStruct));
		}

		public static void ParseTextItems(IntPtr data, int count, PdfCanvas2 canvas)
		{
			ArrayList textBlocks = new ArrayList();
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(TextItemStruct));
				TextItemStruct item = (TextItemStruct)Marshal.PtrToStructure(current, typeof(TextItemStruct));
				RectangleF bounds = new RectangleF((float)item.X, (float)item.Y, (float)item.Width, (float)item.Height);
				int textLength = item.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + structSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				textBlocks.Add(new TextBlock2(bounds, text));
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
			TextBlock2[] result = new TextBlock2[textBlocks.Count];
			textBlocks.CopyTo(result);
			canvas.Pages = result;
		}

		public static void ParseRectItems(IntPtr destinations, int destinationCount, IntPtr anchors, int anchorCount, PdfCanvas2 canvas)
		{
			IntPtr current = destinations;
			for (int i = 0; i < destinationCount; i++)
			{
				int structSize = Marshal.SizeOf(typeof(RectItemStruct));
				RectItemStruct item = (RectItemStruct)Marshal.PtrToStructure(current, typeof(RectItemStruct));
				RectangleF bounds = new RectangleF((float)item.X, (float)item.Y, (float)item.Width, (float)item.Height);
				int textLength = item.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + structSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				canvas.AddDestination(bounds, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
			current = anchors;
			for (int i = 0; i < anchorCount; i++)
			{
				int structSize = Marshal.SizeOf(typeof(RectItemStruct));
				RectItemStruct item = (RectItemStruct)Marshal.PtrToStructure(current, typeof(RectItemStruct));
				RectangleF bounds = new RectangleF((float)item.X, (float)item.Y, (float)item.Width, (float)item.Height);
				int textLength = item.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + structSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				canvas.AddAnchor(bounds, string.Empty, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
		}

		public static void ParseShapes(IntPtr data, int count, PdfCanvas2 canvas)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(ShapeStruct));
				ShapeStruct shape = (ShapeStruct)Marshal.PtrToStructure(current, typeof(ShapeStruct));
				RectangleF bounds = new RectangleF((float)shape.X, (float)shape.Y, (float)shape.Width, (float)shape.Height);
				byte kind = shape.Kind;
				switch (kind)
				{
				case 0:
					canvas.AddText(bounds.Top, Side.Top, bounds, false);
					break;
				case 1:
					canvas.AddText(bounds.Bottom, Side.Bottom, bounds, false);
					break;
				case 2:
					canvas.AddBorder(bounds, false);
					break;
				case 3:
					canvas.AddSpace(bounds);
					break;
				}
				current = new IntPtr(current.ToInt64() + structSize);
			}
		}

		public static void ParseLinks(IntPtr data, int count, PdfCanvas2 canvas)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(LinkStruct));
				LinkStruct link = (LinkStruct)Marshal.PtrToStructure(current, typeof(LinkStruct));
				uint linkType = link.Type;
				RectangleF bounds = new RectangleF((float)link.X, (float)link.Y, (float)link.Width, (float)link.Height);
				int textLength = link.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + structSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				canvas.AddImage(linkType, bounds, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
		}

		public static void ParseAnnotations(IntPtr data, int count, PdfCanvas2 canvas)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(AnnotationStruct));
				AnnotationStruct annotation = (AnnotationStruct)Marshal.PtrToStructure(current, typeof(AnnotationStruct));
				uint annotationType = annotation.Type;
				RectangleF bounds = new RectangleF((float)annotation.X, (float)annotation.Y, (float)annotation.Width, (float)annotation.Height);
				int textLength = annotation.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + structSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				canvas.AddVector(annotationType, bounds, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
		}

		public static void ParseTables(IntPtr data, int count, PdfCanvas2 canvas)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(TableStruct));
				TableStruct table = (TableStruct)Marshal.PtrToStructure(current, typeof(TableStruct));
				RectangleF tableBounds = new RectangleF((float)table.X, (float)table.Y, (float)table.Width, (float)table.Height);
				RectangleF innerBounds = new RectangleF((float)table.X1, (float)table.Y1, (float)table.Width1, (float)table.Height1);
				RectangleF headerBounds = new RectangleF((float)table.X2, (float)table.Y2, (float)table.Width2, (float)table.Height2);
				bool repeatHeader = table.RepeatHeader != 0;
				tableBounds = new RectangleF(innerBounds.X, innerBounds.Y, innerBounds.Width, tableBounds.Height + tableBounds.Y - innerBounds.Y + 1f);
				if (repeatHeader)
				{
					headerBounds = new RectangleF(innerBounds.X, headerBounds.Y, innerBounds.Width, headerBounds.Height + innerBounds.Bottom - headerBounds.Bottom);
				}
				if (repeatHeader)
				{
					canvas.Layout.GetRepeatedAreas().Add(new Cell2(tableBounds));
				}
				current = new IntPtr(current.ToInt64() + structSize);
			}
		}

		public static void ParseContainers(IntPtr data, int count, PdfCanvas2 canvas)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(ContainerStruct));
				ContainerStruct container = (ContainerStruct)Marshal.PtrToStructure(current, typeof(ContainerStruct));
				RectangleF outerBounds = new RectangleF((float)container.X, (float)container.Y, (float)container.Width, (float)container.Height);
				RectangleF innerBounds = new RectangleF((float)container.X1, (float)container.Y1, (float)container.Width1, (float)container.Height1);
				outerBounds = new RectangleF(innerBounds.X, outerBounds.Y, innerBounds.Width, outerBounds.Height + innerBounds.Bottom - outerBounds.Bottom);
				canvas.Layout.GetFlowItems().Add(new FlowItem(outerBounds));
				current = new IntPtr(current.ToInt64() + structSize);
			}
		}

		public static void ParseHeaders(IntPtr data, int count, PdfCanvas2 canvas, bool asAnnotations)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(HeaderStruct));
				HeaderStruct header = (HeaderStruct)Marshal.PtrToStructure(current, typeof(HeaderStruct));
				RectangleF bounds = new RectangleF((float)header.X, (float)header.Y, (float)header.Width, (float)header.Height);
				IntPtr textPtr = new IntPtr(current.ToInt64() + structSize);

				int length = header.Text1Length;
				byte[] bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text1 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				length = header.Text2Length;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text2 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				length = header.Text3Length;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text3 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				length = header.Text4Length;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text4 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				length = header.Text5Length;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text5 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				length = header.Text6Length;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text6 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				length = header.Text7Length;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text7 = Encoding.UTF8.GetString(bytes);
				textPtr = new IntPtr(textPtr.ToInt64() + length);

				NameValueCollection parameters = new NameValueCollection();
				IntPtr paramPtr = textPtr;
				for (int j = 0; j < header.ParamCount; j++)
				{
					int keyLength = Marshal.ReadInt32(paramPtr);
					IntPtr valueLengthPtr = new IntPtr(paramPtr.ToInt64() + Marshal.SizeOf(typeof(int)));
					int valueLength = Marshal.ReadInt32(valueLengthPtr);
					IntPtr keyPtr = new IntPtr(valueLengthPtr.ToInt64() + Marshal.SizeOf(typeof(int)));
					byte[] keyBytes = new byte[keyLength];
					Marshal.Copy(keyPtr, keyBytes, 0, keyLength);
					string key = Encoding.UTF8.GetString(keyBytes);
					byte[] valueBytes = new byte[valueLength];
					IntPtr valuePtr = new IntPtr(keyPtr.ToInt64() + keyLength);
					Marshal.Copy(valuePtr, valueBytes, 0, valueLength);
					string value = Encoding.UTF8.GetString(valueBytes);
					paramPtr = new IntPtr(valuePtr.ToInt64() + valueLength);
					parameters.Add(key, value);
				}

				if (asAnnotations)
				{
					canvas.AddAnnotation(text1, text2, bounds, text3, text4, text5, text6, text7, parameters);
				}
				else
				{
					canvas.AddForm(text1, text2, bounds, text3, text4, text5, text6, text7, parameters);
				}
				current = paramPtr;
			}
		}

		public static void ParseBoxes(IntPtr data, int count, PdfCanvas2 canvas)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int structSize = Marshal.SizeOf(typeof(BoxStruct));
				BoxStruct box = (BoxStruct)Marshal.PtrToStructure(current, typeof(BoxStruct));
				RectangleF bounds = new RectangleF((float)box.X, (float)box.Y, (float)box.Width, (float)box.Height);
				canvas.AddShape(bounds);
				current = new IntPtr(current.ToInt64() + structSize);
			}
		}

		public static void ParseStrings(IntPtr title, int titleLength, IntPtr subject, int subjectLength, IntPtr author, int authorLength, IntPtr keywords, int keywordsLength, IntPtr creator, int creatorLength, PdfCanvas2 canvas)
		{
			byte[] array = new byte[titleLength];
			Marshal.Copy(title, array, 0, titleLength);
			canvas.Title = Encoding.UTF8.GetString(array);
			byte[] array2 = new byte[subjectLength];
			Marshal.Copy(subject, array2, 0, subjectLength);
			canvas.Subject = Encoding.UTF8.GetString(array2);
			byte[] array3 = new byte[authorLength];
			Marshal.Copy(author, array3, 0, authorLength);
			canvas.Author = Encoding.UTF8.GetString(array3);
			byte[] array4 = new byte[keywordsLength];
			Marshal.Copy(keywords, array4, 0, keywordsLength);
			canvas.Keywords = Encoding.UTF8.GetString(array4);
			byte[] array5 = new byte[creatorLength];
			Marshal.Copy(creator, array5, 0, creatorLength);
			canvas.Creator = Encoding.UTF8.GetString(array5);
		}

		private string url;

		private string htmlCode;

		private string baseUrl;

		private string text4;

		private string text5;

		private ConversionMode2 conversionMode;

		private bool useUrl = true;

		private uint timeout = 120000u;

		private uint value8;

		private uint value9;

		private ConversionTriggerMode triggerMode;

		private int value11 = 1024;

		private int value12 = 0;

		private int value13 = 100;

		private bool flag14 = false;

		private int value15 = 0;

		private int value16 = 0;

		private int value17 = 0;

		private int value18 = 32000;

		private bool flag19 = true;

		private bool flag61;

		private bool flag62;

		private bool flag63;

		private bool flag64;

		private bool flag65 = true;

		private bool flag20 = true;

		private bool flag21 = true;

		private int value22;

		private bool flag23 = true;

		private bool flag24 = true;

		private PdfAutoOutlines autoOutlines;

		private string[] list27;

		private bool flag28 = false;

		private PdfTableOfContents tableOfContents;

		private string[] list29;

		private string[] list31;

		private string[] list32;

		private string[] list33;

		private bool flag30 = false;

		private HttpAuthentication authentication;

		private BrowserImpersonation browserImpersonation;

		private HttpCookiesCollection cookies;

		private HttpPostFieldsCollection postFields;

		private HttpHeadersCollection headers;

		private bool flag38 = true;

		private bool flag41 = true;

		private bool flag42;

		private bool flag36 = true;

		private bool flag43;

		private bool flag44 = true;

		private bool flag45;

		private bool flag46 = true;

		private bool flag47 = true;

		private bool flag48 = true;

		private bool flag49;

		private NetworkProxy proxy;

		private string text51;

		private string text52;

		private bool flag53;

		private bool flag54 = true;

		private bool flag55 = true;

		private bool flag56;

		private bool flag57 = true;

		private bool flag58;

		private bool flag59;

		private bool flag60;

		private bool flag67;

		private string text66;
	}
}
