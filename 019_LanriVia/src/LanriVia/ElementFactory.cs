using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class ElementFactory : ContentSection
	{
		protected PdfPageDictionary ContentSection2;
		private RepeatingCanvasHandler handler;
		protected PdfDictionary ElementMap;
		private bool isRendered;
		private NamedElementCollection elements;
		private ElementWalker walker;
		private CanvasElement2 defaultFont;

		public virtual PdfPageDictionary GetPageDictionary()
		{
			if (this.ContentSection2 == null)
			{
				this.ContentSection2 = new PdfPageDictionary();
				this.AttachPage();
			}
			return this.ContentSection2;
		}

		public virtual IElementCollection ElementList()
		{
			if (elements == null)
			{
				elements = new NamedElementCollection(this.walker);
			}
			return elements;
		}

		public ElementWalker Document()
		{
			return this.walker;
		}

		public ElementFactory(ElementWalker A_0, RepeatingCanvasHandler A_1)
		{
			int num = 3;
			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			this.walker = A_0;
			this.handler = A_1;
			elements = new NamedElementCollection(A_0);
			InitializeElements();
		}

		protected virtual void InitializeElements()
		{
			this.ElementMap = new PdfDictionary();
			this.RegisterWithHandler(this.handler);
			this.RegisterFlags();
		}

		public ElementStyle CreateStyle()
		{
			return new StyleSet();
		}

		public FormCheckBoxNative AddCanvas(CanvasContext A_0, RectangleF A_1)
		{
			int num = 11;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			RepeatingCanvasItem item = new RepeatingCanvasItem(A_0, A_1);
			item.DetachHandler(this.Document());
			this.ElementList().InsertElement(item);
			this.EnsureSymbolFont();
			this.EnableIfRendered(item);
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(true));
			return item;
		}

		public FormRadioButtonsGroupImpl AddBlock(CanvasContext A_0)
		{
			int num = 7;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			return this.AddStyledBlock(A_0, this.CreateStyle());
		}

		public FormRadioButtonsGroupImpl AddStyledBlock(CanvasContext A_0, ElementStyle A_1)
		{
			int num = 11;
			if (A_0 == null || A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			ElementCollection2 block = new ElementCollection2(A_0);
			block.DetachHandler(this.Document());
			block.Style = A_1;
			this.ElementList().InsertElement(block);
			this.EnableIfRendered(block);
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(true));
			return block;
		}

		public FormListBoxImpl AddLines(CanvasContext A_0, RectangleF A_1, string[] A_2)
		{
			int num = 2;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			return this.AddLinesWithStyle(A_0, A_1, A_2, this.Document().GetDefaultFont());
		}

		public FormListBoxImpl AddLinesWithStyle(CanvasContext A_0, RectangleF A_1, string[] A_2, FontHandle A_3)
		{
			int num = 7;
			if (A_0 == null || A_3 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			RepeatingCanvas9 lines = new RepeatingCanvas9(A_0, A_1, A_2, A_3, this);
			lines.DetachHandler(this.Document());
			this.ElementList().InsertElement(lines);
			this.EnableIfRendered(lines);
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(true));
			return lines;
		}

		public FormComboBoxImpl AddItems(CanvasContext A_0, RectangleF A_1, string[] A_2)
		{
			int num = 16;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			return this.AddItemsWithStyle(A_0, A_1, A_2, this.Document().GetDefaultFont());
		}

		public FormComboBoxImpl AddItemsWithStyle(CanvasContext A_0, RectangleF A_1, string[] A_2, FontHandle A_3)
		{
			int num = 9;
			if (A_0 == null || A_3 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			RepeatingTextElement items = new RepeatingTextElement(A_0, A_1, A_2, A_3, this);
			items.DetachHandler(this.Document());
			this.ElementList().InsertElement(items);
			this.EnableIfRendered(items);
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(true));
			return items;
		}

		public NativeTextBox AddLabel(CanvasContext A_0, RectangleF A_1, string A_2)
		{
			int num = 1;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			return this.AddLabelWithStyle(A_0, A_1, A_2, this.Document().GetDefaultFont());
		}

		public NativeTextBox AddLabelWithStyle(CanvasContext A_0, RectangleF A_1, string A_2, FontHandle A_3)
		{
			int num = 0;
			if (A_0 == null || A_3 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			PageNumberCanvas label = new PageNumberCanvas(A_0, A_1, A_2, A_3, this);
			label.DetachHandler(this.Document());
			this.ElementList().InsertElement(label);
			this.EnableIfRendered(label);
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(true));
			return label;
		}

		public NativeButton AddField(CanvasContext A_0, RectangleF A_1, string A_2)
		{
			int num = 10;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			return this.AddFieldWithStyle(A_0, A_1, A_2, this.Document().GetDefaultFont());
		}

		public NativeButton AddFieldWithStyle(CanvasContext A_0, RectangleF A_1, string A_2, FontHandle A_3)
		{
			int num = 18;
			if (A_0 == null || A_3 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			PageLabel field = new PageLabel(A_0, A_1, A_2, A_3, this);
			field.DetachHandler(this.Document());
			this.ElementList().InsertElement(field);
			this.EnableIfRendered(field);
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(true));
			return field;
		}

		internal CanvasElement AddPageEventCanvas(CanvasContext A_0, RectangleF A_1, RepeatingCanvasPageEvent A_2)
		{
			int num = 18;
			if (A_2 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			CanvasElement canvas = new CanvasElement(A_0, A_1, A_2);
			canvas.DetachHandler(this.Document());
			this.ElementList().InsertElement(canvas);
			this.EnableIfRendered(canvas);
			this.ClearFlags();
			return canvas;
		}

		public virtual void Render()
		{
			RepeatingCanvasEnumerator enumerator = this.ElementList().CreateCursor();
			try
			{
				while (enumerator.MoveNext())
				{
					((CanvasElementBase)enumerator.TypedCurrent()).Enable();
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			isRendered = true;
		}

		private void RegisterFlags()
		{
			int num = 15;
			this.UpdateElements();
			this.ElementMap.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new BooleanItem(elements.Count > 0));
			this.Document().RegisterElement(this.ElementMap);
		}

		protected void UpdateElements()
		{
			int num = 19;
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), elements.GetTree());
		}

		private void AttachPage()
		{
			int num = 4;
			if (this.ContentSection2 != null)
			{
				this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), this.ContentSection2);
			}
		}

		internal void RegisterWithHandler(RepeatingCanvasHandler A_0)
		{
			int num = 15;
			if (A_0 != null)
			{
				PageWrapper wrapper = new PageWrapper(this.ElementMap);
				A_0.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), wrapper);
			}
		}

		private void ClearFlags()
		{
			int num = 15;
			this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num), new LongItem(3L));
			this.ElementMap.RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
		}

		internal void RegisterFont(FontHandle A_0)
		{
			int num = 11;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			CanvasProxy proxy = A_0 as CanvasProxy;
			if (proxy == null)
			{
				return;
			}
			string label = proxy.GetLabel();
			if (!GetPageDictionary().GetAnnotations().ContainsName(label))
			{
				PageWrapper wrapper = new PageWrapper(proxy.GetPageMetrics());
				GetPageDictionary().GetAnnotations().Add(label, wrapper);
			}
		}

		private void EnsureSymbolFont()
		{
			FontHandle font = (this.Document().Resources as ElementCollection3)[BuiltInFont.ZapfDingbats];
			if (font == null)
			{
				font = this.Document().Resources.AddPrimitive(BuiltInFont.ZapfDingbats);
			}
			this.RegisterFont(font);
		}

		public CanvasElement2 GetDefaultFont()
		{
			if (this.defaultFont != null)
			{
				return this.defaultFont;
			}
			FontHandle font = (this.Document().Resources as ElementCollection3)[BuiltInFont.Helvetica];
			if (font == null)
			{
				font = this.Document().Resources.AddPrimitive(BuiltInFont.Helvetica);
			}
			CanvasProxy proxy = font as CanvasProxy;
			if (proxy == null)
			{
				return null;
			}
			CanvasElement2 metrics = proxy.GetPageMetrics();
			this.RegisterFont(proxy);
			this.defaultFont = metrics;
			return this.defaultFont;
		}

		private void EnableIfRendered(CanvasElementBase A_0)
		{
			if (isRendered)
			{
				A_0.Enable();
			}
		}
	}
}
