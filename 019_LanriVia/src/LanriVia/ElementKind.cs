/// <summary>Page rotation</summary>
internal enum ElementKind
{
	/// <summary>
	/// -1 lies outside the angle values below, so it cannot be mistaken for a rotation.
	/// </summary>
	None = -1,
	Rotate0 = 0,
	Rotate90 = 90,
	Rotate180 = 180,
	Rotate270 = 270
}
