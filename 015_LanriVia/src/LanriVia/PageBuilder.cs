using System;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// The PDF page class
    /// </summary>
    internal class PageBuilder : PageBuilderBase
    {
        /// <summary>
        /// Page content, created on first use
        /// </summary>
        protected ContentElement2 pageContent;

        /// <summary>
        /// Resources handler registered when the page is initialized
        /// </summary>
        private RepeatingCanvasHandler m_baseFont;

        /// <summary>
        /// Get the page content, creating it on first use
        /// </summary>
        public virtual ContentElement2 Content()
        {
            if (pageContent == null)
            {
                pageContent = new ContentElement2();

                AddContentEntry();
            }

            return pageContent;
        }

        /// <summary>
        /// Get canvases list
        /// </summary>
        public virtual ChildCollection Elements()
        {
            if (m_elements == null)
                m_elements = new ElementList(m_document);

            return m_elements;
        }

        /// <summary>
        /// The PDF resources dictionary
        /// </summary>
        protected PdfDictionary pageDictionary;

        private bool m_ready;

        private ElementList m_elements;

        private PdfContext m_document;

        private FontBase m_defaultFont;

        /// <summary>
        /// Get the PDF document
        /// </summary>
        public PdfContext Document()
        {
            return m_document;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">The PDF document</param>
        /// <param name="baseFont">Resources handler</param>
        public PageBuilder(PdfContext document, RepeatingCanvasHandler baseFont)
        {
            const int __methodId = 8;

            if (baseFont == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));
            if (document == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            m_document = document;
            m_baseFont = baseFont;

            m_elements = new ElementList(document);
            Initialize();
        }

        /// <summary>
        /// Initalize the page
        /// </summary>
        protected virtual void Initialize()
        {
            // create resources dictionary
            pageDictionary = new PdfDictionary();
            RegisterResources(m_baseFont);

            InitializeResources();
        }

        /// <summary>
        /// Create a new element state
        /// </summary>
        public ElementBase CreateRenderState()
        {
            return new ItemOptions();
        }

        /// <summary>
        /// Add a check box element to the page
        /// </summary>
        public CheckBoxImpl AddTextBlock(AnnotationParent textStyle, RectangleF bounds)
        {
            const int __methodId = 17;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            CheckBoxElement text = new CheckBoxElement(textStyle, bounds);
            text.AttachLayer(Document());
            Elements().awz(text);
            RegisterZapfDingbats();
            PrepareElement(text);
            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas(true));

            return text;
        }

        /// <summary>
        /// Add a radio buttons group to the page using a new element state
        /// </summary>
        public RadioButtonsGroupImpl AddContainer(AnnotationParent textStyle)
        {
            const int __methodId = 5;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));
            return AddContainerWithState(textStyle, this.CreateRenderState());
        }

        /// <summary>
        /// Add a radio buttons group to the page using the given element state
        /// </summary>
        public RadioButtonsGroupImpl AddContainerWithState(AnnotationParent textStyle, ElementBase path)
        {
            const int __methodId = 2;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            if (path == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            ElementGroup fittedText = new ElementGroup(textStyle);
            fittedText.AttachLayer(Document());
            fittedText.SetCurrentState(path);
            Elements().awz(fittedText);
            PrepareElement(fittedText);
            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas(true));
            return fittedText;
        }

        /// <summary>
        /// Add a list box element to the page using the document's default font
        /// </summary>
        public ListBoxImpl AddTable(AnnotationParent textStyle, RectangleF layoutRectangle, string[] nextPageElementHeights)
        {
            const int __methodId = 0;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            return AddTableWithFont(textStyle, layoutRectangle, nextPageElementHeights, Document().ml());
        }

        /// <summary>
        /// Add a list box element to the page
        /// </summary>
        public ListBoxImpl AddTableWithFont(AnnotationParent textStyle, RectangleF layoutRectangle, string[] nextPageElementHeights, TextFont pageTemplateHasOwnNumbering)
        {
            const int __methodId = 10;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            if (pageTemplateHasOwnNumbering == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            ListRenderer fittedText = new ListRenderer(textStyle, layoutRectangle, nextPageElementHeights, pageTemplateHasOwnNumbering, this);
            fittedText.AttachLayer(Document());
            Elements().awz(fittedText);
            PrepareElement(fittedText);
            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas(true));
            return fittedText;
        }

        /// <summary>
        /// Add a combo box element to the page using the document's default font
        /// </summary>
        public ComboBoxImpl AddColumns(AnnotationParent textStyle, RectangleF layoutRectangle, string[] nextPageElementHeights)
        {
            const int __methodId = 5;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            return AddColumnsWithFont(textStyle, layoutRectangle, nextPageElementHeights, Document().ml());
        }

        /// <summary>
        /// Add a combo box element to the page
        /// </summary>
        public ComboBoxImpl AddColumnsWithFont(AnnotationParent textStyle, RectangleF layoutRectangle, string[] nextPageElementHeights, TextFont pageTemplateHasOwnNumbering)
        {
            const int __methodId = 18;
            if (textStyle == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            if (pageTemplateHasOwnNumbering == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            TextCanvasElement fittedCounts = new TextCanvasElement(textStyle, layoutRectangle, nextPageElementHeights, pageTemplateHasOwnNumbering, this);
            fittedCounts.AttachLayer(Document());
            Elements().awz(fittedCounts);
            PrepareElement(fittedCounts);
            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas(true));
            return fittedCounts;
        }

        /// <summary>
        /// Add a text box element to the page using the document's default font
        /// </summary>
        public NativeTextBox AddTextLine(AnnotationParent htmlText, RectangleF layoutRectangle, string baseURL)
        {
            const int __methodId = 5;
            if (htmlText == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            return AddTextLineWithFont(htmlText, layoutRectangle, baseURL, Document().ml());
        }

        /// <summary>
        /// Add a text box element to the page
        /// </summary>
        public NativeTextBox AddTextLineWithFont(AnnotationParent htmlText, RectangleF layoutRectangle, string baseURL, TextFont pageTemplateHasOwnNumbering)
        {
            const int __methodId = 0;
            if (htmlText == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            if (pageTemplateHasOwnNumbering == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            TextLineElementImpl formattedText = new TextLineElementImpl(htmlText, layoutRectangle, baseURL, pageTemplateHasOwnNumbering, this);
            formattedText.AttachLayer(Document());
            Elements().awz(formattedText);
            PrepareElement(formattedText);
            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas(true));
            return formattedText;
        }

        /// <summary>
        /// Add a button element to the page using the document's default font
        /// </summary>
        public ButtonImpl AddImage(AnnotationParent htmlText, RectangleF layoutRectangle, string baseURL)
        {
            const int __methodId = 10;
            if (htmlText == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            return AddImageWithFont(htmlText, layoutRectangle, baseURL, Document().ml());
        }

        /// <summary>
        /// Add a button element to the page
        /// </summary>
        public ButtonImpl AddImageWithFont(AnnotationParent htmlText, RectangleF layoutRectangle, string baseURL, TextFont pageTemplateHasOwnNumbering)
        {
            const int __methodId = 15;
            if (htmlText == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            if (pageTemplateHasOwnNumbering == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            CaptionElement formattedText = new CaptionElement(htmlText, layoutRectangle, baseURL, pageTemplateHasOwnNumbering, this);
            formattedText.AttachLayer(Document());
            Elements().awz(formattedText);
            PrepareElement(formattedText);
            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas(true));
            return formattedText;
        }

        /// <summary>
        /// Add a template element to the page
        /// </summary>
        internal TemplateElement CreateShape(AnnotationParent textStyle, RectangleF layoutRectangle, DocumentSerializer markdownText)
        {
            const int __methodId = 15;

            if (markdownText == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            TemplateElement markdownTextElement = new TemplateElement(textStyle, layoutRectangle, markdownText);
            markdownTextElement.AttachLayer(Document());
            Elements().awz(markdownTextElement);
            PrepareElement(markdownTextElement);
            SetTemplateEntry();
            return markdownTextElement;
        }

        /// <summary>
        /// Mark all page elements as ready
        /// </summary>
        public virtual void Dispose()
        {
            ElementEnumerator enumerator = Elements().ᨖ();
            try
            {
                while (enumerator.MoveNext())
                    ((CanvasElement)enumerator.ᨑ()).MarkReady();
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            m_ready = true;

        }

        /// <summary>
        /// Initialize page resources
        /// </summary>
        private void InitializeResources()
        {
            const int __methodId = 14;

            AddElementEntries();
            pageDictionary.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new RepeatingCanvas((m_elements.get_Count() > 0)));
            Document().mg(pageDictionary);
        }

        /// <summary>
        /// Insert the elements entry in the page dictionary
        /// </summary>
        protected void AddElementEntries()
        {
            const int __methodId = 13;

            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), m_elements.ᜎ());
        }

        /// <summary>
        /// Insert the page content in the page dictionary
        /// </summary>
        private void AddContentEntry()
        {
            const int __methodId = 19;

            if (pageContent != null)
                pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), pageContent);
        }

        /// <summary>
        /// Insert an entry referencing the page dictionary into the given handler
        /// </summary>
        /// <param name="textStyle">Resources handler</param>
        internal void RegisterResources(RepeatingCanvasHandler textStyle)
        {
            const int __methodId = 11;
            ContentElement fontDict;

            if (textStyle != null)
            {
                fontDict = new ContentElement(pageDictionary);
                textStyle.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), fontDict);
            }
        }

        /// <summary>
        /// Update the template entries in the page dictionary
        /// </summary>
        private void SetTemplateEntry()
        {
            const int __methodId = 19;

            pageDictionary.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId), new IntegerElement(3L));
            pageDictionary.ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));
        }

        /// <summary>
        /// Insert font resources and dictionary and the font id in the font resource dictionary
        /// </summary>
        /// <param name="baseLine14FontType">Base 14 font type</param>
        internal void RegisterFont(TextFont baseLine14FontType)
        {
            const int __methodId = 16;
            FontMetrics2 baseFontType;
            string fontResourceName;
            ContentElement fontDict;

            if (baseLine14FontType == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", __methodId));

            baseFontType = baseLine14FontType as FontMetrics2;
            if (baseFontType == null)
                return;

            fontResourceName = baseFontType.aoc();

            if (Content().aqx().jt(fontResourceName))
                return;

            fontDict = new ContentElement(baseFontType.ᜇ());
            Content().aqx().Add(fontResourceName, fontDict);
        }

        /// <summary>
        /// Insert ZapfDingbats font resources and dictionary and the font id in the font resource dictionary
        /// </summary>
        private void RegisterZapfDingbats()
        {
            TextFont font;

            font = (this.Document().mn() as FontCollection).FindItem(FontReference.ZapfDingbats);
            if (font == null)
                font = this.Document().mn().AddFromFontHandle(FontReference.ZapfDingbats);

            this.RegisterFont(font);
        }

        /// <summary>
        /// Gets the Base 14 Helvetica font
        /// </summary>
        public FontBase GetDefaultFont()
        {
            if (this.m_defaultFont != null)
                return this.m_defaultFont;

            TextFont font = (this.Document().mn() as FontCollection).FindItem(FontReference.Helvetica);
            if (font == null)
                font = this.Document().mn().AddFromFontHandle(FontReference.Helvetica);

            FontMetrics2 baseFontType = font as FontMetrics2;
            if (baseFontType == null)
                return null;

            FontBase Helvetica = baseFontType.ᜇ();
            this.RegisterFont(baseFontType);
            this.m_defaultFont = Helvetica;
            return this.m_defaultFont;
        }

        /// <summary>
        /// Mark a new element as ready when the page is already finished
        /// </summary>
        /// <param name="canvas">PDF canvas</param>
        private void PrepareElement(CanvasElement canvas)
        {
            if (m_ready)
                canvas.MarkReady();
        }
    }
}
