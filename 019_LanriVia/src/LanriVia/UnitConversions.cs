namespace LanriVia
{
	internal class UnitConversions
	{
		public static float ScaleToPoints(float value, DpiSettings settings)
		{
			return PdfHelper.ToPoints(value, settings);
		}

		public static float ScaleToPixels(float value, DpiSettings settings)
		{
			return PdfHelper.FromPoints(value, settings);
		}
	}
}
