using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradaVexPdf;

namespace LanriVia
{
  /// <summary>
  /// Represents a link item (a rectangle) in a repeating canvas.
  /// </summary>
  internal class LinkAnnotation : RepeatingCanvas3, IAnnotation, IDrawable
  {
    #region Public properties

    /// <summary>
    /// Gets the page this link points to.
    /// </summary>
    public IViewport TargetPage
    {
      get
      {
        return GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)) as ElementContent2;
      } // get
    } // TargetPage

    /// <summary>
    /// Gets the kind of this item.
    /// </summary>
    /// <returns>Always the link kind</returns>
    public override ElementKind GetDefaultKind()
    {
      return ElementKind.Link;
    } // GetDefaultKind
    #endregion

    #region Construction

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="parent">The container of this item</param>
    /// <param name="rectangle">The rectangle of this item in DPI independent units</param>
    /// <param name="targetPage">The page the link points to</param>
    public LinkAnnotation(AnnotationParent parent, RectangleF rectangle, IViewport targetPage)
      : base(parent, rectangle)
    {
      if (targetPage == null)
        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("耣櫝✟佡쵣䴥ᴧ蠩", 3));

      AssignTargetPage(targetPage);

      InitRectangle();
    } // constructor

    /// <summary>
    /// This method initializes the rectangle of the item.
    /// </summary>
    private void InitRectangle()
    {
      // nothing here
    } // InitRectangle
    #endregion

    #region Public methods

    /// <summary>
    /// Sets the page this link points to when it differs from the current one.
    /// </summary>
    /// <param name="targetPage">The target page</param>
    public void AssignTargetPage(IViewport targetPage)
    {
      if ((GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)) as ElementContent2) != targetPage)
        AddElement(targetPage);
    } // AssignTargetPage
    #endregion
  } // class
} // namespace
