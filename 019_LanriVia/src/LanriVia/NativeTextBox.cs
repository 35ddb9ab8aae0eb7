namespace LanriVia
{
	/// <summary>A text box form field (PageNumberCanvas): text, font, multi-line and password flags, maximum length</summary>
	internal interface NativeTextBox : FormFieldImpl
	{
		string GetCaption();

		void SetCaption(string value);

		FontHandle GetContents();

		void SetContents(FontHandle value);

		bool GetShowFirstPage();

		void SetShowFirstPage(bool value);

		bool GetShowLastPage();

		void SetShowLastPage(bool value);

		int GetPageIndex();

		void SetPageIndex(int value);
	}
}
