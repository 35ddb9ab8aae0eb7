/*
 * Holds a text with its cached word count, a scale and a visibility flag. SetText recomputes the
 * count only when the text actually changes.
 */
using System;
using DradaVexPdf;

namespace LanriVia
{
	internal struct WordText
	{
		private string text;
		private int wordCount;
		private float scale;
		private bool visible;

		public string GetText()
		{
			return text;
		}

		public void SetText(string value)
		{
			if (text != value)
			{
				text = value;
				string trimmed = GetText().Trim();
				// The split is on single spaces after trimming, so "a  b" gives 3 because of the
				// empty piece between the spaces, and "" gives 1.
				wordCount = trimmed.Split(new char[] { ' ' }).Length;
			}
		}

		public int GetWordCount()
		{
			return wordCount;
		}

		public float GetScale()
		{
			return scale;
		}

		public void SetScale(float value)
		{
			if (scale != value)
				scale = value;
		}

		public bool GetVisible()
		{
			return visible;
		}

		public void SetVisible(bool value)
		{
			if (visible != value)
				visible = value;
		}

		public WordText(string text, float scale)
		{
			// Checked here because SetText would call Trim on a null text.
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			// A struct constructor must assign every field before calling SetText. Text starts
			// null, so SetText sees a change and computes the count.
			this.text = null;
			this.wordCount = 0;
			this.scale = scale;
			this.visible = false;
			this.SetText(text);
		}
	}
}
