namespace LanriVia
{
    using System;
    using System.IO;
    using System.Xml;

    internal class XmlLayoutElement : PdfResource
    {
        private IChild documentNode;

        public IChild Document
        {
            get
            {
                return documentNode;
            }
        }

        public XmlLayoutElement(RepeatingCanvasPageEvents2 htmlToPdfConverter
            )
        {
            if (htmlToPdfConverter == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 9));

            this.documentNode = new IChild(htmlToPdfConverter.GetCanvas());

            RegisterStartPage(htmlToPdfConverter);
            AddTemplates();
        }

        internal XmlLayoutElement(PdfResource pdfStoreEvent
            )
            : base(pdfStoreEvent, pdfStoreEvent.ᢋ())
        {
            ᢑ();

            XmlDocument outputDoc = new XmlDocument();
            System.IO.MemoryStream ms = new System.IO.MemoryStream(this.ᢋ());
            try
            {
                outputDoc.Load(ms);
                this.documentNode = new IChild(outputDoc);
            }
            catch
            {
                documentNode = new IChild();
            }
        }

        public override void Process(IVisitor pdfStoreEvent
            )
        {
            if (pdfStoreEvent == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 8));

            this.AddTemplates();
            this.SaveDocument();
            ᥚ(false);

            base.Process(pdfStoreEvent);
        }

        private void RegisterStartPage(RepeatingCanvasPageEvents2 htmlToPdfConverter
            )
        {
            if (htmlToPdfConverter != null)
            {
                ArrayElement htmlToPdfConverter_NotifyStartPdfPage = new ArrayElement(this);
                htmlToPdfConverter.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 3), htmlToPdfConverter_NotifyStartPdfPage);
            }
        }

        private void SaveDocument(
            )
        {
            System.Xml.XmlDocument document = this.Document.ᜊ();

            System.IO.MemoryStream storeStream = new System.IO.MemoryStream();
            try
            {
                // save to memory stream
                document.Save(storeStream);
                // set store data
                storeStream.Position = 0;
                byte[] data = new byte[storeStream.Length];
                storeStream.Read(data, 0, data.Length);
                this.ᜰ(data);
                data = null;
            }
            finally
            {
                if (storeStream != null)
                {
                    storeStream.Close();
                }
            }
        }

        private void AddTemplates(
            )
        {
            object obj;
            object obj2;
            obj = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16));
            obj2 = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16));
            base.ᜰ((ContentTemplate)obj, (IElement)obj2);
    
            obj = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16));
            obj2 = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16));
            base.ᜰ((ContentTemplate)obj, (IElement)obj2);
        }
    }

    internal class PageNavigator : PageEventBase
    {
        private bool isModified;
        public bool IsModified
        {
            get
            {
                return isModified;
            }
            set
            {
                if (isModified != value)
                {
                    isModified = value;
                }
            }
        }
        private ElementList childPages;
        private ElementList pageList;

        public ElementList PageList
        {
            get
            {
                if (pageList == null)
                {
                    pageList = new ElementList();
                }
                return pageList;
            }
        }

        public PdfString NextPage
        {
            get
            {
                return this.GetPage(true);
            }
        }

        public PdfString PreviousPage
        {
            get
            {
                return this.GetPage(false);
            }
        }

        #region PageEventBase Members
        #region public methods
        public PageNavigator() { }

        /// <summary>
        /// Adds a node that defines a pdf page and a node that holds the events for that page.
        /// </summary>
        /// <param name="nodeState"></param>
        /// <param name="pdfPageStore"></param>
        public void Navigate(PdfString nodeState, IElement pdfPageStore)
        {
            if (nodeState == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));

            if (pdfPageStore == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));

            this.PageList.AddItem(nodeState);

            ArrayElement cachedNode = new ArrayElement(pdfPageStore);
            this.PageList.AddItem(cachedNode);
        }

        /// <summary>
        /// Adds a node that defines a pdf page and a node that holds the events for that page.
        /// </summary>
        /// <param name="attributeList"></param>
        ///  <param name="pdfPageStore"></param>
        public void NavigateByName(string attributeList, IElement pdfPageStore)
        {
            if (attributeList == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));
            if (pdfPageStore == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));

            this.Navigate(new PdfString(attributeList), pdfPageStore);
        }

        /// <summary>
        /// Writes the page entries before the base content.
        /// </summary>
        /// <param name="pdfStoreEvent">The destination visitor</param>
        public override void Process(IVisitor pdfStoreEvent)
        {
            if (pdfStoreEvent == null) throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11));

            WritePages();

            // event specific
            base.Process(pdfStoreEvent);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Gets the first or the last page node state, if any
        /// </summary>
        /// <param name="forStart"></param>
        /// <returns></returns>
        private PdfString GetPage(bool forStart)
        {
            PdfString pageNodeState = null;

            if (IsModified && pageList != null && pageList.Count > 1)
            {
                if (forStart)
                    pageNodeState = pageList.ItemAt(0) as PdfString;
                else
                    pageNodeState = pageList.ItemAt(pageList.Count - 2) as PdfString;

                return pageNodeState;
            }

            if (IsModified)
                return pageNodeState;

            if (childPages == null || childPages.Count <= 0)
                return null;

            ArrayElement cachedNode;
            if (forStart)
                cachedNode = childPages.ItemAt(0) as ArrayElement;
            else
                cachedNode = childPages.ItemAt(childPages.Count - 1) as ArrayElement;

            PageNavigator pdfPageStore = cachedNode.ᜃ() as PageNavigator;
            if (pdfPageStore == null)
                return null;

            return pdfPageStore.GetPage(forStart);
        }

        private void WritePages()
        {
            if (childPages != null)
            {
                base.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6), childPages);
            }
            else
            {
                base.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6), PageList);
            }

            if (IsModified)
                return;

            ElementList pages = new ElementList();
            pages.AddItem(NextPage);
            pages.AddItem(PreviousPage);

            base.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6), pages);
        }
        #endregion
        #endregion
    }
}
