namespace LanriVia
{
	/// <summary>A container object whose references are resolved against the writer before it is written</summary>
	internal interface IPdfWritable
	{
	}

	internal static class PdfWritableMembers
	{
		/// <summary>True once the references of the container are resolved</summary>
		public static bool IsLoaded(this IPdfWritable writable)
		{
			PdfDictionary dictionary = writable as PdfDictionary;
			return dictionary != null && dictionary.KeysLoaded;
		}

		/// <summary>Resolves the references of the container for the given page</summary>
		public static void LoadFrom(this IPdfWritable writable, PdfWriter writer, int pageIndex)
		{
			if (writable is PdfDictionary)
			{
				((PdfDictionary)writable).CopyToIndexed(writer, pageIndex);
			}
			else if (writable is ElementList)
			{
				((ElementList)writable).RenderFrom(writer, pageIndex);
			}
		}
	}
}
