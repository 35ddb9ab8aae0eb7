namespace LanriVia
{
	/// <summary>
	/// What the font program tells about a TrueType or OpenType font: names, style, metrics in
	/// thousandths of the em, bounding box and the character widths.
	/// </summary>
	internal class GlyphOutline
	{
		private string familyName;

		private string postScriptName;

		private int fontType;

		private bool fixedPitch;

		private float italicAngle;

		private bool symbolic;

		private int macStyle;

		private bool italic;

		private bool bold;

		private float capHeight;

		private float ascent;

		private float typoAscender;

		private float typoDescender;

		private float descent;

		private float xHeight;

		private int lineGap;

		private Geometry boundingBox;

		private float stemV;

		private int[] glyphWidths;

		private int[] charWidths;

		private bool hasCffTable;

		public string FamilyName() { return familyName; }
		public void SetFamilyName(string value) { familyName = value; }

		public string PostScriptName() { return postScriptName; }
		public void SetPostScriptName(string value) { postScriptName = value; }

		public void SetFontType(int value) { fontType = value; }

		public bool IsFixedPitch() { return fixedPitch; }
		public void SetFixedPitch(bool value) { fixedPitch = value; }

		public float ItalicAngle() { return italicAngle; }
		public void SetItalicAngle(float value) { italicAngle = value; }

		public bool IsSymbolic() { return symbolic; }
		public void SetSymbolic(bool value) { symbolic = value; }

		/// <summary>The macStyle bits of the head table: 1 bold, 2 italic</summary>
		public int StyleFlags() { return macStyle; }
		public void SetMacStyle(int value) { macStyle = value; }

		public bool IsItalic() { return italic; }
		public void SetItalic(bool value) { italic = value; }

		public bool IsBold() { return bold; }
		public void SetBold(bool value) { bold = value; }

		public float CapHeight() { return capHeight; }
		public void SetXMaxExtent(float value) { capHeight = value; }

		public float Ascender() { return ascent; }
		public float GetAscent() { return ascent; }
		public void SetAscent(float value) { ascent = value; }

		public void SetGlyphDataFormat(float value) { typoAscender = value; }

		public void SetAscenderHeight(float value) { typoDescender = value; }

		public float Descender() { return descent; }
		public float GetDescent() { return descent; }
		public void SetDescent(float value) { descent = value; }

		public float XHeight() { return xHeight; }
		public void SetCaretSlopeRise(float value) { xHeight = value; }

		public int LineGap() { return lineGap; }
		public int GetLineGap() { return lineGap; }
		public void SetLineGap(int value) { lineGap = value; }

		/// <summary>Distance between two lines: ascent, descent and line gap</summary>
		public float Leading() { return ascent - descent + lineGap; }

		public Geometry BoundingBox() { return boundingBox; }
		public void SetBoundingBox(Geometry value) { boundingBox = value; }

		public float StemV() { return stemV; }
		public void SetStemV(float value) { stemV = value; }

		/// <summary>The font program gives no horizontal stem width; the vertical one stands for it</summary>
		public float StemH() { return stemV; }

		public void SetGlyphWidths(int[] value) { glyphWidths = value; }

		public int[] CharWidths() { return charWidths; }
		public void SetCharWidths(int[] value) { charWidths = value; }

		/// <summary>True when the font has CFF outlines</summary>
		public bool IsCff() { return hasCffTable; }
		public void SetHasTable(bool value) { hasCffTable = value; }
	}
}
