namespace LanriVia
{
	/// <summary>Stream filter; the member name is written as the PDF name</summary>
	internal enum FilterKind
	{
		FlateDecode,
		DCTDecode
	}

	/// <summary>Security handler; the member name is written as the PDF name</summary>
	internal enum FilterName
	{
		Standard
	}
}
