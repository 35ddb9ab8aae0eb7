/*
 * Reads the character-to-glyph subtables and metric fields of a font from a BinaryReader, decoding
 * every multi-byte value as big-endian. A subtable offset is added to its table's offset and
 * sought. The 2-byte format value then goes through FindEnumByValue to pick a reader. Each reader
 * builds a Hashtable from character code to GlyphEntry. It fills each entry's width through
 * LookupClamped and passes the entry to AddToCache for the chosen target. Because these widths
 * come from CharWidths, ReadAdvanceWidths must fill that array before any subtable is read.
 */
#region Usings

using System;
using System.IO;
using System.Collections;

#endregion

namespace LanriVia
{
	internal sealed partial class CodecState
	{
		private void ParseTable(System.IO.BinaryReader reader, int offset)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			// An offset of zero or less stands for "no matching record", so nothing is read.
			if (offset <= 0)
			{
				return;
			}
			FontTable table = this.FindTableEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			// The subtable offset is relative to the start of its table, so the reader is moved to
			// their sum.
			this.SeekAbsolute(reader, table.Offset + offset);
			int format = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			// Only the segment-mapping format is loaded here; any other format leaves the cached
			// table unchanged.
			if (this.FindEnumByValue(format) == FontFormatKind.SegmentMapping)
			{
				this.SetCachedTable(this.ReadSegmentMap(reader, null, 0, CacheTarget.Primary));
			}
		}

		private FontFormatKind FindEnumByValue(int value)
		{
			// A value that matches no enum member falls back to ByteEncoding instead of throwing.
			FontFormatKind result = FontFormatKind.ByteEncoding;
			Array values = Enum.GetValues(typeof(FontFormatKind));
			for (int i = 0; i < values.Length; i++)
			{
				if ((int)values.GetValue(i) == value)
				{
					result = (FontFormatKind)value;
					break;
				}
			}
			return result;
		}

		private PlatformKind MapPlatform(int platformId, int encodingId)
		{
			PlatformKind result = PlatformKind.Unknown;
			// Only these three platform and encoding pairs are recognised; every other pair maps
			// to Unknown.
			if (platformId == 3 && encodingId == 0)
			{
				result = PlatformKind.WindowsSymbol;
			}
			else if (platformId == 3 && encodingId == 1)
			{
				result = PlatformKind.WindowsUnicode;
			}
			else if (platformId == 1 && encodingId == 0)
			{
				result = PlatformKind.MacRoman;
			}
			return result;
		}

		private System.Collections.Hashtable ReadSegmentMap(System.IO.BinaryReader reader, byte[] data, int offset, CacheTarget target)
		{
			Hashtable result = new Hashtable();
			// Header layout: length, one skipped word, the segment count stored doubled (hence the
			// division by 2), then six skipped bytes before the end codes.
			int length = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			this.SkipBytes(reader, 2);
			int segmentCount = this.ConvertBigEndianBytes(reader.ReadBytes(2)) / 2;
			this.SkipBytes(reader, 6);

			int[] endCodes = new int[segmentCount];
			for (int i = 0; i < segmentCount; i++)
			{
				endCodes[i] = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			}
			// Skips the 2-byte field that sits between the end-code and start-code arrays.
			this.SkipBytes(reader, 2);

			int[] startCodes = new int[segmentCount];
			for (int i = 0; i < segmentCount; i++)
			{
				startCodes[i] = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			}

			int[] idDeltas = new int[segmentCount];
			for (int i = 0; i < segmentCount; i++)
			{
				idDeltas[i] = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			}

			int[] idRangeOffsets = new int[segmentCount];
			for (int i = 0; i < segmentCount; i++)
			{
				idRangeOffsets[i] = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			}

			// The words left after the 8-word header and four arrays of segmentCount words make up
			// the glyph id array. For example, length 64 with 4 segments gives 32 - 8 - 16 = 8
			// ids, and a negative result is clamped to 0.
			int glyphIdCount = length / 2 - 8 - segmentCount * 4;
			if (glyphIdCount < 0)
			{
				glyphIdCount = 0;
			}
			int[] glyphIds = new int[glyphIdCount];
			for (int i = 0; i < glyphIdCount; i++)
			{
				glyphIds[i] = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			}

			for (int segment = 0; segment < segmentCount; segment++)
			{
				for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
				{
					// Code 65535 ends its segment without being mapped.
					if (code == 65535)
					{
						break;
					}
					int glyph;
					if (idRangeOffsets[segment] != 0)
					{
						// Turns the range offset into an index into glyphIds. For example, segment
						// 1 with offset 8, 4 segments, code 70 and start 68 gives 1 + 4 - 4 + 2 =
						// 3.
						int index = segment + idRangeOffsets[segment] / 2 - segmentCount + code - startCodes[segment];
						if (index < 0 || index >= glyphIds.Length)
						{
							continue;
						}
						// + binds before &, so the sum wraps to 16 bits: glyph id 65 with delta
						// 65507 gives 65572 & 65535 = 36.
						glyph = glyphIds[index] + idDeltas[segment] & 65535;
					}
					else
					{
						glyph = code + idDeltas[segment] & 65535;
					}

					GlyphEntry entry = new GlyphEntry();
					entry.GlyphIndex = glyph;
					entry.Width = this.LookupClamped(entry.GlyphIndex);

					int charCode = code;
					// When IsLoaded is set, codes whose high byte is 0xF0 are stored by their low
					// byte, so 61505 is stored as 65.
					if (this.IsLoaded && (code & 65280) == 61440)
					{
						charCode = code & 255;
					}
					entry.CharCode = charCode;
					// The indexer overwrites, so a later segment that maps the same charCode
					// replaces the earlier entry.
					result[charCode] = entry;
					this.AddToCache(target, entry);
				}
			}
			return result;
		}

