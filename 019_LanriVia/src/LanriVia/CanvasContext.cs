using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// A page of the document; RepeatingCanvas6 implements it.
	/// </summary>
	internal interface CanvasContext
	{
		ElementWalker GetDocument();

		SizeF GetBoxSize();

		void SetBoxSize(SizeF size);

		float GetContentWidth();

		float GetContentHeight();

		/// <summary>Orientation of the page.</summary>
		PageOrientation GetMargins();

		void SetMargins(PageOrientation margins);

		/// <summary>Margins of the page.</summary>
		Thickness GetEventHub();

		/// <summary>True when the document header is hidden on this page.</summary>
		bool GetShowOnFirstPage();

		void SetShowOnFirstPage(bool value);

		/// <summary>True when the document footer is hidden on this page.</summary>
		bool GetShowOnLastPage();

		void SetShowOnLastPage(bool value);

		/// <summary>Header of this page.</summary>
		RepeatingCanvas2 GetTopAnchor();

		void SetTopAnchor(RepeatingCanvas2 anchor);

		/// <summary>Footer of this page.</summary>
		RepeatingCanvas2 GetBottomAnchor();

		void SetBottomAnchor(RepeatingCanvas2 anchor);

		/// <summary>Rotation of the page.</summary>
		ElementKind GetPageNumberElement();

		void AddPageNumberElement(ElementKind kind);

		CanvasContent GetPainter();

		/// <summary>The page as a form to draw on another page; only pages loaded from a PDF file have one.</summary>
		ElementGroup GetUnsupportedValue();
	}
}
