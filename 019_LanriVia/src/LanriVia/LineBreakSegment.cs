using System.Drawing;

namespace LanriVia
{
    /// <summary>A space or a line break between pieces of text of the converted document</summary>
    internal class LineBreakSegment : FlowSegment
    {
        public LineBreakSegment(RectangleF bounds)
            : base(bounds, false)
        {
        }
    }
}
