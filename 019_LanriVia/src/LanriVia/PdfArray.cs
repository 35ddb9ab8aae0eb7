namespace LanriVia
{
	/// <summary>An object whose bytes are encrypted in the file: a string or a stream</summary>
	internal interface PdfArray
	{
		/// <summary>True once the bytes are decrypted, or known to need no decryption</summary>
		bool IsFinalized();

		/// <summary>Decrypts the bytes with the key of the given object</summary>
		void ReadFrom(PdfSecurityHandler handler, long objectNumber);

		/// <summary>Marks the bytes as needing no decryption</summary>
		void Close();
	}
}
