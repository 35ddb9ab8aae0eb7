namespace LanriVia
{
	/// <summary>
	/// Object type of an EMF+ object record (the high byte of its flags), and the platform and
	/// encoding of a TrueType cmap subtable.
	/// </summary>
	internal enum RecordKind
	{
		Unknown = 0,
		WindowsSymbol = 1,
		Symbol = WindowsSymbol,
		WindowsUnicode = 2,
		Unicode = WindowsUnicode,
		MacRoman = 3,
		Macintosh = MacRoman,
		Brush = 0x100,
		Pen = 0x200,
		Path = 0x300,
		Region = 0x400,
		Image = 0x500,
		Font = 0x600,
		StringFormat = 0x700
	}
}
