using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// The texts of the engine, looked up by key in the library's resource table (see RP), which does not hold them
	/// </summary>
	internal static class Strings
	{
		internal static string item_1004
		{
			get { return RP.GetString("item_1004"); }
		}

		internal static string item_1005
		{
			get { return RP.GetString("item_1005"); }
		}

		internal static string item_1091
		{
			get { return RP.GetString("item_1091"); }
		}

		internal static string itemt_1008
		{
			get { return RP.GetString("itemt_1008"); }
		}

		internal static string itemt_1009
		{
			get { return RP.GetString("itemt_1009"); }
		}

		internal static string itemt_1010
		{
			get { return RP.GetString("itemt_1010"); }
		}
	}
}
