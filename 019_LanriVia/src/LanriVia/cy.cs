namespace LanriVia
{
	/// <summary>Outline settings of a font: its italic angle in tenths of a degree</summary>
	internal struct cy
	{
		public int ItalicAngle;
	}
}
