using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// The form of a document: adds the fields to its pages; ElementFactory implements it.
	/// </summary>
	internal interface ContentSection
	{
		IElementCollection ElementList();

		ElementStyle CreateStyle();

		FormCheckBoxNative AddCanvas(CanvasContext A_0, RectangleF A_1);

		FormRadioButtonsGroupImpl AddBlock(CanvasContext A_0);

		FormListBoxImpl AddLinesWithStyle(CanvasContext A_0, RectangleF A_1, string[] A_2, FontHandle A_3);

		FormComboBoxImpl AddItemsWithStyle(CanvasContext A_0, RectangleF A_1, string[] A_2, FontHandle A_3);

		NativeTextBox AddLabelWithStyle(CanvasContext A_0, RectangleF A_1, string A_2, FontHandle A_3);

		NativeButton AddFieldWithStyle(CanvasContext A_0, RectangleF A_1, string A_2, FontHandle A_3);

		/// <summary>Draws the fields into the page contents.</summary>
		void Render();
	}
}
