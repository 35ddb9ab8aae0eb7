using System.Drawing;

namespace LanriVia
{
    /// <summary>A border drawn by the converted document</summary>
    internal class BorderItem : FlowSegment
    {
        public BorderItem(RectangleF bounds, bool flag)
            : base(bounds, flag)
        {
        }
    }
}
