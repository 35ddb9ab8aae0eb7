/*
 * Interface for a radio-button group field. It adds buttons by bounds and field name, with or
 * without an explicit context. It counts and finds them by index or name, and selects one by
 * index, name or instance.
 */
using System.Drawing;

namespace LanriVia
{
	/// <summary>A group of radio buttons (ElementCollection2)</summary>
	internal interface FormRadioButtonsGroupImpl : FormFieldImpl
	{
		FormRadioButtonImpl AddElement(RectangleF bounds, string fieldName);

		FormRadioButtonImpl CreateElement(RectangleF bounds, string fieldName, CanvasContext context);

		int ItemCount();

		FormRadioButtonImpl this[int index] { get; }

		FormRadioButtonImpl this[string fieldName] { get; }

		void SelectElement(int index);

		void SelectByName(string fieldName);

		void SelectItem(FormRadioButtonImpl item);
	}
}
