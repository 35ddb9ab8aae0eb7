/*
 * Renders an XML element as text whose children are kept as already-rendered strings. AddElement
 * indents each new child by four spaces before appending it, so nested fragments step further in
 * at each level. ToString writes the name and escaped attributes, then either the children between
 * opening and closing tags or a self-closing tag.
 */
using System;

namespace System.Utilities 
{
	public class XmlFragment : XmlTag
	{
		protected string[] _Elements;

		public XmlFragment(string name, params string[] elements): base(name)
		{
			// Elements passed here are stored as given, without the indentation that AddElement
			// applies.
			_Elements = elements;
		}

		public void AddElement(XmlTag element)
		{
			AddElement(element.ToString());
		}

		public void AddElement(string element)
		{
			// indent the XML fragment by 4 spaces
			string[] lines = element.Split('\n');
			// Splitting on '\n' alone leaves any '\r' at a line end, and a trailing newline yields
			// a final line of just four spaces.
			for (int l = 0; l < lines.Length; l++) lines[l] = "    " + lines[l];

			element = String.Join("\n", lines);

			if (_Elements == null)
				_Elements = new string[] { element };
			else
			{
				// The array is rebuilt one slot larger on every add, keeping the insertion order.
				string[] newElements = new string[_Elements.Length + 1];
				_Elements.CopyTo(newElements, 0);
				newElements[_Elements.Length] = element;
				_Elements = newElements;
			}
		}
		
		public override string ToString()
		{
			System.Text.StringBuilder rValue = new System.Text.StringBuilder();

			rValue.Append("<");
			rValue.Append(_Name);

			System.Collections.IDictionaryEnumerator i = Attributes.GetEnumerator();
			while (i.MoveNext())
			{
				rValue.Append(" ");
				rValue.Append(i.Key);
				rValue.Append("=\"");
				rValue.Append(Escape(i.Value.ToString()));
				rValue.Append("\"");
			}

			// With no children, a tag named "a" with no attributes renders as "<a />".
			if (_Elements != null && _Elements.Length > 0)
			{
				rValue.Append(">");
				rValue.Append(Environment.NewLine);
				
				for (int e = 0; e < _Elements.Length; e++)
				{
					rValue.Append(_Elements[e]);
					rValue.Append(Environment.NewLine);
				}
				
				rValue.Append("</");
				rValue.Append(_Name);
				rValue.Append(">");
			}
			else
				rValue.Append(" />");

			return rValue.ToString();
		}

	}
}
