using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class OutlineNode : BaseElement
	{
        private ElementList2 items = null;

        private bool expanded = false;

        public virtual ElementCollection Items()
        {
            if (items == null)
            {
                items = new ElementList2(this);
            }
            return items;
        }
        public virtual void Items(ElementCollection value)
        {
            if (items != value)
            {
                items = value as ElementList2;
            }
        }

        public BaseElement Self()
        {
            return this;
        }

        public bool Expanded()
        {
            return expanded;
        }
        public void Expanded(bool value)
        {
            expanded = value;
        }

        public OutlineNode()
            : base()
        {
        }

        public OutlineNode(DocumentNavigation navigation) : this()
        {
            RegisterOutlines(navigation);
        }

        public OutlineNode(BaseElement source)
            : base(source)
        {
        }

        public override void Populate(RenderContext context)
		{
            if (context == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("ErdP1sn8TKb5UYTprfikkQzmf4iFv/7T2NBdk2qIU7Y=\n", 10));
            }

            InitializeFrom(context.ᜇ());
            AddEntries();

			base.Populate(context);
		}

        protected virtual void AddEntries()
        {
            AddFirstEntry();

            AddLastEntry();

            AddCountEntry();
        }

        internal virtual void InitializeFrom(DocumentContext context)
        {
            if (items != null && items.Count > 0)
            {
                items.ForEach(context);
            }
        }

        private void AddFirstEntry()
        {
            LayoutElement first = (Items() as ElementList2).First();
            if (first != null)
            {
                EntryWrapper entry = new EntryWrapper(first);
                Add(PdfDocumentControl.DecryptString("ganR/WuM+PqnNQ/etKbL1lRBRrAzhtJ9REOoRf8=\n", 13), entry);
            }
            else
            {
                ᡦ(PdfDocumentControl.DecryptString("ganR/WuM+PqnNQ/etKbL1lRBRrAzhtJ9REOoRf8=\n", 13));
            }
        }

        private void AddLastEntry()
        {
            LayoutElement last = (Items() as ElementList2).Last();
            if (last != null)
            {
                EntryWrapper entry = new EntryWrapper(last);
                Add(PdfDocumentControl.DecryptString("0CBE8D7E01777EF+\n", 10), entry);
            }
            else
            {
                ᡦ(PdfDocumentControl.DecryptString("0CBE8D7E01777EF+\n", 10));
            }
        }

        private void AddCountEntry()
        {
            if (items != null && items.Count > 0)
            {
                long count = items.TotalCount();
                CountEntry entry = new CountEntry(count);
                Add(PdfDocumentControl.DecryptString("P35s7DEa3+w+aMFxYGj4mg==\n", 14), entry);
            }
        }

		private void RegisterOutlines(DocumentNavigation navigation)
		{
			if (navigation != null)
			{
                this.ᡧ(PdfNumberFormatter.ᜀ(PageMode.UseOutlines));
                navigation.ᝰ(PdfDocumentControl.DecryptString("P35s7DEa3+w+aMFxYGj4mg==\n", 14), new EntryWrapper(this));
			}
		}
	}
}
