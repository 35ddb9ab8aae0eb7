using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// A font as the layout and the painters use it; CanvasProxy forwards each member to the font it wraps.
	/// </summary>
	internal interface FontHandle
	{
		string GetName();

		float GetWidth();

		/// <summary>Size of the font in points.</summary>
		float GetLineWidth();

		void SetLineWidth(float value);

		/// <summary>Underlined.</summary>
		bool IsClipped();

		/// <summary>Struck out.</summary>
		bool IsStroked();

		bool IsDashed();

		bool IsShadowed();

		BuiltInFont GetBounds();

		float MeasureChar(char value);

		float MeasureString(string text);

		float MeasureGlyphs(ushort[] glyphs);

		SizeF MeasureTextSize(string text);

		Font GetFont();

		FontHandle CreateNestedCanvas(ElementWalker walker);
	}
}
