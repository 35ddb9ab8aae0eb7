namespace LanriVia
{
	/// <summary>A reset-form action (ResetFormAction): the fields it resets, or all but them</summary>
	internal interface FormFieldCollection : ISourceProvider
	{
		bool Enabled { get; set; }

		FormFieldImpl[] Items { get; set; }
	}
}
