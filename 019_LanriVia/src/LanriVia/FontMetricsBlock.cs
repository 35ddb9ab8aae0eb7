using System.Drawing;
using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>
	/// Outline text metrics of a font (the layout of GDI's OUTLINETEXTMETRIC): size, text metrics,
	/// PANOSE number, selection and type flags, slope, italic angle, em square, typographic ascent,
	/// descent and line gap, cap height, x height, font box, Macintosh ascent, descent and line gap,
	/// minimum size, sub- and superscript sizes and offsets, strikeout and underscore metrics and
	/// the offsets of the family, face, style and full names. Metrics are in device units.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct FontMetricsBlock
	{
		public uint Value1;
		public LayoutSettings Layout;
		public byte Value2;
		public FontDescriptorData Value3;
		public uint Value4;
		public uint Value5;
		public int Value6;
		public int Value7;
		public int Value8;
		public uint Value9;
		public int Value10;
		public int Value11;
		public uint Value12;
		public uint Value13;
		public uint Value14;
		public Rectangle Value15;
		public int Value16;
		public int Value17;
		public uint Value18;
		public uint Value19;
		public Point Value20;
		public Point Value21;
		public Point Value22;
		public Point Value23;
		public uint Value24;
		public int Value25;
		public int Value26;
		public int Value27;
		public int Value28;
		public int Value29;
		public int Value30;
		public int Value31;

		public uint Size { get { return Value1; } set { Value1 = value; } }
		public LayoutSettings TextMetrics { get { return Layout; } }
		public FontDescriptorData Panose { get { return Value3; } }
		public int ItalicAngle { get { return Value8; } }
		public int Ascent { get { return Value10; } }
		public int Descent { get { return Value11; } }
		public uint CapEmHeight { get { return Value13; } }
		public uint XHeight { get { return Value14; } }
		public Rectangle FontBox { get { return Value15; } }
		public int MacAscent { get { return Value16; } }
		public int MacDescent { get { return Value17; } }
		public uint MacLineGap { get { return Value18; } }

		/// <summary>Distance from the top of the character cell to the top of the em box</summary>
		public int VerticalOffset { get { return Layout.Setting4; } }
	}

	/// <summary>The outline text metrics as another copy of the engine holds them</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SourceOptions
	{
		public uint Value1;
		public LayoutSettings Layout;
		public byte Value2;
		public FontDescriptorData Value3;
		public uint Value4;
		public uint Value5;
		public int Value6;
		public int Value7;
		public int Value8;
		public uint Value9;
		public int Value10;
		public int Value11;
		public uint Value12;
		public uint Value13;
		public uint Value14;
		public Rectangle Value15;
		public int Value16;
		public int Value17;
		public uint Value18;
		public uint Value19;
		public Point Value20;
		public Point Value21;
		public Point Value22;
		public Point Value23;
		public uint Value24;
		public int Value25;
		public int Value26;
		public int Value27;
		public int Value28;
		public int Value29;
		public int Value30;
		public int Value31;
	}

	/// <summary>
	/// Text metrics of a font (the layout of GDI's TEXTMETRIC): height, ascent, descent, internal
	/// and external leading, average and maximum character width, weight, overhang, digitized
	/// aspect, first, last, default and break character, italic, underlined and struck-out flags,
	/// pitch and family, character set.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct LayoutSettings
	{
		public int Setting1;
		public int Setting2;
		public int Setting3;
		public int Setting4;
		public int Setting5;
		public int Setting6;
		public int Setting7;
		public int Setting8;
		public int Setting9;
		public int Setting10;
		public int Setting11;
		public byte Setting12;
		public byte Setting13;
		public byte Setting14;
		public byte Setting15;
		public byte Setting16;
		public byte Setting17;
		public byte Setting18;
		public byte Setting19;
		public byte Setting20;

		public int AveCharWidth { get { return Setting6; } }
		public int MaxCharWidth { get { return Setting7; } }
		public byte FirstChar { get { return Setting12; } }
		public byte LastChar { get { return Setting13; } }
		public byte PitchAndFamily { get { return Setting19; } }
		public byte CharSet { get { return Setting20; } }
	}

	/// <summary>The PANOSE classification of a font</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct FontDescriptorData
	{
		public byte FamilyType;
		public byte SerifStyle;
		public byte Weight;
		public byte Proportion;
		public byte Contrast;
		public byte StrokeVariation;
		public byte ArmStyle;
		public byte Letterform;
		public byte Midline;
		public byte XHeight;
	}

	/// <summary>Widths of a character: left bearing (A), black box (B) and right bearing (C)</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct GlyphAbcWidths
	{
		public int A;
		public uint B;
		public int C;
	}
}
