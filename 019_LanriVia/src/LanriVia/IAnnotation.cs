namespace LanriVia
{
	/// <summary>A text note annotation (TextAnnotation)</summary>
	internal interface IAnnotation
	{
		bool IsOpen();

		void SetIsOpen(bool value);

		IconType Icon();

		void SetIcon(IconType value);
	}
}
