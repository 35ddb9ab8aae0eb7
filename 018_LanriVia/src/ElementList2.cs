using System;

namespace LanriVia
{
    [Serializable]
    internal class ElementList2 : ElementListBase, ElementCollection
    {
        private OutlineNode m_master;


        public Owner Parent
        {
            get
            {
                return m_master as Owner;
            }
        }

        public Owner ItemAt(int index)
        {
            if (index < 0 || index >= Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 4));

            return (Owner)GetItem(index);
        }

        public Owner FindByName(string id)
        {
            if (id == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));

            Owner matchingElement = null;
            int count = Count;

            for (int index = 0; index < count; index++)
            {
                if (ItemAt(index).GetName() == id)
                {
                    matchingElement = ItemAt(index);
                    break;
                }
            }

            return matchingElement;
        }

        protected internal LayoutElement First
        {
            get
            {
                if (Count > 0)
                    return (LayoutElement)ItemAt(0);
                else
                    return null;
            }
        }

        protected internal LayoutElement Last
        {
            get
            {
                if (Count > 0)
                    return (LayoutElement)ItemAt(Count - 1);
                else
                    return null;
            }
        }

        public ElementList2(OutlineNode master)
        {
            if (master == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 8));

            m_master = master;

        }

        public Owner AddNamed(string text, CellBounds bounds)
        {
            if (text == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));

            return InsertNamed(Count, text, bounds);
        }

        public Owner AddNamedCi(string text, ConverterCore converter)
        {
            if (text == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 7));

            return InsertNamedCi(Count, text, converter);
        }

        public Owner Add(Owner astdimItem)
        {
            if (astdimItem == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 17));
            return InsertAt(Count, astdimItem);
        }

        public int IndexOf(Owner astdmItem)
        {
            if (astdmItem == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));

            LayoutElement elem = astdmItem as LayoutElement;
            if (elem == null)
                return -1;

            return IndexOfItem(elem);
        }

        public void Remove(Owner astdmItem)
        {
            if (astdmItem == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));

            RemoveItemAt(IndexOf(astdmItem));
        }

        public void RemoveItemAt(int index)
        {
            LayoutElement stdmItem;
            if (index < 0 || index >= Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));

            stdmItem = ItemAt(index) as LayoutElement;

            SetItem_RemoveRightLink(index);

            SetItem_RemoveLeftLink(index);

            stdmItem.Items(null);

            base.RemoveAt(index);
        }

        public Owner InsertNamed(int index, string text, CellBounds bounds)
        {
            if (text == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));

            if (index < 0 || index > Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));

            LayoutElement newQuad = new LayoutElement(m_master, text, bounds);

            SetItem_LinkWithRight(index, newQuad);

            newQuad.SetPrevious(index == 0 ? null : (LayoutElement)ItemAt(index - 1));

            SetItem_LinkWithLeft(index, newQuad);

            newQuad.SetNext(index == Count ? null : (LayoutElement)ItemAt(index));

            base.InsertItem(index, newQuad);

            return newQuad;

        }

        public Owner InsertNamedCi(int index, string text, ConverterCore converter)
        {
            if (text == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 13));

            if (index < 0 || index > Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 13));

            LayoutElement newQuad = new LayoutElement(m_master, text, converter);

            SetItem_LinkWithRight(index, newQuad);

            newQuad.SetPrevious(index == 0 ? null : (LayoutElement)ItemAt(index - 1));

            SetItem_LinkWithLeft(index, newQuad);

            newQuad.SetNext(index == Count ? null : (LayoutElement)ItemAt(index));

            base.InsertItem(index, newQuad);

            return newQuad;

        }

        public Owner InsertAt(int index, Owner item)
        {
            if (item == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 5));
            if (index < 0 || index > Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 5));

            LayoutElement stdmItem = item as LayoutElement;

            if (stdmItem == null)
                return null;

            SetItem_LinkWithRight(index, stdmItem);

            stdmItem.SetPrevious(index == 0 ? null : (LayoutElement)ItemAt(index - 1));

            SetItem_LinkWithLeft(index, stdmItem);

            stdmItem.SetNext(index == Count ? null : (LayoutElement)ItemAt(index));
            stdmItem.SetParent(m_master);

            base.InsertItem(index, stdmItem);

            return stdmItem;
        }

        public ElementEnumerator CreateEnumerator()
        {
            return new ListEnumerator(this);
        }

        internal void ForEach(DocumentContext context)
        {
            ElementEnumerator elementEnum = CreateEnumerator();
            try
            {
                LayoutElement stdmItem;
                while (elementEnum.MoveNext())
                {
                    stdmItem = (LayoutElement)elementEnum.CurrentItem();
                    stdmItem.InitializeFrom(context);
                }
            }
            finally
            {
                IDisposable disposable = elementEnum as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        internal int TotalCount()
        {
            LayoutElement linkedQuad;
            int quadCount = Count;

            ElementEnumerator linkedQuadEnum = CreateEnumerator();
            try
            {
                while (linkedQuadEnum.MoveNext())
                {
                    linkedQuad = (LayoutElement)linkedQuadEnum.CurrentItem();
                    if (linkedQuad.Items().Count > 0)
                    {
                        ElementList2 qc = linkedQuad.Items() as ElementList2;
                        quadCount += qc.TotalCount();
                    }
                }
            }
            finally
            {
                IDisposable disposable = linkedQuadEnum as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            return quadCount;
        }

        private void SetItem_LinkWithRight(int index, Owner item)
        {
            if (item == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));

            if (index < 0 || index > Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));

            if (index < Count)
            {
                LayoutElement rightNeighbor = (LayoutElement)ItemAt(index);
                rightNeighbor.SetPrevious((LayoutElement)item);
            }
        }

        private void SetItem_LinkWithLeft(int index, Owner item)
        {
            if (index < 0 || index > Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));

            if (item == null)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));

            if (index > 0)
            {
                LayoutElement leftNeighbor = (LayoutElement)ItemAt(index - 1);
                leftNeighbor.SetNext((LayoutElement)item);
            }
        }

        private void SetItem_RemoveRightLink(int index)
        {
            if (index < 0 || index >= Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 14));

            if (index < Count - 1)
            {
                LayoutElement rightNeighbor = (LayoutElement)ItemAt(index + 1);
                rightNeighbor.SetPrevious(index == 0 ? null : (LayoutElement)ItemAt(index - 1));
            }
        }

        private void SetItem_RemoveLeftLink(int index)
        {
            if (index < 0 || index >= Count)
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));

            if (index > 0)
            {
                LayoutElement leftNeighbor = (LayoutElement)ItemAt(index - 1);
                leftNeighbor.SetNext(index == Count - 1 ? null : (LayoutElement)ItemAt(index + 1));
            }
        }

    }
}
