/*
 * Abstract base over PdfDictionary and EntryStyle; every concrete subclass must implement Content,
 * which returns an ActionType.
 */
namespace LanriVia
{
	internal abstract class PdfElementBase : PdfDictionary, EntryStyle
	{
		public abstract ActionType Content();

		public PdfElementBase()
		{
		}
	}
}
