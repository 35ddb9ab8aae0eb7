/*
 * Holds an enabled flag, a level, a scale, an offset and a text, all set by the constructor.
 * Level, scale and offset have setters, while the flag and text can only be read.
 */
namespace LanriVia
{
	internal struct ElementParams
	{
		private bool enabled;
		private int level;
		private float scale;
		private int offset;
		private string text;

		public bool IsEnabled()
		{
			return enabled;
		}

		public int GetLevel()
		{
			return level;
		}

		/// <summary>
		/// This is a struct, so calling a setter on a copy changes only that copy.
		/// </summary>
		public void SetLevel(int value)
		{
			if (level != value)
				level = value;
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

		public int GetOffset()
		{
			return offset;
		}

		public void SetOffset(int value)
		{
			if (offset != value)
				offset = value;
		}

		internal string GetText()
		{
			return text;
		}

		public ElementParams(bool enabled, int level, float scale, int offset, string text)
		{
			this.enabled = enabled;
			this.level = level;
			this.scale = scale;
			this.offset = offset;
			this.text = text;
		}
	}
}
