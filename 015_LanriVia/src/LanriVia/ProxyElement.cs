using System;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
  /// <summary>
  /// Represents a proxy that forwards position and size to a page canvas element.
  /// </summary>
  internal class ProxyElement : IDumpable, IElementProxy
  {
    #region Private fields

    /// <summary>
    /// The context that created the element
    /// </summary>
    private PdfContext m_context;

    /// <summary>
    /// The wrapped element
    /// </summary>
    private PageCanvasElement m_element;

    /// <summary>
    /// The alignment style
    /// </summary>
    private Alignment2 m_style = Alignment2.Default;
    #endregion

    #region Construction

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="context">The context that creates the element</param>
    /// <param name="bounds">The bounds of the element</param>
    public ProxyElement(PdfContext context, RectangleF bounds)
    {
      if (context == null)
        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));

      m_context = context;
      m_element = m_context.CreateElement(bounds) as PageCanvasElement;
    } // constructor
    #endregion

    #region Public properties

    /// <summary>
    /// Gets the renderer of the wrapped element.
    /// </summary>
    public BezierDrawer Origin
    {
      get
      {
        return Inner.Renderer;
      } // get
    } // Origin

    /// <summary>
    /// Gets the location of the wrapped element.
    /// </summary>
    public PointF Location
    {
      get
      {
        return Inner.Location;
      } // get
    } // Location

    /// <summary>
    /// Gets the size of the wrapped element.
    /// </summary>
    public SizeF Size
    {
      get
      {
        return Inner.Size;
      } // get
    } // Size

    /// <summary>
    /// Gets the bounds of the wrapped element.
    /// </summary>
    public RectangleF Bounds
    {
      get
      {
        return Inner.Bounds;
      } // get
    } // Bounds

    /// <summary>
    /// Gets the alignment style.
    /// </summary>
    public Alignment2 Style
    {
      get
      {
        return m_style;
      } // get
    } // Style

    /// <summary>
    /// Gets the wrapped element.
    /// </summary>
    internal PageCanvasElement Inner
    {
      get
      {
        return m_element;
      } // get
    } // Inner
    #endregion

    #region Public methods

    /// <summary>
    /// Sets the location of the wrapped element.
    /// </summary>
    /// <param name="location">The new location</param>
    public void SetLocation(PointF location)
    {
      if (Inner.Location != location)
        Inner.Location = location;
    } // SetLocation

    /// <summary>
    /// Sets the size of the wrapped element.
    /// </summary>
    /// <param name="size">The new size</param>
    public void SetSize(SizeF size)
    {
      if (Inner.Size != size)
        Inner.Size = size;
    } // SetSize

    /// <summary>
    /// Sets the bounds of the wrapped element.
    /// </summary>
    /// <param name="bounds">The new bounds</param>
    public void SetBounds(RectangleF bounds)
    {
      if (Inner.Bounds != bounds)
        Inner.Bounds = bounds;
    } // SetBounds

    /// <summary>
    /// Sets the alignment style.
    /// </summary>
    /// <param name="style">The new style</param>
    public void SetStyle(Alignment2 style)
    {
      if (m_style != style)
        m_style = style;
    } // SetStyle
    #endregion
  } // class
} // namespace
