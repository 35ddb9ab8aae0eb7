namespace LanriVia
{
	/// <summary>A push button form field (PageLabel)</summary>
	internal interface NativeButton : FormFieldImpl
	{
		string Title { get; set; }

		FontHandle Content { get; set; }
	}
}
