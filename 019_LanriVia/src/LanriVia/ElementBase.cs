namespace LanriVia
{
	/// <summary>An action dictionary: go-to, JavaScript, submit-form or reset-form</summary>
	internal abstract class ElementBase : PdfDictionary, ISourceProvider
	{
		public abstract RenderResult GetSource();
	}
}
