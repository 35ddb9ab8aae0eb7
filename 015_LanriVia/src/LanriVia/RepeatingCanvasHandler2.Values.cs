using System;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Drawing;

namespace LanriVia
{
    internal partial class RepeatingCanvasHandler2 : NativeFormField, IPageEventHandler, IDisposable, IPdfObject, IPageWriter
    {
        private RectangleF bounds = RectangleF.Empty;
        private AlignmentKind state = AlignmentKind.ᜀ;
        private bool isActive = true;

        /// <summary>
        /// Gets the state set on this object or, when it is not set, the state read from the page dictionaries
        /// </summary>
        public AlignmentKind ReadState()
        {
            if (state != AlignmentKind.ᜀ)
                return state;

            IPdfObject stateObject = pageCanvas.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            IntegerElement stateValue = objectResolver.WriteObject(stateObject) as IntegerElement;
            if (stateValue == null)
                stateValue = LoadPage(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)) as IntegerElement;
            if (stateValue == null)
                return AlignmentKind.ᜁ;

            return (AlignmentKind)(int)stateValue.ᜄ();
        }

        /// <summary>
        /// Gets the page element referenced by the canvas dictionary or the cached one when there is no reference
        /// </summary>
        internal TextElement FindPage()
        {
            IPdfObject pageObject = pageCanvas.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            if (pageObject != null)
                cachedPage = objectResolver.WriteObject(pageObject) as TextElement;
            return cachedPage;
        }

        /// <summary>
        /// Gets the entry referenced by the canvas dictionary or the fallback entry when there is no reference
        /// </summary>
        internal IntegerElement FindEntry()
        {
            IPdfObject entryObject = pageCanvas.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            if (entryObject != null)
                return objectResolver.WriteObject(entryObject) as IntegerElement;
            return fallbackEntry;
        }

        /// <summary>
        /// Gets the text referenced by the canvas dictionary or the element text when there is no reference
        /// </summary>
        internal PdfString FindRenderer()
        {
            IPdfObject textObject = pageCanvas.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            if (textObject != null)
                return objectResolver.WriteObject(textObject) as PdfString;
            return elementText;
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="root"></param>
        /// <param name="writer"></param>
        /// <param name="canvas"></param>
        /// <param name="page"></param>
        /// <param name="entry"></param>
        /// <param name="text"></param>
        public RepeatingCanvasHandler2(RepeatingCanvasNode root, PdfWriter writer, PdfDictionary canvas, TextElement page, IntegerElement entry, PdfString text)
        {
            int bb = 11;
            if (root == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", bb));
            }
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", bb));
            }
            if (canvas == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", bb));
            }
            if (entry == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", bb));
            }
            fallbackEntry = entry;
            cachedPage = page;
            elementText = text;
            objectResolver = writer;
            pageCanvas = canvas;
            RunStateMachine();
            documentRoot = root;
        }

        /// <summary>
        /// Binds this object to the output writer
        /// </summary>
        /// <param name="writer"></param>
        public void Bind(FilteredStreamWriter writer)
        {
            HandlePageEvent(writer);
        }

        /// <summary>
        /// Internal method called when the pages are written
        /// </summary>
        /// <param name="context"></param>
        public void WritePages(PdfContext context)
        {
            isDirty = true;

            if (IsEnabled)
            {
                ProcessPageElements();
                return;
            }

            if (!IsDirty)
                return;

            if (documentRoot.ContentWriter() != null)
            {
                (pageCanvas.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)) as PdfString).Mode = PdfString.StringMode.Hex;
            }

            if (GetMode() != RenderMode.ᜃ)
                return;

            int count = LoadElements().Count;
            for (int index = 0; index < count; index++)
            {
                PdfItem item = LoadElements().ᜊ(index) as PdfItem;
                context.mg(item);
                LoadElements().ᜉ(index, new ContentElement(item));
            }
        }

        /// <summary>
        /// Gets the current render mode
        /// </summary>
        public RenderMode GetMode()
        {
            return currentMode;
        }

        /// <summary>
        /// Gets the value set on this object or the converted default value
        /// </summary>
        public object GetValue()
        {
            if (cachedValue == null)
            {
                return ConvertValue(valueFactory());
            }
            return cachedValue;
        }

        /// <summary>
        /// Sets the value of this object and writes it into the bound XML document
        /// </summary>
        /// <param name="value"></param>
        public void ApplyValue(object value)
        {
            if (value == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            if (cachedValue == value)
                return;

            Dispose2();
            cachedValue = value;
            contentPosition(value);

            if (documentRoot.ContentWriter() == null)
                return;

            Regex regex = new Regex(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            Match match = regex.Match(GetFooterText());
            string text = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)].Value;
            string text3 = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)].Value;
            if (text == string.Empty)
                text = GetFooterText();

            XmlNodeList xmlNodeList = documentRoot.ContentWriter().ᜀ().ᜀ(text);
            int index;
            if (text3 != string.Empty)
                index = int.Parse(text3, CultureInfo.InvariantCulture);
            else
                index = 0;

            XmlNode xmlNode = xmlNodeList[index];
            if (xmlNode == null)
                xmlNode = documentRoot.ContentWriter().ᜀ().ᜁ(text);

            xmlNode.InnerText = value.ToString();
        }

        /// <summary>
        /// Gets the pending value or the converted fallback value
        /// </summary>
        public object GetCurrentValue()
        {
            if (pendingValue != null)
                return pendingValue;
            return ConvertValue(fallbackFactory());
        }

        /// <summary>
        /// Sets the pending value and writes it into the bound XML document
        /// </summary>
        /// <param name="value"></param>
        public void UpdateXmlValue(object value)
        {
            if (value == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

            if (pendingValue == value)
                return;

            Dispose2();
            pendingValue = value;
            exitAction(value);

            if (documentRoot.ContentWriter() == null)
                return;

            Regex regex = new Regex(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            Match match = regex.Match(GetFooterText());
            string text = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)].Value;
            string text2 = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)].Value;
            if (text == string.Empty)
                text = GetFooterText();
            XmlNodeList xmlNodeList = documentRoot.ContentWriter().ᜀ().ᜀ(text);

            int index;
            if (text2 != string.Empty)
                index = int.Parse(text2, CultureInfo.InvariantCulture);
            else
                index = 0;

            XmlNode xmlNode = xmlNodeList[index];
            if (xmlNode == null)
                xmlNode = documentRoot.ContentWriter().ᜀ().ᜁ(text);

            xmlNode.InnerText = value.ToString();
        }

        /// <summary>
        /// Gets a boolean value indicating if this object has a pending content
        /// </summary>
        public bool HasPending()
        {
            return false;
        }

        /// <summary>
        /// Internal method called when the property is set. It is kept for compatibility.
        /// </summary>
        /// <param name="value"></param>
        public void SetActive(bool value)
        {
            Dispose2();
        }

        /// <summary>
        /// Releases the references held by this object
        /// </summary>
        public void Dispose()
        {
            objectResolver = null;
            pageCanvas = null;
        }

        #region Private methods

        /// <summary>
        /// Looks up an entry in the parent dictionaries of the canvas
        /// </summary>
        private IPdfObject LoadPage(string text)
        {
            IPdfObject result = null;
            PdfDictionary dictionary = pageCanvas;
            while (dictionary != null && result == null)
            {
                IPdfObject parent = dictionary.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
                dictionary = objectResolver.WriteObject(parent) as PdfDictionary;
                if (dictionary != null)
                {
                    IPdfObject entry = dictionary.jr(text);
                    result = objectResolver.WriteObject(entry);
                }
            }
            return result;
        }

        #endregion
    }
}
