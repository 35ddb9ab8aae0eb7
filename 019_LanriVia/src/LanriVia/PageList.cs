using System;
using System.Reflection;
using DradaVexPdf;

namespace LanriVia
{
    [DefaultMember("Item"), Serializable]
    internal class PageList : RepeatingCanvasCollection, CanvasContainer
    {
        // Fields
        private RepeatingCanvas5 document;

        // Methods
        public PageList(RepeatingCanvas5 document)
        {
            if (document == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }
            this.document = document;
        }

        internal RepeatingCanvas5 GetCanvas()
        {
            return this.document;
        }

        public EnumeratedItem Document
        {
            get
            {
                return this.document as EnumeratedItem;
            }
        }

        public EnumeratedItem PageAt(int index)
        {
            if (index < 0 || index >= this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            return (EnumeratedItem)this.GetItem(index);
        }

        public EnumeratedItem FindPage(string name)
        {
            if (name == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            EnumeratedItem found = null;
            int count = this.Count;
            for (int i = 0; i < count; i++)
            {
                if (((ElementBlock)this.PageAt(i)).get_Label() == name)
                {
                    found = this.PageAt(i);
                    break;
                }
            }
            return found;
        }

        protected internal ElementBlock FirstPage
        {
            get
            {
                if (this.Count != 0)
                {
                    return (ElementBlock)this.PageAt(0);
                }
                return null;
            }
        }

        protected internal ElementBlock LastPage
        {
            get
            {
                if (this.Count != 0)
                {
                    return (ElementBlock)this.PageAt(this.Count - 1);
                }
                return null;
            }
        }

        public EnumeratedItem AddPageNamed(string name, NativeDestination destination)
        {
            if (name == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            return this.InsertPageNamed(this.Count, name, destination);
        }

        public EnumeratedItem AddPageFromTemplate(string name, ISourceProvider source)
        {
            if (name == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }
            return this.InsertPageFromTemplate(this.Count, name, source);
        }

        public EnumeratedItem Add(EnumeratedItem page)
        {
            if (page == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            return this.InsertPageAt(this.Count, page);
        }

        public int IndexOf(EnumeratedItem item)
        {
            if (item == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            ElementBlock block = item as ElementBlock;
            if (block == null)
            {
                return -1;
            }
            return base.IndexOf((IPdfElement)block);
        }

        public void Remove(EnumeratedItem item)
        {
            if (item == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            this.RemovePageAt(this.IndexOf(item));
        }

        public void RemovePageAt(int index)
        {
            if (index < 0 || index >= this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }
            ElementBlock page = this.PageAt(index) as ElementBlock;
            this.RelinkFollowing(index);
            this.RelinkPreceding(index);
            page.SetContent(null);
            base.RemoveAt(index);
        }

        public EnumeratedItem InsertPageNamed(int index, string name, NativeDestination destination)
        {
            if (name == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            if (index < 0 || index > this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            ElementBlock page = new ElementBlock(this.document, name, destination);
            this.LinkFollowing(index, page);
            page.set_Next((index == 0) ? null : (ElementBlock)this.PageAt(index - 1));
            this.LinkPreceding(index, page);
            page.set_Previous((index == this.Count) ? null : (ElementBlock)this.PageAt(index));
            base.Insert(index, page);
            return page;
        }

        public EnumeratedItem InsertPageAt(int index, EnumeratedItem page)
        {
            if (page == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }
            if (index < 0 || index > this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }
            ElementBlock block = page as ElementBlock;
            if (block == null)
            {
                return null;
            }
            this.LinkFollowing(index, block);
            block.set_Next((index == 0) ? null : (ElementBlock)this.PageAt(index - 1));
            this.LinkPreceding(index, block);
            block.set_Previous((index == this.Count) ? null : (ElementBlock)this.PageAt(index));
            block.SetParent(this.document);
            base.Insert(index, block);
            return block;
        }

        public EnumeratedItem InsertPageFromTemplate(int index, string name, ISourceProvider source)
        {
            if (name == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            if (index < 0 || index > this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            ElementBlock page = new ElementBlock(this.document, name, source);
            this.LinkFollowing(index, page);
            page.set_Next((index == 0) ? null : (ElementBlock)this.PageAt(index - 1));
            this.LinkPreceding(index, page);
            page.set_Previous((index == this.Count) ? null : (ElementBlock)this.PageAt(index));
            base.Insert(index, page);
            return page;
        }

        public IItemCursor GetEnumerator3()
        {
            return new ItemEnumerator(this);
        }

        internal void VisitPages(ElementWalker walker)
        {
            IItemCursor cursor = this.GetEnumerator3();
            try
            {
                while (cursor.MoveNext())
                {
                    ((ElementBlock)cursor.Current()).AddContent(walker);
                }
            }
            finally
            {
                IDisposable disposable = cursor as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        internal int TotalPageCount()
        {
            int total = this.Count;
            IItemCursor cursor = this.GetEnumerator3();
            try
            {
                while (cursor.MoveNext())
                {
                    ElementBlock block = (ElementBlock)cursor.Current();
                    if ((block.Content() as PageList).Count > 0)
                    {
                        PageList children = block.Content() as PageList;
                        total += children.TotalPageCount();
                    }
                }
            }
            finally
            {
                IDisposable disposable = cursor as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return total;
        }

        private void RelinkFollowing(int index)
        {
            if (index < 0 || index >= this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }
            if (index < this.Count - 1)
            {
                ElementBlock following = (ElementBlock)this.PageAt(index + 1);
                ElementBlock preceding = (index == 0) ? null : (ElementBlock)this.PageAt(index - 1);
                following.set_Next(preceding);
            }
        }

        private void RelinkPreceding(int index)
        {
            if (index < 0 || index >= this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (index > 0)
            {
                ElementBlock preceding = (ElementBlock)this.PageAt(index - 1);
                ElementBlock following = (index == this.Count - 1) ? null : (ElementBlock)this.PageAt(index + 1);
                preceding.set_Previous(following);
            }
        }

        private void LinkFollowing(int index, EnumeratedItem page)
        {
            if (page == null || index < 0 || index > this.Count)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            if (index < this.Count)
            {
                ((ElementBlock)this.PageAt(index)).set_Next((ElementBlock)page);
            }
        }

        private void LinkPreceding(int index, EnumeratedItem page)
        {
            if (index < 0 || index > this.Count || page == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            if (index > 0)
            {
                ((ElementBlock)this.PageAt(index - 1)).set_Previous((ElementBlock)page);
            }
        }
    }
}
