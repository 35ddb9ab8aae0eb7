using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class StyledText
	{
		private PageCanvasBase style;

		private TextValue text;

		[SpecialName]
		public PageCanvasBase GetStyle()
		{
			return style;
		}

		[SpecialName]
		public void SetStyle(PageCanvasBase value)
		{
			if (style != value)
			{
				style = value;
			}
		}

		[SpecialName]
		protected internal TextValue GetText()
		{
			if (TextValue.SameValue(text, null))
			{
				if (GetTextValue() == null)
				{
					text = new TextValue();
				}
				else
				{
					text = new TextValue(GetTextValue());
				}
			}
			return text;
		}

		[SpecialName]
		protected internal string GetTextValue()
		{
			if (!TextValue.SameValue(text, null))
			{
				return text.Text;
			}
			return null;
		}

		[SpecialName]
		protected internal void SetTextValue(string value)
		{
			if (TextValue.SameValue(text, null) || text.Text != value)
			{
				text = new TextValue(value);
			}
		}

		public StyledText(PageCanvasBase value)
		{
			SetStyle(value);
		}

		internal void ApplySettings(ElementWalker walker)
		{
			if (GetTextValue() == null)
			{
				SetTextValue(walker.GenerateId());
			}
		}
	}
}
