namespace LanriVia
{
	/// <summary>A check box form field (RepeatingCanvasItem): whether it is checked</summary>
	internal interface FormCheckBoxNative : FormFieldImpl
	{
		bool GetIsLocked();

		void SetIsLocked(bool value);
	}
}
