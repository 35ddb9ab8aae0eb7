namespace LanriVia
{
	/// <summary>A stream object; its data is decrypted like a string</summary>
	internal interface IObjectHolder : PdfArray
	{
	}
}
