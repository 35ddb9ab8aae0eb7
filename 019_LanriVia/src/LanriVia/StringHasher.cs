namespace LanriVia
{
	/// <summary>
	/// Computes a 32-bit FNV-1a hash over the characters of a string.
	/// </summary>
	internal sealed class StringHasher
	{
		/// <summary>
		/// Returns the hash of the given text, or 0 when the text is null.
		/// </summary>
		internal static uint ComputeHash(string text)
		{
			uint hash = 0;
			if (text != null)
			{
				// Empty text returns this starting value, which keeps it distinct from null's 0.
				hash = 2166136261u;
				for (int i = 0; i < text.Length; i++)
				{
					// Whole 16-bit chars are mixed; unchecked multiplication wraps modulo 2^32.
					hash = unchecked((text[i] ^ hash) * 16777619u);
				}
			}
			return hash;
		}
	}
}
