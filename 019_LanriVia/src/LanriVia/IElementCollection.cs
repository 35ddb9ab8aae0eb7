using System.Collections;

namespace LanriVia
{
	/// <summary>
	/// The fields of a document's form; NamedElementCollection implements it.
	/// </summary>
	internal interface IElementCollection
	{
		int Count { get; }

		FormFieldImpl this[int index] { get; }

		FormFieldImpl this[string fieldName] { get; }

		IPdfElement GetElementAt(int index);

		void InsertElement(IPdfElement field);

		void Add(FormFieldImpl field);

		void Remove(FormFieldImpl field);

		RepeatingCanvasEnumerator CreateCursor();

		IEnumerator GetEnumerator();
	}
}
