namespace LanriVia
{
	/// <summary>Icon of a text annotation; the member name is written as the PDF name</summary>
	internal enum IconType
	{
		Note,
		Comment,
		Key,
		Help,
		NewParagraph,
		Paragraph,
		Insert
	}
}
