using System.Drawing;

namespace LanriVia
{
  internal class CaptionBox
  {
    private RectangleF m_bounds;
    private string m_text;

    public CaptionBox(RectangleF bounds, string text)
    {
      this.m_bounds = bounds;
      this.m_text = text;
    }

    public RectangleF Bounds
    {
      get { return this.m_bounds; }
    }

    public string Text
    {
      get { return this.m_text; }
    }
  }
}
