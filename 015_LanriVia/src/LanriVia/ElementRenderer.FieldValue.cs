/*
 * Reads and writes a field's current and default values and its settings through the document
 * dictionary, the resolver and four callbacks passed in as fields. GetValue and GetDefaultValue
 * return a cached object or convert a callback's result, while SetValue and SetDefaultValue cache
 * the new object, mark the field modified, notify a callback and, when metadata exists, copy the
 * value's text into an XML node found from the field path. The template, counter and name getters
 * prefer the document's entry and fall back to the objects given to the constructor.
 * PrepareForWrite, in the Paged phase, adds each page list to the canvas and wraps its slot.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
namespace LanriVia {
    internal partial class ElementRenderer: PdfObjectBase, IPageEventHandler, IDisposable, IElement, IPdfWritable {
        private PageEventBase document;
        private IObjectResolver resolver;
        private RenderPhase phase;
        private DrawCallback startHandler;
        private WriteCallback writeHandler;
        private DrawCallback endHandler;
        private WriteCallback resetHandler;
        private bool isClosed;
        private object lastValue;
        private object pendingValue;
        private RenderState pageProvider;
        private bool written;
        private ContentTemplate currentText;
        private IntegerElement counter;
        private PdfString nameString;
        public RenderStep GetRenderStep() {
            // An explicit step takes priority; Undefined means look it up, first in the document,
            // then in its ancestors, then fall back to Default.
            if (currentStep!=RenderStep.Undefined) {
                return currentStep;
            }
            IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",14));
            IntegerElement value = resolver.Resolve(entry) as IntegerElement;
            if (value==null) {
                value = FindInheritedValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",14)) as IntegerElement;
            }
            if (value==null) {
                return RenderStep.Default;
            }
            // The stored integer is cast straight to RenderStep, with no range check.
            return (RenderStep) (int) value.GetValue();
        }
        internal ContentTemplate GetContentTemplate() {
            IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",2));
            // Each call with an entry present overwrites currentText with the resolve result,
            // which is null when the entry is not a ContentTemplate; with no entry, the last
            // stored value is returned.
            if (entry!=null) {
                currentText = resolver.Resolve(entry) as ContentTemplate;
            }
            return currentText;
        }
        internal IntegerElement GetCounter() {
            IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",10));
            // The constructor's counter is used only when the document has no entry; a resolved
            // counter is returned without being cached.
            if (entry==null) {
                return counter;
            }
            return resolver.Resolve(entry) as IntegerElement;
        }
        internal PdfString GetNameString() {
            IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",17));
            if (entry==null) {
                return nameString;
            }
            return resolver.Resolve(entry) as PdfString;
        }
        private RectangleF bounds = RectangleF.Empty;
        private RenderStep currentStep = RenderStep.Undefined;
        private bool visible = true;
        public ElementRenderer(RenderState pageProvider, IObjectResolver resolver, PageEventBase document, ContentTemplate currentText, IntegerElement counter, PdfString nameString) {
            // pageProvider, resolver, document and counter are required, while currentText and
            // nameString may be null. RunStateMachine runs after resolver and document are
            // assigned but before pageProvider is.
            if (pageProvider==null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",10));
            }
            if (resolver==null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",10));
            }
            if (document==null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",10));
            }
            if (counter==null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",10));
            }
            this.counter=counter;
            this.currentText=currentText;
            this.nameString=nameString;
            this.resolver=resolver;
            this.document=document;
            RunStateMachine();
            this.pageProvider=pageProvider;
        }
        public void WriteTo(IVisitor visitor) {
            this.EmitEvent(visitor);
        }
        public void PrepareForWrite(PdfCanvas canvas) {
            // The written flag is set before any early return, so it is true after every call.
            written = true;
            if (IsDeferred()) {
                ProcessItems();
                return;
            }
            if (!HasContent()) {
                return;
            }
            if (pageProvider.GetMetadata()!=null) {
                (document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",3)) as PdfString).Format(StringFormat2.Hex);
            }
            if (GetPhase()!=RenderPhase.Paged) {
                return;
            }
            int count = GetPages().Count;
            // Each page list is added to the canvas as its own object and its slot is replaced by
            // an ArrayElement wrapping it.
            for (int i = 0; i<count; i++) {
                PdfPageList page = GetPages().GetAt(i) as PdfPageList;
                canvas.AddObject(page);
                GetPages().SetAt(i, new ArrayElement(page));
            }
        }
        public RenderPhase GetPhase() {
            return phase;
        }
        public object GetValue() {
            // Once SetValue has stored a value it is returned as is; until then, the writeHandler
            // result is converted on every call.
            if (lastValue!=null) {
                return lastValue;
            }
            return this.ConvertValue(writeHandler());
        }
        public void SetValue(object value) {
            if (value==null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",7));
            }
            // Reference comparison: assigning the same object again skips the modified mark, the
            // callback and the metadata update.
            if (lastValue==value) {
                return;
            }
            this.MarkModified();
            lastValue=value;
            startHandler(value);
            if (pageProvider.GetMetadata()==null) {
                return;
            }
            Regex regex = new Regex(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",7));
            // The regex splits the field path into an XPath part and an index part. An empty path
            // group means the whole field path is used as the XPath, and an empty index means
            // position 0; for example an index of "2" selects the third matching node. When that
            // position holds no node, SelectNode on the same path is tried instead.
            Match match = regex.Match(GetFieldPath());
            string path = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",7)].Value;
            string index = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",7)].Value;
            if (path==string.Empty) {
                path=GetFieldPath();
            }
            XmlNodeList nodes = pageProvider.GetMetadata().GetDocument().SelectNodes(path);
            int position = index==string.Empty? 0 : int.Parse(index, CultureInfo.InvariantCulture);
            XmlNode node = nodes[position];
            if (node==null) {
                node = pageProvider.GetMetadata().GetDocument().SelectNode(path);
            }
            node.InnerText=value.ToString();
        }
        public object GetDefaultValue() {
            if (this.pendingValue!=null) {
                return this.pendingValue;
            }
            return this.ConvertValue(this.resetHandler());
        }
        /// <summary>
        /// Same flow as SetValue, but it caches into pendingValue and notifies endHandler.
        /// </summary>
        public void SetDefaultValue(object value) {
            if (value==null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",6));
            }
            if (this.pendingValue==value) {
                return;
            }
            this.MarkModified();
            this.pendingValue=value;
            endHandler(value);
            if (pageProvider.GetMetadata()==null) {
                return;
            }
            Regex regex = new Regex(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",6));
            Match match = regex.Match(GetFieldPath());
            string path = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",6)].Value;
            string index = match.Groups[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",6)].Value;
            if (path==string.Empty) {
                path=GetFieldPath();
            }
            XmlNodeList nodes = pageProvider.GetMetadata().GetDocument().SelectNodes(path);
            int position = index==string.Empty? 0 : int.Parse(index, CultureInfo.InvariantCulture);
            XmlNode node = nodes[position];
            if (node==null) {
                node = pageProvider.GetMetadata().GetDocument().SelectNode(path);
            }
            node.InnerText=value.ToString();
        }
        public bool GetReadOnly() {
            return false;
        }
        public void SetReadOnly(bool readOnly) {
            // The argument is ignored and only the modified mark is set; GetReadOnly returns false
            // regardless.
            this.MarkModified();
        }
        public void Dispose() {
            // Drops the resolver and document, so any later lazy lookup that reads them fails.
            resolver=null;
            document=null;
        }
        private IElement FindInheritedValue(string key) {
            IElement result = null;
            PageEventBase current = document;
            // Walks up the parent chain: each step resolves the parent entry of the current
            // dictionary, then looks up the key in that parent. It stops at the first non-null
            // result or when the parent does not resolve to a PageEventBase; the starting
            // document's own entry is never checked here.
            while (current!=null && result==null) {
                IElement entry = current.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("",5));
                current = resolver.Resolve(entry) as PageEventBase;
                if (current!=null) {
                    entry = current.GetEntry(key);
                    result = resolver.Resolve(entry);
                }
            }
            return result;
        }
    }
}
