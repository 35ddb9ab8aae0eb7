using System.Collections;
using System.Drawing;

namespace DradaVexPdf
{
  public class PdfHeader
  {
    private bool enabled;
    public bool Enabled
    {
      get
      {
        return enabled;
      }

      set
      {
        enabled = value;
      }
    }

    /// <summary>
    /// Color.Empty is the default until a color is assigned.
    /// </summary>
    private System.Drawing.Color backgroundColor = System.Drawing.Color.Empty;
    public Color BackgroundColor
    {
      get
      {
        return backgroundColor;
      }

      set
      {
        backgroundColor = value;
      }
    }

    private float height = 50;
    public float Height
    {
      get
      {
        return height;
      }

      set
      {
        height = value;
      }
    }

    /// <summary>
    /// Stored zero-based, while FirstPageNumber is one-based: setting FirstPageNumber to 3 stores
    /// 2, and the getter adds 1 back to return 3, so the default of 0 reads as page 1.
    /// </summary>
    private int firstPageIndex;
    public int FirstPageNumber
    {
      get
      {
        return firstPageIndex + 1;
      }

      set
      {
        firstPageIndex = value - 1;
      }
    }

    private int adjustPageCount;
    public int AdjustPageCount
    {
      get
      {
        return adjustPageCount;
      }

      set
      {
        adjustPageCount = value;
      }
    }

    /// <summary>
    /// Items are kept in the order Layout is called.
    /// </summary>
    internal ArrayList layoutItems = new ArrayList();

    /// <summary>
    /// Appends without checking for duplicates, so an object passed twice is listed twice.
    /// </summary>
    public void Layout(PdfObject pdfObject)
    {
      layoutItems.Add(pdfObject);
    }
  }
}
