using System;
using System.Drawing;

namespace LanriVia
{
    internal class CanvasProxy : IPdfElement, FontHandle, IPdfLayer
    {
        private FontHandle _source;

        private float _lineWidth;

        private bool _clipped;

        private bool _stroked;

        private bool _dashed;

        private bool _shadowed;

        private ColorMode _style;

        private ColorSpaceKind _border;

        private bool _visible = true;

        public CanvasProxy(FontHandle source)
        {
            int index = 10;
            if (source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
            }

            _source = source;
            _lineWidth = _source.GetLineWidth();
            _clipped = source.IsClipped();
            _stroked = source.IsStroked();
            _dashed = source.IsDashed();
            _shadowed = source.IsShadowed();
        }

        public ColorMode GetStyle()
        {
            return _style;
        }

        public void SetStyle(ColorMode value)
        {
            _style = value;
        }

        public ColorSpaceKind GetBorder()
        {
            return _border;
        }

        public void SetBorder(ColorSpaceKind value)
        {
            _border = value;
        }

        public bool IsVisible()
        {
            return _visible;
        }

        public void SetVisible(bool value)
        {
            _visible = value;
        }

        internal FontHandle GetSyncedCanvas()
        {
            lock (_source)
            {
                SyncLineWidth();
                return _source;
            }
        }

        public CanvasElement2 GetPageMetrics()
        {
            return _source as CanvasElement2;
        }

        public void AssignCanvas(CanvasElement2 canvas)
        {
            if (_source != canvas)
            {
                _source = canvas;
            }
        }

        IPdfElement IPdfLayer.GetContainer()
        {
            return GetElement();
        }

        public IPdfElement GetElement()
        {
            return _source as IPdfElement;
        }

        protected internal float GetAscent()
        {
            lock (_source)
            {
                SyncLineWidth();
                return (_source as CanvasElement2).GetAscender();
            }
        }

        protected internal float GetDescent()
        {
            lock (_source)
            {
                SyncLineWidth();
                return (_source as CanvasElement2).GetDescender();
            }
        }

        protected internal float GetLineGap()
        {
            lock (_source)
            {
                SyncLineWidth();
                return (_source as CanvasElement2).GetSpaceWidth();
            }
        }

        public string GetName()
        {
            return _source.GetName();
        }

        public string GetLabel()
        {
            return GetPageMetrics().GetTextString();
        }

        public float GetWidth()
        {
            lock (_source)
            {
                SyncLineWidth();
                return _source.GetWidth();
            }
        }

        public float GetLineWidth()
        {
            return _lineWidth;
        }

        public void SetLineWidth(float value)
        {
            lock (_source)
            {
                if (_lineWidth != value)
                {
                    _lineWidth = value;
                }
            }
        }

        public bool IsClipped()
        {
            return _clipped;
        }

        public void SetClipped(bool value)
        {
            if (_clipped != value)
            {
                _clipped = value;
            }
        }

        public bool IsStroked()
        {
            return _stroked;
        }

        public void SetStroked(bool value)
        {
            if (_stroked != value)
            {
                _stroked = value;
            }
        }

        public bool IsDashed()
        {
            return _dashed;
        }

        public void SetDashed(bool value)
        {
            if (_dashed != value)
            {
                _dashed = value;
            }
        }

        public bool IsShadowed()
        {
            return _shadowed;
        }

        public void SetShadowed(bool value)
        {
            if (_shadowed != value)
            {
                _shadowed = value;
            }
        }

        public BuiltInFont GetBounds()
        {
            return _source.GetBounds();
        }

        public float MeasureChar(char value)
        {
            lock (_source)
            {
                SyncLineWidth();
                return _source.MeasureChar(value);
            }
        }

        public float MeasureString(string text)
        {
            int index = 0;
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
            }

            lock (_source)
            {
                SyncLineWidth();
                return _source.MeasureString(text);
            }
        }

        public float MeasureGlyphs(ushort[] glyphs)
        {
            int index = 0;
            if (glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
            }

            lock (_source)
            {
                SyncLineWidth();
                return _source.MeasureGlyphs(glyphs);
            }
        }

        public SizeF MeasureTextSize(string text)
        {
            int index = 15;
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
            }

            lock (_source)
            {
                SyncLineWidth();
                return _source.MeasureTextSize(text);
            }
        }

        public Font GetFont()
        {
            lock (_source)
            {
                SyncLineWidth();
                return _source.GetFont();
            }
        }

        public FontHandle CreateNestedCanvas(ElementWalker walker)
        {
            int index = 10;
            if (walker == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
            }

            FontHandle result = null;
            bool reused = false;
            if (walker.Resources != null && walker.Resources.Count > 0)
            {
                int position = walker.Resources.IndexOf(this);
                if (position != -1)
                {
                    result = new CanvasProxy((walker.Resources.GetItem(position) as CanvasProxy).GetPageMetrics());
                    reused = true;
                }
            }

            if (!reused)
            {
                result = new CanvasProxy(_source.CreateNestedCanvas(walker));
            }

            result.SetLineWidth(GetLineWidth());
            return result;
        }

        public void AddElement(PdfStreamWriter writer)
        {
            int index = 9;
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
            }

            GetPageMetrics().Serialize(writer);
        }

        private void SyncLineWidth()
        {
            _source.SetLineWidth(GetLineWidth());
        }
    }
}
