/*
 * Converts page measurements through points as the common unit. Inch and point conversions scale
 * by 72, and inch-to-pixel conversions pass through points first. Every pixel conversion hands the
 * point or pixel value to UnitConverter along with the current LayoutSettings.Resolution, which is
 * read fresh on each call.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace DradaVexPdf
{
    ///<summary>
    /// Helper class used to convert between pixels and other measurement units
    ///</summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfDpiTransform
    {
        ///<summary>
        /// Converts inches to pixels
        ///</summary>
        ///<param name="inches">Dimension in inches</param>
        ///<returns>Dimension in pixels</returns>
        public static float FromInchesToPixels(float inches)
        {        
            // The inches are turned into points first, so the result depends only on the shared
            // resolution. For example, 2 inches becomes 144 points before the pixel conversion.
            return FromPointsToPixels(inches * 72);
        }    
    
        ///<summary>
        /// Converts pixels to inches
        ///</summary>
        ///<param name="pixels">Dimension in pixels</param>
        ///<returns>Dimension in inches</returns>
        public static float FromPixelsToInches(float pixels)
        {
            // This follows the reverse route: pixels become points at the shared resolution, then
            // 72 points make one inch.
            return FromPixelsToPoints(pixels) / 72;
        }
    
        ///<summary>
        /// Converts inches to points (72 points are one inch)
        ///</summary>
        ///<param name="inches">Dimension in inches</param>
        ///<returns>Dimension in points</returns>
        public static float FromInchesToPoints(float inches)
        {
            // For example, 1.5 inches gives 108 points.
            return inches * 72;
        }
    
        ///<summary>
        /// Converts points to inches (72 points are one inch)
        ///</summary>
        ///<param name="points">Dimension in points</param>
        ///<returns>Dimension in inches</returns>
        public static float FromPointsToInches(float points)
        {
            // For example, 36 points gives 0.5 inches.
            return points / 72;
        }    
    
        ///<summary>
        /// Converts points to pixels (72 points are one inch)
        ///</summary>
        ///<param name="points">Dimension in points</param>
        ///<returns>Dimension in pixels</returns>
        public static float FromPointsToPixels(float points)
        {
            // Resolution is not cached, so changing it affects every later pixel result, including
            // the inch conversions routed through here.
            return LanriVia.UnitConverter.PointsToPixels(points, LanriVia.LayoutSettings.Resolution);
        }
    
        ///<summary>
        /// Converts pixels to points (72 points are one inch)
        ///</summary>
        ///<param name="pixels">Dimension in pixels</param>
        ///<returns>Dimension in points</returns>
        public static float FromPixelsToPoints(float pixels)
        {
            // This uses the same resolution as FromPointsToPixels, so the two conversions stay
            // consistent.
            return LanriVia.UnitConverter.PixelsToPoints(pixels, LanriVia.LayoutSettings.Resolution);
        }
    }
}
