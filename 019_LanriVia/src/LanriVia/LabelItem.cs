using System.Drawing;

namespace LanriVia
{
    /// <summary>A piece of text of the converted document with its text</summary>
    internal class LabelItem : FlowSegment
    {
        private string text;

        public LabelItem(RectangleF bounds, string text)
            : base(bounds, false)
        {
            this.text = text;
        }

        public string Text()
        {
            return text;
        }
    }
}
