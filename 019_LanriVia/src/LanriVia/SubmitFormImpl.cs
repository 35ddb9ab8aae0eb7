namespace LanriVia
{
	/// <summary>A submit-form action (SubmitFormAction): the URL, the flags and the fields it submits, or all but them</summary>
	internal interface SubmitFormImpl : ISourceProvider
	{
		string Url { get; set; }

		FormSubmitFlagValue Flags { get; set; }

		bool Enabled { get; set; }

		FormFieldImpl[] Items { get; set; }
	}
}
