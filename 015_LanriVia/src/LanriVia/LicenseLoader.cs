/*
 * Decodes a license string and parses it into a PageStamp; any failure along the way is rethrown
 * as a LicenseException whose message includes the input and the original error text.
 */
using System;

namespace LanriVia
{
	internal class LicenseLoader
	{
		public LicenseLoader()
		{
		}

		public PageStamp Load(string A_0)
		{
			PageStamp result;
			try
			{
				result = PageStamp.Parse(LicenseDecoder.Decode(A_0));
			}
			catch (Exception ex)
			{
				throw new LicenseException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), A_0, ex.Message));
			}
			return result;
		}
	}
}
