namespace LanriVia
{
	internal class FontTableHeader
	{
		public short MajorVersion;

		public int FontRevision;

		public byte[] TableDirectory;

		public short NumTables;

		public byte[] NameTableData;

		public int CheckSumAdjustment;

		public short SearchRange;

		public int TableLength;

		public short EntrySelector;

		public int TableOffset;

		public short RangeShift;

		public int GlyphOffset;

		public short HeaderFlags;

		public int LocaOffset;

		public short MaxGlyphCount;

		public int HeadTableLength;

		public short UnitsPerEm;

		public int CreatedTimestamp;

		public short MacStyle;

		public int ModifiedTimestamp;

		public short LowestRecPpem;

		public short FontDirectionHint;

		public int GlyphDataFormat;

		public short MinLeftSideBearing;

		public short MinRightSideBearing;

		public short SuperscriptOffset;

		public short XMaxExtent;

		public short AscenderHeight;

		public short DescenderHeight;

		public short CaretSlopeRise;
	}
}
