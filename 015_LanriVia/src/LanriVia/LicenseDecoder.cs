/*
 * Turns a license string into text: filler characters are stripped, the rest is Base64-decoded,
 * and the bytes are unmasked with a key held in the first byte, then read as ASCII.
 */
using System;
using System.Text;

namespace LanriVia
{

	internal class LicenseDecoder
	{
		public static string Decode(string A_0)
		{
			byte[] array = Convert.FromBase64String(LicenseDecoder.RemoveFillers(A_0));
			byte[] array2 = new byte[array.Length - 1];
			byte b = (byte)(array[0] ^ 189);
			int num3 = 1;
			while (num3 < array.Length)
			{
				array2[num3 - 1] = (byte)(array[num3] ^ 189 ^ b);
				num3++;
			}
			return LicenseDecoder.ToText(array2);
		}

		private static string RemoveFillers(string A_0)
		{
			if (A_0 == null)
			{
				return null;
			}
			int num = 8;
			// Each removal shifts later characters left, so original positions 8, 17, 26 and so on
			// are dropped, while the last character always stays.
			while (num < A_0.Length - 1)
			{
				A_0 = A_0.Remove(num, 1);
				num += 8;
			}
			return A_0;
		}

		private static string ToText(byte[] A_0)
		{
			return new ASCIIEncoding().GetString(A_0);
		}
	}
}
