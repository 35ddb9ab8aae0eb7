namespace LanriVia {
        internal partial class ElementRenderer : PdfObjectBase, IPageEventHandler, System.IDisposable, IElement, IPdfWritable {
            private void WriteValue(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
                }
                if (value is string) {
                    PdfString text = new PdfString(value as string);
                    document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12), text);
                    return;
                }
                if (!(value is string[])) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
                }
                ElementList list = new ElementList();
                string[] items = value as string[];
                for (int i = 0; i < items.Length; i++) {
                    PdfString item = new PdfString(items[i]);
                    list.AddItem(item);
                }
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12), list);
                lastValue = list;
            }
            private void ResetState(object value) {
            }
            private void WriteToken(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16));
                }
                ContentTemplate token = ConvertToToken(value);
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16), token);
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16), token);
            }
            private void WriteSingleToken(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11));
                }
                ContentTemplate token = ConvertToToken(value);
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), token);
            }
            private ContentTemplate ConvertToToken(object value) {
                if (value is bool) {
                    PageEventBase page = resolver.Resolve(document.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 1))) as PageEventBase;
                    string name = this.GetKeyName(page);
                    if (!(bool)value) {
                        name = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 1);
                    }
                    return new ContentTemplate(name);
                }
                if (value is string) {
                    return new ContentTemplate(value.ToString());
                }
                if (!(value is ContentTemplate)) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 1));
                }
                return value as ContentTemplate;
            }
            private void ThrowUnsupported(object value) {
                throw new System.NotImplementedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17));
            }
            private string GetKeyName(PageEventBase page) {
                string name = null;
                System.Collections.IEnumerator enumerator = (resolver.Resolve(page.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11))) as PageEventBase).GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        KeyValueEntry entry = (KeyValueEntry)enumerator.Current;
                        if (entry.Key().Value() != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11)) {
                            name = entry.Key().Value();
                        }
                    }
                }
                finally {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
                return name;
            }
            private void WriteDictionaryValue(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 18));
                }
                if (!(value is string)) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 18));
                }
                ContentTemplate token = BuildArrayToken(value);
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 18), token);
            }
            private void WriteNameValue(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2));
                }
                if (!(value is string)) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2));
                }
                ContentTemplate token = BuildArrayToken(value);
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2), token);
            }
            private ContentTemplate BuildArrayToken(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 14));
                }
                if (!(value is string)) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 14));
                }
                string name = value.ToString();
                System.Collections.IEnumerator enumerator = GetItems().GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        PdfPageList item = (IElement)enumerator.Current as PdfPageList;
                        if (item.Name().Value() == name) {
                            item.SetSelected(true);
                        }
                        else if (item.IsSelected()) {
                            item.SetSelected(false);
                        }
                    }
                }
                finally {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
                return new ContentTemplate(name);
            }
            private void WriteStringLiteral(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17));
                }
                if (!(value is string)) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17));
                }
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17), new PdfString(value.ToString()));
            }
            private void WriteNameLiteral(object value) {
                if (value == null) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10));
                }
                if (!(value is string)) {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10));
                }
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10), new PdfString(value.ToString()));
            }
            private void ResetValue(object value) {
            }
            private object GetNullValue() {
                return null;
            }
            private object ReadObject() {
                object result = resolver.Resolve(document.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 8)));
                if (result != null) {
                    return result;
                }
                result = this.ReadCurrentObject();
                return result;
            }
            private object ReadCurrentObject() {
                return resolver.Resolve(document.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13)));
            }
            private void WriteCurrentObject() {
                IElement item = document.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17));
                if (item == null) {
                    return;
                }
                document.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17), item);
                this.Invalidate();
            }
        }
}
