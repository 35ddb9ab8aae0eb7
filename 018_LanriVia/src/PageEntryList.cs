using System;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class PageEntryList : BaseElement
	{
		private EntryCollection entries;

		private DocumentNavigation navigation;

		[SpecialName]
		public ItemList Items()
		{
			return this.BuildItemList(entries);
		}

		[SpecialName]
		public int ItemCount()
		{
			return entries.Count;
		}

		public PageEntryList(EntryCollection entries, DocumentNavigation navigation)
			: base()
		{
			this.entries = entries;
			this.navigation = navigation;
			this.Initialize();
		}

		public PageEntryList(BaseElement parent, EntryCollection entries, DocumentNavigation navigation)
			: base(parent)
		{
			this.entries = entries;
			this.navigation = navigation;
			this.Initialize();
		}

		public override void Attach(RenderContext context)
		{
			if (context == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ⰰ瘲䘶璸䠺愼∾f焎䤊É㐓㈕⸗⠙㘛ⴝ㤟Ⰱ㐣", 14));
			}
			this.UpdateEntries();
			base.Attach(context);
		}

		private ItemList BuildItemList(EntrySource source)
		{
			if (source == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 16));
			}
			ItemList list = new ItemList();
			int index = 0;
			int count = source.Count;
			while (index < count)
			{
				PageGraphics item = source.GetItem(index);
				EntryWrapper value = new EntryWrapper(item as IEntryValue);
				list.Add(value);
				index++;
			}
			return list;
		}

		private void Initialize()
		{
			this.RegisterWith(navigation);
			if (!this.ContainsEntry(DradaVexPdf.PdfDocumentControl.DecryptString("Ḱἲὴ⸶⬸⸺", 5)))
			{
				ChildEntry entry = this.GetEntry(DradaVexPdf.PdfDocumentControl.DecryptString("Ḱἲὴ⸶⬸⸺", 5));
				Add(DradaVexPdf.PdfDocumentControl.DecryptString("Ḱἲὴ⸶⬸⸺", 5), entry);
			}
		}

		private void UpdateEntries()
		{
			this.SetEntry(DradaVexPdf.PdfDocumentControl.DecryptString("ḲἪὬ。々⸞⸺⌬", 19), this.Items());
			CountEntry value = new CountEntry(this.ItemCount());
			this.SetEntry(DradaVexPdf.PdfDocumentControl.DecryptString("ḲἪὬ。々⸞⸺⌬", 19), value);
		}

		internal void RegisterWith(DocumentNavigation target)
		{
			if (target != null)
			{
				target.SetEntry(DradaVexPdf.PdfDocumentControl.DecryptString("ḴὪ。々⸞⸺⌬", 1), new EntryWrapper(this));
			}
		}
	}
}
