using LanriVia;

namespace DradaVexPdf
{
	/* <summary>
	 * Contains methods to convert length units between inches, points and display pixels.
	 * </summary>
	 * 
	 * <remarks>
	 * A point is the smallest measurement unit as defined by PDF standards. An inch has 72 points.
	 * </remarks>
	 */
	public class PdfDpiTransform
	{
		/* <summary>
		 * Translates the given inches value to pixels.
		 * </summary>
		 * 
		 * <param name="inches">
		 * The inches value to be translated
		 * </param>
		 * 
		 * <returns>
		 * The pixels value corresponding to the inches value
		 * </returns>
		 */
		public static float FromInchesToPixels(float inches)
		{
			return UnitConversions.ScaleToPoints(inches * 72.0f, DpiSettings.Screen);
		}


		/* <summary>
		 * Translates the given pixels value to inches.
		 * </summary>
		 * 
		 * <param name="pixels">
		 * The pixels value to be translated
		 * </param>
		 * 
		 * <returns>
		 * The inches value corresponding to the pixels value
		 * </returns>
		 */
		public static float FromPixelsToInches(float pixels)
		{
			return UnitConversions.ScaleToPixels(pixels, DpiSettings.Screen) / 72.0f;
		}


		/* <summary>
		 * Translates the given inches value to points.
		 * </summary>
		 * 
		 * <param name="inches">
		 * The inches value to be translated
		 * </param>
		 * 
		 * <returns>
		 * The points value corresponding to the inches value
		 * </returns>
		 */
		public static float FromInchesToPoints(float inches)
		{
			return inches * 72.0f;
		}


		/* <summary>
		 * Translates the given points value to inches.
		 * </summary>
		 * 
		 * <param name="points">
		 * The points value to be translated
		 * </param>
		 * 
		 * <returns>
		 * The inches value corresponding to the points value
		 * </returns>
		 */
		public static float FromPointsToInches(float points)
		{
			return points / 72.0f;
		}


		/* <summary>
		 * Translates the given points value to pixels.
		 * </summary>
		 * 
		 * <param name="points">
		 * The points value to be translated
		 * </param>
		 * 
		 * <returns>
		 * The pixels value corresponding to the points value
		 * </returns>
		 */
		public static float FromPointsToPixels(float points)
		{
			return UnitConversions.ScaleToPoints(points, DpiSettings.Screen);
		}


		/* <summary>
		 * Translates the given pixels value to points.
		 * </summary>
		 * 
		 * <param name="pixels">
		 * The pixels value to be translated
		 * </param>
		 * 
		 * <returns>
		 * The points value corresponding to the pixels value
		 * </returns>
		 */
		public static float FromPixelsToPoints(float pixels)
		{
			return UnitConversions.ScaleToPixels(pixels, DpiSettings.Screen);
		}
	}
}
