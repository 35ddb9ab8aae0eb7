/*
 * Builds a TrialChecker from a value, the options left, center and right, the Labels options, and
 * the defaults center and middle.
 */
namespace LanriVia
{
	internal class ElementFactory
	{
		public static string[] Labels;

		public static TrialChecker Create(string value)
		{
			return new TrialChecker(value, new string[]
			{
				"left",
				"center",
				"right"
			}, ElementFactory.Labels, "center", "middle");
		}

		static ElementFactory()
		{
			Labels = new string[]
			{
				"top",
				"middle",
				"bottom",
				"baseline"
			};
		}
	}
}
