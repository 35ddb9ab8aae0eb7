/*
 * Stores the settings for a two-color linear gradient: a gradient mode, primary and secondary
 * colors, an optional transform matrix, two flags and a bounding rectangle. Each value has a
 * getter and a setter that writes only when the new value differs. SetTransform is the only setter
 * that touches other state, raising both flags. Nothing here builds a drawing object; values are
 * only kept and returned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace LanriVia;

internal class GradientBrush : IGradientStyle, IBaseStyle
{
    private Color primaryColor;

    private Color secondaryColor;

    private bool firstFlag;

    private bool secondFlag;

    private LinearGradientMode gradientMode;

    private Matrix transform;

    private RectangleF bounds;

    public Color GetPrimaryColor()
    {
        return primaryColor;
    }

    public void SetPrimaryColor(Color A_0)
    {
        if (primaryColor != A_0)
        {
            primaryColor = A_0;
        }
    }

    public Color GetSecondaryColor()
    {
        return secondaryColor;
    }

    public void SetSecondaryColor(Color A_0)
    {
        if (secondaryColor != A_0)
        {
            secondaryColor = A_0;
        }
    }

    public LinearGradientMode GetGradientMode()
    {
        return gradientMode;
    }

    public void SetGradientMode(LinearGradientMode A_0)
    {
        if (gradientMode != A_0)
        {
            gradientMode = A_0;
        }
    }

    public bool GetSecondFlag()
    {
        return secondFlag;
    }

    public void SetSecondFlag(bool A_0)
    {
        if (A_0 != secondFlag)
        {
            secondFlag = A_0;
        }
    }

    public bool GetFirstFlag()
    {
        return firstFlag;
    }

    public void SetFirstFlag(bool A_0)
    {
        if (A_0 != firstFlag)
        {
            firstFlag = A_0;
        }
    }

    /// <summary>
    /// The comparison is by reference, so a distinct Matrix with equal elements still replaces the
    /// stored one. A non-null matrix sets both flags to true, while null clears the transform but
    /// leaves the flags unchanged.
    /// </summary>
    internal void SetTransform(Matrix A_0)
    {
        if ((object)transform != A_0)
        {
            transform = A_0;
            if (A_0 != null)
            {
                SetSecondFlag(A_0: true);
                SetFirstFlag(A_0: true);
            }
        }
    }

    public SizeF GetSize()
    {
        return bounds.Size;
    }

    public void SetSize(SizeF A_0)
    {
        // Because bounds is a field, assigning its Size changes the stored rectangle in place and
        // keeps its Location.
        if (bounds.Size != A_0)
        {
            bounds.Size = A_0;
        }
    }

    public PointF GetLocation()
    {
        return bounds.Location;
    }

    public void SetLocation(PointF A_0)
    {
        if (bounds.Location != A_0)
        {
            bounds.Location = A_0;
        }
    }

    public RectangleF GetBounds()
    {
        return bounds;
    }

    public void SetBounds(RectangleF A_0)
    {
        if (bounds != A_0)
        {
            bounds = A_0;
        }
    }

    /// <summary>
    /// Bounds start as an empty rectangle at the origin and the transform as null.
    /// </summary>
    public GradientBrush(LinearGradientMode A_0, Color A_1, Color A_2)
    {
        gradientMode = A_0;
        primaryColor = A_1;
        secondaryColor = A_2;
        firstFlag = false;
        secondFlag = false;
    }
}
