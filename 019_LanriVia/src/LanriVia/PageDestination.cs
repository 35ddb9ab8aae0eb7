using System;
using System.Drawing;

namespace LanriVia
{
    internal class PageDestination : ElementList, NativeDestination
    {
        private DestinationType destinationType;
        private float zoom;
        private PointF location;
        private CanvasContext canvas;

        public PageDestination(CanvasContext canvas)
        {
            if (canvas == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            this.canvas = canvas;
            this.location = new Point(-1, -1);
            this.destinationType = DestinationType.XYZ;
        }

        public float GetZoom()
        {
            return this.zoom;
        }

        public void SetZoom(float value)
        {
            if (this.zoom != value)
            {
                this.zoom = value;
            }
        }

        public CanvasContext GetCanvas()
        {
            return this.canvas;
        }

        public void SetCanvas(CanvasContext value)
        {
            if (!ReferenceEquals(this.canvas, value))
            {
                this.canvas = value;
            }
        }

        public DestinationType GetDestinationType()
        {
            return this.destinationType;
        }

        public void SetDestinationType(DestinationType value)
        {
            if (this.destinationType != value)
            {
                this.destinationType = value;
            }
        }

        public PointF GetLocation()
        {
            return this.location;
        }

        public void SetLocation(PointF value)
        {
            if (this.location != value)
            {
                this.location = value;
            }
        }

        protected internal PageWrapper CreateCanvasElement()
        {
            return new PageWrapper(GetCanvas() as RepeatingCanvas6);
        }

        protected internal TextValue GetDestinationName()
        {
            return new TextValue(GetDestinationType().ToString());
        }

        public override void WriteTo(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            WriteDestinationParameters();
            base.WriteTo(writer);
        }

        protected internal LongItem CreateNumber(int value)
        {
            return new LongItem((long)value);
        }

        private void WriteDestinationParameters()
        {
            switch (GetDestinationType())
            {
                case DestinationType.FitV:
                    WriteFitV();
                    return;
                case DestinationType.FitH:
                    WriteFitH();
                    return;
                case DestinationType.XYZ:
                    WriteXyz();
                    return;
                case DestinationType.FitBV:
                    WriteFitBV();
                    return;
                case DestinationType.FitBH:
                    WriteFitBH();
                    return;
                case DestinationType.Fit:
                    WriteFit();
                    return;
                case DestinationType.FitB:
                    WriteFitB();
                    return;
            }
        }

        private void WriteXyz()
        {
            ElementLayouter layouter = GetCanvas().GetPainter() as ElementLayouter;
            AddElement(CreateCanvasElement());
            AddElement(GetDestinationName());

            if (this.location.X >= 0f)
            {
                int x = (int)layouter.ToPagePoint(GetLocation().X, 0f).X;
                AddElement(CreateNumber(x));
            }
            else
            {
                AddElement(new TextSink());
            }

            if (this.location.Y >= 0f)
            {
                int y = (int)layouter.ToPagePoint(0f, GetLocation().Y).Y;
                AddElement(CreateNumber(y));
            }
            else
            {
                AddElement(new TextSink());
            }

            AddElement(new PdfNumber(this.zoom));
        }

        private void WriteFit()
        {
            AddElement(CreateCanvasElement());
            AddElement(GetDestinationName());
        }

        private void WriteFitH()
        {
            ElementLayouter layouter = GetCanvas().GetPainter() as ElementLayouter;
            AddElement(CreateCanvasElement());
            AddElement(GetDestinationName());
            int y = (int)layouter.ToPagePoint(0f, GetLocation().Y).Y;
            AddElement(CreateNumber(y));
        }

        private void WriteFitV()
        {
            ElementLayouter layouter = GetCanvas().GetPainter() as ElementLayouter;
            AddElement(CreateCanvasElement());
            AddElement(GetDestinationName());
            int x = (int)layouter.ToPagePoint(GetLocation().X, 0f).X;
            AddElement(CreateNumber(x));
        }

        private void WriteFitBH()
        {
            WriteFitH();
        }

        private void WriteFitBV()
        {
            WriteFitV();
        }

        private void WriteFitB()
        {
            WriteFit();
        }
    }
}
