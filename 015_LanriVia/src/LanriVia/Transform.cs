using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradaVexPdf;

namespace LanriVia
{
  /// <summary>
  /// Represents the class that manages basic matrix operations.
  /// </summary>
  /// <remarks>
  /// Matrix has six elements. Its first four elements specify scaling, shearing and skewing.
  /// The fifth element specifies x offset and the sixth element specifies y offset.
  /// </remarks>
  internal class Transform
  {
    #region Private fields

    private Matrix m_matrix;
    private float m_offsetX;
    private float m_offsetY;
    private float m_offsetXR;
    private float m_offsetYR;
    private float m_scalingX = 1f;
    private float m_scalingY = 1f;

    /// <summary>
    /// The rotation, in degrees
    /// </summary>
    private float m_rotation;
    #endregion

    #region Construction and initialization

    /// <summary>
    /// Class constructor.
    /// </summary>
    public Transform()
    {
      m_matrix = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
    } // constructor
    #endregion

    #region Public methods

    /// <summary>
    /// Appends a translation to this Matrix object, moving the origin.
    /// </summary>
    /// <param name="x">The x position of the new origin</param>
    /// <param name="y">The y position of the new origin</param>
    public void Translate(float x, float y)
    {
      Matrix matrix = new Matrix(1f, 0f, 0f, 1f, x, y);

      m_matrix.Multiply(matrix);

      m_offsetX += x;
      m_offsetY += y;
    } // Translate

    /// <summary>
    /// Appends a translation to this Matrix object, moving the origin.
    /// </summary>
    /// <param name="offset">The new position of the origin</param>
    public void Translate(SizeF offset)
    {
      Translate(offset.Width, offset.Height);
    } // Translate

    /// <summary>
    /// Appends a scaling operation to this Matrix object.
    /// </summary>
    /// <param name="x">The factor of scaling along the X axis</param>
    /// <param name="y">The factor of scaling along the Y axis</param>
    public void Scale(float x, float y)
    {
      Matrix matrix = new Matrix(x, 0f, 0f, y, 0f, 0f);

      m_matrix.Multiply(matrix);

      m_scalingX *= x;
      m_scalingY *= y;
    } // Scale

    /// <summary>
    /// Appends a scaling operation to this Matrix object.
    /// </summary>
    /// <param name="factor">The factor of scaling</param>
    public void Scale(SizeF factor)
    {
      Scale(factor.Width, factor.Height);
    } // Scale

    /// <summary>
    /// Appends a rotation to this Matrix object.
    /// </summary>
    /// <param name="degrees">The angle in degrees</param>
    public void Rotate(float degrees)
    {
      float cos, sin;

      double angle = ToRadians(degrees);
      cos = (float)Math.Cos(angle);
      sin = (float)Math.Sin(angle);

      Matrix matrix = new Matrix(cos, sin, -sin, cos, 0f, 0f);

      m_matrix.Multiply(matrix);

      m_rotation += degrees;
    } // Rotate

    /// <summary>
    /// Appends a skewing operation to this Matrix object.
    /// </summary>
    /// <param name="x">The skewing angle onto X axis, in degrees</param>
    /// <param name="y">The skewing angle onto Y axis, in degrees</param>
    public void Skew(float x, float y)
    {
      float tanX, tanY;

      tanX = (float) Math.Tan(ToRadians(x));
      tanY = (float)Math.Tan(ToRadians(y));

      Matrix matrix = new Matrix(1, tanX, tanY, 1, 0, 0);

      m_matrix.Multiply(matrix);

      m_offsetXR += x;
      m_offsetYR += y;
    } // Skew

    /// <summary>
    /// Appends a skewing operation to this Matrix object.
    /// </summary>
    /// <param name="angles">The skewing angles</param>
    public void Skew(SizeF angles)
    {
      Skew(angles.Width, angles.Height);
    } // Skew

    /// <summary>
    /// Returns as string a representation of the matrix elements.
    /// </summary>
    /// <returns>The matrix elements separated by spaces</returns>
    public override string ToString()
    {
      StringBuilder sb;
      Char chSeparator;
      int i, count;

      sb = new StringBuilder();
      chSeparator = ' ';

      for (i = 0, count = m_matrix.Elements.Length; i < count; i++)
      {
        sb.Append(m_matrix.Elements[i].ToString(RepeatingCanvasInPdfPageEventParams.DecodeString("Ѝཉᑄ", 8), System.Globalization.CultureInfo.InvariantCulture));
        sb.Append(chSeparator);
      } // for

      return sb.ToString();
    } // ToString
    #endregion

    #region Public properties

    /// <summary>
    /// Returns the translation along the X axis
    /// </summary>
    public float TranslateX
    {
      get
      {
        return m_offsetX;
      } // get
    } // TranslateX

    /// <summary>
    /// Returns the translation along the Y axis
    /// </summary>
    public float TranslateY
    {
      get
      {
        return m_offsetY;
      } // get
    } // TranslateY

    /// <summary>
    /// Returns the scaling along the X axis
    /// </summary>
    public float ScaleX
    {
      get
      {
        return m_scalingX;
      } // get
    } // ScaleX

    /// <summary>
    /// Returns the scaling along the Y axis
    /// </summary>
    public float ScaleY
    {
      get
      {
        return m_scalingY;
      } // get
    } // ScaleY

    /// <summary>
    /// Returns the rotation, in degrees
    /// </summary>
    public float Rotation
    {
      get
      {
        return m_rotation;
      } // get
    } // Rotation

    /// <summary>
    /// Returns the skewing along the X axis
    /// </summary>
    public float SkewX
    {
      get
      {
        return m_offsetXR;
      } // get
    } // SkewX

    /// <summary>
    /// Returns the skewing along the Y axis
    /// </summary>
    public float SkewY
    {
      get
      {
        return m_offsetYR;
      } // get
    } // SkewY

    /// <summary>
    /// Gets the GDI+ Matrix.
    /// </summary>
    protected internal Matrix Matrix
    {
      get { return m_matrix; }
    } // Matrix

    /// <summary>
    /// Sets the GDI+ Matrix.
    /// </summary>
    /// <param name="matrix">The new matrix</param>
    protected internal void SetMatrix(Matrix matrix)
    {
      if (m_matrix != matrix)
        m_matrix = matrix; 
    } // SetMatrix
    #endregion

    #region Static methods

    /// <summary>
    /// Converts a value from degrees to radians
    /// </summary>
    /// <param name="degrees">A value in degrees</param>
    /// <returns>The value in radians</returns>
    public static double ToRadians(float degrees)
    { 
      return (Math.PI / 180) * degrees;
    } // ToRadians
    #endregion

  } // class
} // namespace
