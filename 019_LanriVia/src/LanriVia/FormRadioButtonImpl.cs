using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// A radio button of a group; RadioButtonWidget implements it.
	/// </summary>
	internal interface FormRadioButtonImpl
	{
		string GetName();

		bool GetChecked();

		RectangleF GetBoundingRectangle();

		void SetBoundingRectangle(RectangleF value);
	}
}
