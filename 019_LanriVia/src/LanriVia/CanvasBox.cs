using System;
using System.Drawing;

namespace LanriVia
{
  [Serializable]
  internal class CanvasBox : IPdfElement
  {
    private RectangleF bounds;
    private ColorMode style;
    private bool visible = true;
    private ColorSpaceKind border;

        public ColorMode Style
        {
            get { return this.style; }
            set { this.style = value; }
        }

        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        public ColorSpaceKind Border
        {
            get { return this.border; }
            set { this.border = value; }
        }

        public float X
        {
            get { return this.bounds.X; }
        }

        public float Y
        {
            get { return this.bounds.Y; }
        }

        public float Width
        {
            get { return this.bounds.Width; }
            set
            {
                if (value == this.bounds.Width)
                    return;
                this.bounds.Width = value;
            }
        }

        public float Height
        {
            get { return this.bounds.Height; }
            set
            {
                if (value == this.bounds.Height)
                    return;
                this.bounds.Height = value;
            }
        }

        public SizeF Size
        {
            get { return this.bounds.Size; }
        }

        public RectangleF Bounds
        {
            get { return this.bounds; }
            set
            {
                if (value == this.bounds)
                    return;
                this.bounds = value;
            }
        }

    public CanvasBox(RectangleF bounds)
    {
      this.bounds = bounds;
    }

        public CanvasBox(SizeF size)
        {
            this.bounds = new RectangleF(0.0f, 0.0f, size.Width, size.Height);
        }

  /// <summary>Writes this value to the specified writer.</summary>
  /// <param name="writer">The writer to write in it the data of this value.</param>
        public void WriteTo(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new Exception("");
            writer.WriteString("");
            writer.WriteString(PdfHelper.FormatNumber(this.X));
            writer.WriteString("");
            writer.WriteString(PdfHelper.FormatNumber(this.Y));
            writer.WriteString("");
            writer.WriteString(PdfHelper.FormatNumber(this.X + this.Width));
            writer.WriteString("");
            writer.WriteString(PdfHelper.FormatNumber(this.Y + this.Height));
            writer.WriteString("");
        }
    }
}
