using System.Text;

namespace App.Encryption {
	internal static class StringConverter {
		/// <summary>
		/// Decodes bytes in the given charset, UTF-8 when none is given.
		/// </summary>
		internal static string Decode(byte[] data, string charset) {
			if (data == null) {
				return null;
			}
			return (string.IsNullOrEmpty(charset) ? Encoding.UTF8 : Encoding.GetEncoding(charset)).GetString(data);
		}
	}
}
