namespace LanriVia
{
	/// <summary>
	/// A list box form field (RepeatingCanvas9): the items, the font, and the multiple selection, sorting,
	/// spell checking (the inverse of Visible) and commit-on-change flags
	/// </summary>
	internal interface FormListBoxImpl : FormFieldImpl
	{
		string[] ChildNames { get; set; }

		FontHandle PageEvent { get; set; }

		bool Collapsed { get; set; }

		bool Fitted { get; set; }

		bool Visible { get; set; }

		bool Stretchable { get; set; }
	}
}
