namespace LanriVia
{
	/// <summary>Format of a TrueType cmap subtable</summary>
	internal enum LoadResult
	{
		Unknown = -1,
		Simple = 0,
		Segmented = 4,
		SegmentMapping = Segmented,
		Trimmed = 6
	}
}
