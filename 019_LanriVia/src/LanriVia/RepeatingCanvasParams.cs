using System;
using System.Drawing;

namespace LanriVia
{
    internal sealed class RepeatingCanvasParams : ICloneable
    {
        /// <summary>
        /// Value for Content property
        /// </summary>
        private ElementList m_content;

        /// <summary>
        /// Value for Title property
        /// </summary>
        private string m_title;

        /// <summary>
        /// Value for Margins property
        /// </summary>
        private PageRegion m_margins;

        /// <summary>
        /// Value for Canvas property
        /// </summary>
        private TextAttribute m_canvas;

        /// <summary>
        /// Value for Options property
        /// </summary>
        private PageLabel2 m_options;

        public ElementList Content
        {
            get
            {
                return m_content;
            }
        }

        public string Title
        {
            get
            {
                return m_title;
            }
        }

        public PageRegion Margins
        {
            get
            {
                return m_margins;
            }
        }

        public TextAttribute Canvas
        {
            get
            {
                return m_canvas;
            }
        }

        internal PageLabel2 Options
        {
            get
            {
                return m_options;
            }
        }

        public RepeatingCanvasParams(string title, ElementList content, TextAttribute canvas, PageLabel2 options, PageRegion margins)
        {
            if (title == null)
            {
                throw new Exception("Base font name must be set");
            }
            if (title.Length == 0)
            {
                throw new Exception("Base font name must be set");
            }
            if (content == null)
            {
                throw new Exception("Base font type must be set");
            }
            if (canvas == null)
            {
                throw new Exception("Pdf font must be set");
            }
            if (options == null)
            {
                throw new Exception("Base font must be set");
            }
            if (margins == null)
            {
                throw new Exception("Pdf document must be set");
            }

            this.m_title = title;
            this.m_content = content;
            this.m_canvas = canvas;
            this.m_options = options;
            this.m_margins = margins;
        }

        #region ICloneable Members

        public object Clone()
        {
            RepeatingCanvasParams retParams = MemberwiseClone() as RepeatingCanvasParams;
            retParams.m_content = m_content.Clone() as ElementList;
            retParams.m_canvas = m_canvas.Clone() as TextAttribute;
            retParams.m_options = m_options.Clone() as PageLabel2;
            retParams.m_margins = m_margins.Clone() as PageRegion;
            return retParams;
        }

        #endregion
    }

    internal class CourierBoldFont : CanvasElement2
    {
        public CourierBoldFont()
            : base(BuiltInFont.CourierBold)
        {
        }

        public override int[] GetCharWidthTable()
        {
            return GlyphWidths.Courier;
        }

        public override Font CreateFont()
        {
            return new Font("Courier", GetFontSize(), FontStyle.Bold);
        }

        public override string GetFontResourceKey()
        {
            return "Courier";
        }

        protected internal override float GetDescender()
        {
            return -0.25f * GetFontSize();
        }

        protected internal override float GetAscender()
        {
            return 0.801f * GetFontSize();
        }

        protected internal override float GetSpaceWidth()
        {
            return 0f;
        }

        /// <summary>
        /// Line height as 1.051 * GetFontSize()
        /// </summary>
        public override float GetLineHeight()
        {
            return 1.051f * GetFontSize();
        }
    }
}
