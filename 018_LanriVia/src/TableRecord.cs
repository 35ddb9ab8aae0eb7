/*
 * A plain record of ten fields, with int Offset and Length and short others, set directly.
 */
namespace LanriVia
{
	internal class TableRecord
	{
		internal short Kind;
		
		internal int Offset;
		
		internal short Width;
		
		internal int Length;
		
		internal short Ascent;
		
		internal short Descent;
		
		internal short Align;
		
		internal short Stride;
		
		internal short Reserved;
		
		internal short Tag;
	}
}
