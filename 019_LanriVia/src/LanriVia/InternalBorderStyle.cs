/// <summary>Border style of a form field</summary>
internal enum InternalBorderStyle
{
	None,
	FixedSingle,
	Fixed3D,
	Inset,
	Underline
}
