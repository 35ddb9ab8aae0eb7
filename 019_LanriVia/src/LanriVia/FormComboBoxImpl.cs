namespace LanriVia
{
	/// <summary>A combo box form field (RepeatingTextElement): a list box whose text can also be edited</summary>
	internal interface FormComboBoxImpl : FormListBoxImpl
	{
		bool Wrapped { get; set; }
	}
}