		private System.Collections.Hashtable ReadByteEncodingMap(System.IO.BinaryReader reader, byte[] data, int offset, CacheTarget target)
		{
			Hashtable result = new Hashtable();
			// After 4 skipped header bytes there is one glyph byte for each code from 0 to 255, so
			// the keys are unique and Add cannot collide.
			this.SkipBytes(reader, 4);
			for (int code = 0; code < 256; code++)
			{
				GlyphEntry entry = new GlyphEntry();
				entry.GlyphIndex = (int)reader.ReadByte();
				entry.Width = this.LookupClamped(entry.GlyphIndex);
				entry.CharCode = code;
				result.Add(code, entry);
				this.AddToCache(target, entry);
			}
			return result;
		}

		private System.Collections.Hashtable ReadTrimmedEncodingMap(System.IO.BinaryReader reader, byte[] data, int offset, CacheTarget target)
		{
			Hashtable result = new Hashtable();
			this.SkipBytes(reader, 4);
			int firstCode = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			int entryCount = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			// Entries cover entryCount consecutive codes starting at firstCode, one 2-byte glyph
			// index each.
			for (int i = 0; i < entryCount; i++)
			{
				GlyphEntry entry = new GlyphEntry();
				entry.GlyphIndex = this.ConvertBigEndianBytes(reader.ReadBytes(2));
				entry.Width = this.LookupClamped(entry.GlyphIndex);
				int code = i + firstCode;
				entry.CharCode = code;
				result.Add(code, entry);
				this.AddToCache(target, entry);
			}
			return result;
		}

		public int LookupClamped(int index)
		{
			// Only the upper bound is clamped: index 5000 against 3000 widths reads the last
			// width.
			if (index >= this.CharWidths.Length)
			{
				index = this.CharWidths.Length - 1;
			}
			return this.CharWidths[index];
		}

		private int[] ReadAdvanceWidths(System.IO.BinaryReader reader, int count, int unitsPerEm)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			int[] widths = new int[count];
			this.ReadTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			for (int i = 0; i < count; i++)
			{
				int advance = this.ConvertBigEndianBytes(reader.ReadBytes(2));
				// Scales advances to 1000 units per em with integer division: 1024 at 2048 units
				// per em gives 500. The second word of each 4-byte record is read and discarded.
				widths[i] = advance * 1000 / unitsPerEm;
				reader.ReadBytes(2);
			}
			return widths;
		}

		private HeadTable ReadHeadTable(System.IO.BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			this.ReadTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			this.SkipBytes(reader, 4);
			HeadTable table = new HeadTable();
			int high = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			int low = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			// Reads a 16.16 fixed-point value: high 65524 becomes -12 as a short, low 32768 adds
			// 0.5, so the angle is -11.5.
			table.ItalicAngle = (short)high + low / 65536f;
			this.SkipBytes(reader, 4);
			table.IsFixedPitch = this.ConvertBigEndianBytes(reader.ReadBytes(4)) != 0;
			return table;
		}
	}
}
