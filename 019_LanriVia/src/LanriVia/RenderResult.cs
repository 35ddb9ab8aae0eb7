namespace LanriVia
{
	/// <summary>Kind of a PDF action</summary>
	internal enum RenderResult
	{
		GoTo,
		JavaScript,
		SubmitForm,
		ResetForm
	}
}
