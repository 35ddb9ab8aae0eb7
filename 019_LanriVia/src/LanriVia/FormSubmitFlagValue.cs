namespace LanriVia
{
	/// <summary>Flags of a submit-form or reset-form action</summary>
	[System.Flags]
	internal enum FormSubmitFlagValue
	{
		None = 0,
		Exclude = 1
	}
}
