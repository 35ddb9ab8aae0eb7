/*
 * Names each kind of token the PDF lexer can report: numbers, strings, names, containers, streams,
 * object markers and the cross-reference keywords.
 */
namespace LanriVia
{
	/// <summary>Token kinds the PDF lexer reads</summary>
	internal enum PdfToken
	{
		None,
		Number,
		Real,
		String,
		UnicodeString,
		HexStringStart,
		HexString,
		HexStringEnd,
		HexStringWeird,
		HexStringWeirdEscape,
		Name,
		Boolean,
		Null,
		Reference,
		ArrayStart,
		ArrayEnd,
		DictionaryStart,
		DictionaryEnd,
		StreamStart,
		StreamEnd,
		ObjectStart,
		ObjectEnd,
		ObjectType,
		XRef,
		Trailer,
		StartXRef,
		Eof
	}
}
