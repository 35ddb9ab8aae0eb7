using System;
using System.Drawing;
using System.Reflection;
using DradaVexPdf;

namespace LanriVia
{
	[DefaultMember("Item")]
	internal class RadioGroup : IRenderable, ITextItem, IPdfElement
	{
		private int selectedIndex;

		public PdfFormItem FindByName(string name)
		{
			for (int i = 0; i < this.ᡭ().Count; i++)
			{
				PdfFormItem item;
				if ((item = (this.ᡭ()[i] as PdfFormItem)) != null && item.ᣰ() == name)
				{
					return item;
				}
			}
			return null;
		}
		public PdfFormItem GetItemAt(int index)
		{
			int key = 17;
			if (index >= 0 && index < this.ᡭ().Count)
			{
				return this.ᡭ()[index] as PdfFormItem;
			}
			throw new Exception(PdfDocumentControl.DecryptString("嗊\ue12b\ue649ₗ㬙᪛뺝钟", key));
		}
		public int ChildCount()
		{
			return this.ᡭ().Count;
		}
		protected internal override string KindName()
		{
			return PdfDocumentControl.DecryptString("刎", 6);
		}
		public RadioGroup(PageGraphics graphics) : base(graphics, RectangleF.Empty)
		{
			this.ᝮ(this.ᡫ() | (ControlOptions.ᜋ | ControlOptions.ᜌ));
			this.ᝮ(this.ᡫ() & ~(ControlOptions)0x10000);
		}
		protected override void Initialize()
		{
			int key = 3;
			((BaseElement)this).ᝮ(PdfDocumentControl.DecryptString("刎", key), (PdfObject)this.ᡧ(PdfDocumentControl.DecryptString("刎", key)));
			this.WriteSelectedValue();
			this.WriteKids();
		}
		protected override void RenderChildren(DocumentContext context)
		{
			foreach (RadioButton button in this.ᡭ())
			{
				button.ᡢ();
			}
		}
		public override void Accept(DocumentContext context)
		{
			context.ajb(new StateChangeHandler(this.ᝮ));
		}
		public override void AcceptEnd(DocumentContext context)
		{
			context.ajc(new StateChangeHandler(this.ᝮ));
			foreach (RadioButton button in this.ᡭ())
			{
				button.ᡧ();
			}
		}
		protected override void Update(PdfRenderState state)
		{
		}
		public PdfFormItem CreateItem(RectangleF bounds, string name)
		{
			int key = 7;
			if (name == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("刎k冣िਇ", key));
			}
			return this.AddItem(bounds, name, this.ᜏ());
		}
		public PdfFormItem AddItem(RectangleF bounds, string name, PageGraphics graphics)
		{
			int key = 10;
			if (graphics == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("刎١冭हਊၚᏼἾℨび㙞ㅠ⍢⥤⹦⵨", key));
			}
			if (name == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("刎١冭हਊၚᏼἾℨび㙞ㅠ⍢⥤⹦⵨", key));
			}
			RadioButton button = new RadioButton(graphics, this, bounds, name);
			if (this.ᡭ().Count < 1)
			{
				this.selectedIndex = 0;
				button.ᝮ(true);
			}
			this.ᡭ().Add(button);
			return button;
		}
		public void SelectIndex(int index)
		{
			int key = 5;
			if (index < 0 || index >= this.ᡭ().Count)
			{
				throw new Exception(PdfDocumentControl.DecryptString("刎Έ冓॥ਃၒᏲἶℚ", key));
			}
			if (index == this.selectedIndex)
			{
				return;
			}
			(this.ᡭ()[index] as RadioButton).ᝮ(true);
			(this.ᡭ()[this.selectedIndex] as RadioButton).ᝮ(false);
			this.selectedIndex = index;
		}
		public void SelectByName(string name)
		{
			for (int i = 0; i < this.ᡭ().Count; i++)
			{
				if ((this.ᡭ()[i] as RadioButton).ᣰ() == name)
				{
					this.SelectIndex(i);
					return;
				}
			}
		}
		public void SelectItem(PdfFormItem item)
		{
			int key = 0;
			if (item == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("刎Ι内ः", key));
			}
			if (!this.ᡭ().Contains(item as PdfObject))
			{
				throw new Exception(PdfDocumentControl.DecryptString("刎Ι内ः", key));
			}
			this.SelectIndex(this.ᡭ().IndexOf(item as PdfObject));
		}
		private void WriteKids()
		{
			int key = 19;
			ItemList kids = new ItemList();
			for (int i = 0; i < this.ᡭ().Count; i++)
			{
				PdfObject child = this.ᡭ()[i] as PdfObject;
				EntryWrapper entry = new EntryWrapper(child);
				kids.ᜉ(entry);
			}
			this.Add(PdfDocumentControl.DecryptString("刎", key), kids);
		}
		private void WriteSelectedValue()
		{
			int key = 1;
			this.ᝰ(PdfDocumentControl.DecryptString("刎", key), (PdfObject)this.ᡧ((this.ᡭ()[this.selectedIndex] as RadioButton).ᣰ()));
			this.ᝰ(PdfDocumentControl.DecryptString("刎", key), (PdfObject)this.ᡧ((this.ᡭ()[this.selectedIndex] as RadioButton).ᣰ()));
		}
	}
}
