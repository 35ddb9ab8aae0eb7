namespace LanriVia
{
	/// <summary>
	/// Kind of an image: the image types of an EMF+ image record (Unknown, Bitmap, Metafile), and the shading the document writes for a gradient.
	/// </summary>
	internal enum ImageKind
	{
		Unknown,
		Bitmap,
		Metafile,
		Shading
	}
}
