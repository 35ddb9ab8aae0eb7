using System;
using DradaVexPdf;
namespace LanriVia
{
    internal class PageElement : PageEventBase, global::IElement
    {
        public string GetTitle()
        {
            PdfString pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)) as PdfString;
            if (pdfString != null)
            {
                return pdfString.Text;
            }
            return string.Empty;
        }

        public void SetTitle(string value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            PdfString pdfString;
            if (!this.ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
            {
                pdfString = new PdfString(value);
                this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), pdfString);
            }
            else
            {
                pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)) as PdfString;
                if (pdfString != null)
                {
                    pdfString.Text = value;
                }
            }
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public string GetSubtitle()
        {
            PdfString pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)) as PdfString;
            if (pdfString != null)
            {
                return pdfString.Text;
            }
            return string.Empty;
        }

        public void SetSubtitle(string value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            PdfString pdfString;
            if (!this.ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
            {
                pdfString = new PdfString(value);
                this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), pdfString);
            }
            else
            {
                pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)) as PdfString;
                if (pdfString != null)
                {
                    pdfString.Text = value;
                }
            }
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public string GetFooter()
        {
            PdfString pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)) as PdfString;
            if (pdfString != null)
            {
                return pdfString.Text;
            }
            return string.Empty;
        }

        public void SetFooter(string value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            PdfString pdfString;
            if (!this.ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
            {
                pdfString = new PdfString(value);
                this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), pdfString);
            }
            else
            {
                pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) as PdfString;
                if (pdfString != null)
                {
                    pdfString.Text = value;
                }
            }
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public string GetCaption()
        {
            PdfString pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)) as PdfString;
            if (pdfString != null)
            {
                return pdfString.Text;
            }
            return string.Empty;
        }

        public void SetCaption(string value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            PdfString pdfString;
            if (!this.ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
            {
                pdfString = new PdfString(value);
                this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), pdfString);
            }
            else
            {
                pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)) as PdfString;
                if (pdfString != null)
                {
                    pdfString.Text = value;
                }
            }
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public string GetLabel()
        {
            PdfString pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)) as PdfString;
            if (pdfString != null)
            {
                return pdfString.Text;
            }
            return string.Empty;
        }

        public void SetLabel(string value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            PdfString pdfString;
            if (!this.ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)))
            {
                pdfString = new PdfString(value);
                pdfString.Text = value;
                this.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), pdfString);
            }
            else
            {
                pdfString = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)) as PdfString;
                if (pdfString != null)
                {
                    pdfString.Text = value;
                }
            }
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public DateTime GetTimestamp()
        {
            string text = null;
            TimestampValue timestamp = this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)) as TimestampValue;
            if (timestamp != null)
            {
                return timestamp.GetTimestamp();
            }
            if (this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)) is PdfString)
            {
                text = ((PdfString)this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))).Text;
                if (text != null && text != string.Empty)
                {
                    try
                    {
                        return DateTime.ParseExact(text, RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), null);
                    }
                    catch
                    {
                    }
                }
            }
            return DateTime.Now;
        }

        public void SetTimestamp(DateTime value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            TimestampValue timestamp = new TimestampValue(value);
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), timestamp);
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public void ApplyTimestamp(DateTime value)
        {
            if (this.canvas.GetMode() == IPageBox.ReadOnly)
            {
                return;
            }
            TimestampValue timestamp = new TimestampValue(value);
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), timestamp);
            if (this.resolver != null)
            {
                this.resolver.NotifyChanged(this);
            }
        }

        public IChild ResolveChild()
        {
            RepeatingCanvasPageEvents2 pageEvents = this.canvas.GetPageEvents();
            if (this.layoutElement == null)
            {
                if (pageEvents.GetThumbnails() != null)
                {
                    this.layoutElement = pageEvents.GetThumbnails();
                }
                else
                {
                    this.layoutElement = new XmlLayoutElement(pageEvents);
                    this.canvas.Register(this.layoutElement);
                }
                if (this.resolver != null)
                {
                    this.resolver.NotifyChanged(this.layoutElement);
                }
            }
            return this.layoutElement.Document;
        }

        public PageElement(PdfCanvas A_0)
        {
            int num = 5;
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
            }
            this.canvas = A_0;
        }

        internal PageElement(PdfCanvas A_0, IObjectResolver A_1, PageEventBase A_2) : base(A_2)
        {
            int num = 9;
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
            }
            this.canvas = A_0;
            this.resolver = A_1;
            this.SetResolver(this.resolver);
        }

        private PdfCanvas canvas;

        private IObjectResolver resolver;

        private XmlLayoutElement layoutElement;
    }
}
