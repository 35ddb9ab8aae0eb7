/*
 * Parses the binary tables of an sfnt font from a BinaryReader. ReadFontDirectory checks the
 * version, fills the tag-to-FontTable directory and may shift every stored offset; the other
 * readers then locate their tables and decode fields strictly in file order. Every multi-byte
 * integer goes through ConvertBigEndianBytes, and positioning goes through SeekAbsolute and
 * SkipBytes on the underlying stream. The directory has to be read first, because FindTableEntry
 * and ReadFontName rely on the entries and offsets it records.
 */
using System;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// contains methods for reading data from a TTF file
	/// </summary>
	internal sealed partial class CodecState
	{
		/// <summary>
		/// read table directory
		/// </summary>
		private void ReadFontDirectory(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("컰尲䭴੶참出ⱼپ䱀㱂縄䅆葈ᝊ佌唎", 5));
			}
			// The version check consumes the first four bytes, so the table count is read from the
			// position right after it.
			if (!ReadAndCheckSfntVersion(A_0))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ʮ买䱲", 5) + get_Name());
			}
			// Resets the field before the loop fills the directory again through get_Lookup.
			lookup = null;
			int tableCount = ConvertBigEndianBytes(A_0.ReadBytes(2));
			// The six bytes after the table count are the binary-search fields of the sfnt
			// directory header, which this reader does not use.
			SkipBytes(A_0, 6);
			int offsetDelta = 0;
			FontTable closestTable = null;
			string closestTag = null;
			int closestDistance = int.MaxValue;
			// Picks the entry whose length is nearest 5120. For lengths 4000 and 6000 the
			// distances are 1120 and 880, so the 6000 entry wins. Because the comparison is
			// strict, the earlier entry is kept on a tie.
			int targetLength = 5120;
			for (int i = 0; i < tableCount; i++)
			{
				byte[] bytes = A_0.ReadBytes(4);
				string tag = get_TextEncoding().GetString(bytes);
				FontTable tableRecord = new FontTable();
				tableRecord.SetChecksum(ConvertBigEndianBytes(A_0.ReadBytes(4)));
				tableRecord.SetOffset(ConvertBigEndianBytes(A_0.ReadBytes(4)));
				tableRecord.SetLength(ConvertBigEndianBytes(A_0.ReadBytes(4)));
				get_Lookup().Add(tag, tableRecord);
				if (Math.Abs(tableRecord.GetLength() - targetLength) < closestDistance)
				{
					closestDistance = Math.Abs(tableRecord.GetLength() - targetLength);
					closestTag = tag;
					closestTable = tableRecord;
				}
			}
			if (closestTable != null)
			{
				offsetDelta = ReadTable(closestTable, closestTag, A_0);
			}
			// A value of zero from ReadTable leaves all offsets as read; any other value is added
			// to every entry below.
			if (offsetDelta == 0)
			{
				return;
			}
			foreach (FontTable entry in get_Lookup().Values)
			{
				entry.SetOffset(entry.GetOffset() + offsetDelta);
			}
		}

		/// <summary>
		/// reads the font header table
		/// </summary>
		private FontHeaderTable ReadFontHeaderTable(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᶰ买䱲อ঴Զ೸ණԾਢ⹀啂", 15));
			}
			// A missing tag yields a fresh FontTable rather than null, so the seek goes to
			// whatever offset that fresh entry holds.
			FontTable tableRecord = FindTableEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("ᶰ买䱲อজ২ନഴඦԸණԾ", 15));
			SeekAbsolute(A_0, tableRecord.GetOffset());
			FontHeaderTable tableRecord2 = new FontHeaderTable();
			// The reads must stay in this order because each one advances the stream to the next
			// field.
			tableRecord2.SetVersion(ReadInt32(A_0));
			tableRecord2.SetFontRevision(ReadInt32(A_0));
			tableRecord2.SetChecksumAdjustment(ReadInt32(A_0));
			tableRecord2.SetMagicNumber(ReadInt32(A_0));
			tableRecord2.SetFlags(ReadShort(A_0));
			tableRecord2.SetUnitsPerEm(ReadShort(A_0));
			tableRecord2.SetCreated(ReadInt64(A_0));
			tableRecord2.SetModified(ReadInt64(A_0));
			tableRecord2.SetXMin(ReadShort(A_0));
			tableRecord2.SetYMin(ReadShort(A_0));
			tableRecord2.SetXMax(ReadShort(A_0));
			tableRecord2.SetYMax(ReadShort(A_0));
			tableRecord2.SetMacStyle(ReadShort(A_0));
			tableRecord2.SetLowestRecPpem(ReadUShort(A_0));
			tableRecord2.SetFontDirectionHint(ReadShort(A_0));
			tableRecord2.SetIndexToLocFormat(ReadShort(A_0));
			tableRecord2.SetGlyphDataFormat(ReadShort(A_0));
			return tableRecord2;
		}

		/// <summary>
		/// read horizontal header table
		/// </summary>
		private GlyphPosition ReadOffsetTable(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("⸰坲䙴帶䬸秺䜼", 1));
			}
			ReadTable(A_0, RepeatingCanvasInPdfPageEventParams.DecodeString("᠏䄱圳倵ื襹", 1));
			// Skips the 4-byte version, so the nine 2-byte fields follow. The 12 bytes skipped
			// after them put NumberOfHMetrics 34 bytes past the table start (4 + 9 * 2 + 12).
			SkipBytes(A_0, 4);
			GlyphPosition obj = new GlyphPosition
			{
				Ascender = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				Descender = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				LineGap = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				AdvanceWidthMax = ConvertBigEndianBytes(A_0.ReadBytes(2)),
				MinLeftSideBearing = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				MinRightSideBearing = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				XMaxExtent = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				CaretSlopeRise = (short)ConvertBigEndianBytes(A_0.ReadBytes(2)),
				CaretSlopeRun = (short)ConvertBigEndianBytes(A_0.ReadBytes(2))
			};
			SkipBytes(A_0, 12);
			obj.NumberOfHMetrics = ConvertBigEndianBytes(A_0.ReadBytes(2));
			return obj;
		}

		/// <summary>
		/// reads the font metrics table
		/// </summary>
		private GlyphBounds ReadGlyphRecord(BinaryReader A_0, int A_1)
		{
			GlyphBounds result = default;
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᶰ买䱲ʴԶ೸ණⱺ볼䅾擀倂䙄䵆商", 16));
			}
			ReadTable(A_0, RepeatingCanvasInPdfPageEventParams.DecodeString("வ䄱圳", 16));
			result = new GlyphBounds();
			// The table version decides below which trailing fields are present.
			int version = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.AverageCharWidth = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.WeightClass = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.WidthClass = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.TypeFlags = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SubscriptXSize = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SubscriptYSize = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SubscriptXOffset = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SubscriptYOffset = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SuperscriptXSize = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SuperscriptYSize = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SuperscriptXOffset = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.SuperscriptYOffset = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.StrikeoutSize = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.StrikeoutPosition = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.FamilyClass = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.Panose = A_0.ReadBytes(10);
			// Sixteen bytes between Panose and VendorId are skipped unread.
			SkipBytes(A_0, 16);
			result.VendorId = A_0.ReadBytes(4);
			result.Selection = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.FirstCharIndex = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.LastCharIndex = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.TypoAscender = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.TypoDescender = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.TypoLineGap = (short)ConvertBigEndianBytes(A_0.ReadBytes(2));
			// For 800, -200 and 90 this gives 800 + 200 + 90 = 1090. The short cast wraps sums
			// above 32767.
			result.TypoLineHeight = (short)(result.TypoAscender - result.TypoDescender + result.TypoLineGap);
			result.WinAscent = ConvertBigEndianBytes(A_0.ReadBytes(2));
			result.WinDescent = ConvertBigEndianBytes(A_0.ReadBytes(2));
			// Version 0 has no code page ranges, so both are set to 0 without reading.
			result.CodePageRange1 = ((version > 0) ? ConvertBigEndianBytes(A_0.ReadBytes(4)) : 0);
			result.CodePageRange2 = ((version > 0) ? ConvertBigEndianBytes(A_0.ReadBytes(4)) : 0);
			if (version > 1)
			{
				// Above version 1, a 2-byte field precedes CapHeight and is read only to advance
				// the stream.
				ConvertBigEndianBytes(A_0.ReadBytes(2));
			}
			// Without a stored value, CapHeight is estimated from A_1 by truncating 0.7 times it.
			// For A_1 = 1000 this gives 699, not 700, because the constant is slightly below 0.7.
			result.CapHeight = ((version > 1) ? ConvertBigEndianBytes(A_0.ReadBytes(2)) : ((int)(0.699999988079071 * A_1)));
			return result;
		}

		/// <summary>
		/// returns the font table entry for the given tag, else an empty entry.
		/// </summary>
		private FontTable FindTableEntry(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᶰ买䱲อするख", 3));
			}
			// Empty and null tags both throw, so only non-empty tags reach the lookup.
			if (A_0 == string.Empty)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᶰ买䱲อするख", 3));
			}
			FontTable result = new FontTable();
			if (get_Lookup().ContainsKey(A_0))
			{
				result = (FontTable)get_Lookup()[A_0];
			}
			return result;
		}

		/// <summary>
		/// moves a stream to an absolute position
		/// </summary>
		private void SeekAbsolute(BinaryReader A_0, int A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᜰ如䴲", 6));
			}
			// Seeking requires a seekable base stream; the position is not checked against the
			// stream length.
			A_0.BaseStream.Seek(A_1, SeekOrigin.Begin);
		}

		/// <summary>
		/// skip a number of position in a stream
		/// </summary>
		private void SkipBytes(BinaryReader A_0, int A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ര千䴲", 11));
			}
			A_0.BaseStream.Seek(A_1, SeekOrigin.Current);
		}

		/// <summary>
		/// reads the font name from the naming table
		/// </summary>  
		private string ReadFontName(BinaryReader A_0, bool A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᾰ圲", 15));
			}
			FontTable result = ReadTable(A_0, RepeatingCanvasInPdfPageEventParams.DecodeString("ᾰ圲", 15));
			SkipBytes(A_0, 2);
			int recordCount = ConvertBigEndianBytes(A_0.ReadBytes(2));
			int storageOffset = ConvertBigEndianBytes(A_0.ReadBytes(2));
			// A_1 true selects name ID 1, false selects name ID 6.
			int wantedNameId = A_1 ? 1 : 6;
			for (int i = 0; i < recordCount; i++)
			{
				int platformId = ConvertBigEndianBytes(A_0.ReadBytes(2));
				// The four bytes between the platform ID and the name ID are read and ignored.
				A_0.ReadBytes(4);
				int nameId = ConvertBigEndianBytes(A_0.ReadBytes(2));
				int length = ConvertBigEndianBytes(A_0.ReadBytes(2));
				int offset = ConvertBigEndianBytes(A_0.ReadBytes(2));
				if (nameId == wantedNameId)
				{
					// String data sits at the table offset plus the storage offset plus the record
					// offset. The first matching record is used, whatever its platform.
					SeekAbsolute(A_0, result.GetOffset() + storageOffset + offset);
					// Platforms 0 and 3 are read as Unicode strings, and every other platform is
					// read as ASCII.
					if (platformId == 0 || platformId == 3)
					{
						return ReadUnicodeString(A_0, length);
					}
					return ReadAsciiString(A_0, length);
				}
			}
			// With no matching record, the name falls back to the file name, extension included,
			// with spaces turned into hyphens: "My Font.ttf" becomes "My-Font.ttf".
			return new FileInfo(get_Name()).Name.Replace(' ', '-');
		}

		/// <summary>
		/// check header
		/// </summary>
		private bool ReadAndCheckSfntVersion(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᩰ䱮䱰ییԴ᱊伴执", 14));
			}
			byte[] bytes = A_0.ReadBytes(4);
			int num = ConvertBigEndianBytes(bytes);
			return IsSupportedSfntVersion(num);
		}

		/// <summary>
		/// check header
		/// </summary>
		private bool IsSupportedSfntVersion(int A_0)
		{
			// 65536 is 0x00010000; only this value and the one below are accepted.
			if (A_0 == 65536)
			{
				return true;
			}
			return A_0 == 1330926671;
		}

		/// <summary>
		/// converts an array of bytes in Motorola format to an int.
		/// </summary>
		private int ConvertBigEndianBytes(byte[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᩰ䱮", 2));
			}
			// Bytes are taken from the end of the array with rising shifts, so {0x01, 0x02} gives
			// 0x02 + (0x01 << 8) = 258. An empty or short read from the end of the stream yields a
			// smaller value, and an empty one yields 0.
			int result = 0;
			int shift = 0;
			int length = A_0.Length;
			for (int i = 0; i < length; i++)
			{
				// In the default unchecked context, four bytes with the top bit set wrap negative:
				// FF FF FF FF gives -1. Beyond four bytes the shift passes 32, and C# masks int
				// shift counts to five bits.
				result += A_0[length - 1 - i] << shift;
				shift += 8;
			}
			return result;
		}
	}
}
