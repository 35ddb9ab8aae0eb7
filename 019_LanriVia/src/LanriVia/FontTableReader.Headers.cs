/*
 * Parses the sfnt container and the fixed-layout header tables. ReadTableDirectory checks the
 * version and stores one LayoutSettings2 per tag in GetPending. It may then shift every offset by
 * the correction that ReadTableRecord finds. FindTableRecord, ReadHeadTable, ReadProfileTable,
 * ReadOs2Table and GetFontName all read through those records. ToBigEndianInt32 decodes the
 * big-endian fields, and SeekAbsolute and SeekRelative move the stream between them.
 */
using System;
using System.IO;

namespace LanriVia
{
	internal sealed partial class FontTableReader
	{
		private void ReadTableDirectory(BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}

			if (!ReadSfntHeader(reader))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11) + GetName());
			}

			// The directory from any earlier read is discarded before this font's records are
			// added.
			pending = null;

			// The 2-byte table count follows the 4-byte version, and the 6 skipped bytes hold the
			// three search fields, which reading doesn't need.
			int tableCount = ToBigEndianInt32(reader.ReadBytes(2));
			SeekRelative(reader, 6);

			int offsetCorrection = 0;
			LayoutSettings2 closestRecord = null;
			string closestTag = null;
			int closestDistance = int.MaxValue;
			// The table whose length is closest to 5120 bytes is the one compared with GDI; on a
			// tie the first one listed is kept, because only a strictly smaller distance replaces
			// it.
			int targetLength = 5120;

			for (int i = 0; i < tableCount; i++)
			{
				byte[] tagBytes = reader.ReadBytes(4);
				string tag = GetTextEncoding().GetString(tagBytes);

				LayoutSettings2 record = new LayoutSettings2();
				// Each 16-byte record is a tag followed by three 32-bit values stored as Start,
				// Offset and End; Offset is used as the table's absolute position and End as its
				// length.
				record.Start = ToBigEndianInt32(reader.ReadBytes(4));
				record.Offset = ToBigEndianInt32(reader.ReadBytes(4));
				record.End = ToBigEndianInt32(reader.ReadBytes(4));

				GetPending().Add(tag, record);

				// remember the table whose length is closest to the target length
				if (Math.Abs(record.End - targetLength) < closestDistance)
				{
					closestDistance = Math.Abs(record.End - targetLength);
					closestTag = tag;
					closestRecord = record;
				}
			}

			if (closestRecord != null)
			{
				offsetCorrection = ReadTableRecord(closestRecord, closestTag, reader);
			}

			// A zero correction, including the case where no source font is set, leaves the
			// offsets as read.
			if (offsetCorrection == 0)
			{
				return;
			}

			// shift all table offsets by the detected correction
			foreach (LayoutSettings2 record in GetPending().Values)
			{
				// For example, a correction of -8 moves a table listed at 1008 to 1000, and every
				// other table by the same amount.
				record.Offset = record.Offset + offsetCorrection;
			}
		}

		private ImageHeader ReadHeadTable(BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			LayoutSettings2 record = FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			// Fields are read in file order, 54 bytes in all: four 32-bit values, two 16-bit
			// values, two 64-bit values, then nine 16-bit values.
			SeekAbsolute(reader, record.Offset);

			ImageHeader header = new ImageHeader();
			header.Depth(ReadInt32(reader));
			header.Stride(ReadInt32(reader));
			header.Height(ReadInt32(reader));
			header.Width(ReadInt32(reader));
			header.Columns(ReadInt16(reader));
			header.Mode(ReadInt16(reader));
			header.EndOffset(ReadInt64(reader));
			header.StartOffset(ReadInt64(reader));
			header.Flags(ReadInt16(reader));
			header.Rows(ReadInt16(reader));
			header.Kind(ReadInt16(reader));
			header.Channels(ReadInt16(reader));
			header.Status(ReadInt16(reader));
			header.Checksum(ReadUInt16(reader));
			header.Scale(ReadInt16(reader));
			header.Quality(ReadInt16(reader));
			header.Margin(ReadInt16(reader));
			return header;
		}

		private Options ReadProfileTable(BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			// The first 4 bytes are skipped, and nine 2-byte fields follow. Casting to short
			// restores the sign, so 0xFF38 becomes -200, while size keeps the unsigned value.
			SeekRelative(reader, 4);

			Options options = new Options()
			{
				code = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				mark = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				step = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				size = ToBigEndianInt32(reader.ReadBytes(2)),
				limit = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				slot = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				group = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				index = (short)ToBigEndianInt32(reader.ReadBytes(2)),
				shift = (short)ToBigEndianInt32(reader.ReadBytes(2))
			};

			// The 12 skipped bytes put count at byte 34 of the table (4 + 18 + 12).
			SeekRelative(reader, 12);
			options.count = ToBigEndianInt32(reader.ReadBytes(2));
			return options;
		}

		private FontTableHeader ReadOs2Table(BinaryReader reader, int defaultSize)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			FontTableHeader header = new FontTableHeader();
			int version = ToBigEndianInt32(reader.ReadBytes(2));
			header.MajorVersion = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.FontRevision = ToBigEndianInt32(reader.ReadBytes(2));
			header.CheckSumAdjustment = ToBigEndianInt32(reader.ReadBytes(2));
			header.NumTables = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.SearchRange = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.EntrySelector = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.RangeShift = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.HeaderFlags = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.MaxGlyphCount = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.UnitsPerEm = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.MacStyle = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.LowestRecPpem = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.FontDirectionHint = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.SuperscriptOffset = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.MinRightSideBearing = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.TableDirectory = reader.ReadBytes(10);
			SeekRelative(reader, 16);
			header.NameTableData = reader.ReadBytes(4);
			header.TableLength = ToBigEndianInt32(reader.ReadBytes(2));
			header.TableOffset = ToBigEndianInt32(reader.ReadBytes(2));
			header.GlyphOffset = ToBigEndianInt32(reader.ReadBytes(2));
			header.XMaxExtent = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.AscenderHeight = (short)ToBigEndianInt32(reader.ReadBytes(2));
			header.DescenderHeight = (short)ToBigEndianInt32(reader.ReadBytes(2));
			// This value is derived rather than read: with 1500, 800 and -200 it is 1500 - 800 -
			// 200 = 500.
			header.CaretSlopeRise = (short)(header.XMaxExtent - header.AscenderHeight + header.DescenderHeight);
			header.LocaOffset = ToBigEndianInt32(reader.ReadBytes(2));
			header.HeadTableLength = ToBigEndianInt32(reader.ReadBytes(2));

			// The trailing fields are read only when the version has them; version 0 gives 0 for
			// both timestamps.
			header.CreatedTimestamp = version > 0 ? ToBigEndianInt32(reader.ReadBytes(4)) : 0;
			header.ModifiedTimestamp = version > 0 ? ToBigEndianInt32(reader.ReadBytes(4)) : 0;

			if (version > 1)
			{
				// skip the value preceding the one that is kept
				ToBigEndianInt32(reader.ReadBytes(2));
			}

			// Without that field, the value is estimated as 0.7 of defaultSize; for 1000 the
			// product 699.99998 truncates to 699.
			header.GlyphDataFormat = version > 1 ? ToBigEndianInt32(reader.ReadBytes(2)) : (int)(0.699999988079071 * defaultSize);
			return header;
		}

		/// <summary>
		/// Never returns null: an absent tag yields a new LayoutSettings2, so callers read its
		/// default fields instead of failing.
		/// </summary>
		private LayoutSettings2 FindTableRecord(string tag)
		{
			if (tag == null || tag == string.Empty)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			LayoutSettings2 record = new LayoutSettings2();

			if (GetPending().ContainsKey(tag))
			{
				record = (LayoutSettings2)GetPending()[tag];
			}

			return record;
		}

		private void SeekAbsolute(BinaryReader reader, int position)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			reader.BaseStream.Seek((long)position, SeekOrigin.Begin);
		}

		private void SeekRelative(BinaryReader reader, int count)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}

			reader.BaseStream.Seek((long)count, SeekOrigin.Current);
		}

		/// <summary>
		/// familyName true selects name ID 1 and false selects 6. The string of the first matching
		/// record is returned whatever its platform: platforms 0 and 3 are decoded as Unicode and
		/// others as ASCII. When nothing matches, the file name is used with its extension and with
		/// spaces turned into hyphens, so "My Font.ext" becomes "My-Font.ext".
		/// </summary>
		private string GetFontName(BinaryReader reader, bool familyName)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}

			LayoutSettings2 record = ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			SeekRelative(reader, 2);
			int nameCount = ToBigEndianInt32(reader.ReadBytes(2));
			int stringsOffset = ToBigEndianInt32(reader.ReadBytes(2));

			// family name or postscript name
			int wantedNameId = familyName ? 1 : 6;

			for (int i = 0; i < nameCount; i++)
			{
				int platformId = ToBigEndianInt32(reader.ReadBytes(2));
				// Each name record is 12 bytes, and these 4 skipped bytes lie between the platform
				// and the name ID.
				reader.ReadBytes(4);
				int nameId = ToBigEndianInt32(reader.ReadBytes(2));
				int length = ToBigEndianInt32(reader.ReadBytes(2));
				int offset = ToBigEndianInt32(reader.ReadBytes(2));

				if (nameId != wantedNameId)
				{
					continue;
				}

				// String offsets are relative to the storage area, which starts stringsOffset
				// bytes into the table.
				SeekAbsolute(reader, record.Offset + stringsOffset + offset);

				if (platformId == 0 || platformId == 3)
				{
					return ReadUnicodeString(reader, length);
				}

				return ReadAsciiString(reader, length);
			}

			// fall back to the file name
			return new FileInfo(GetName()).Name.Replace(' ', '-');
		}

		/// <summary>
		/// Consumes exactly 4 bytes, leaving the stream at the table count.
		/// </summary>
		private bool ReadSfntHeader(BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			byte[] versionBytes = reader.ReadBytes(4);
			int version = ToBigEndianInt32(versionBytes);
			return IsSfntVersion(version);
		}

		/// <summary>
		/// Only two version values are accepted, 65536 (0x00010000) and one other fixed value; any
		/// other makes ReadTableDirectory throw.
		/// </summary>
		private bool IsSfntVersion(int version)
		{
			if (version == 65536)
			{
				return true;
			}

			return version == 1330926671;
		}

		/// <summary>
		/// Builds the value from the last byte upward, 8 bits per byte, so {0x01, 0x02} gives 258.
		/// Two-byte inputs are never negative, which is why callers cast to short. Four 0xFF bytes
		/// overflow to -1, and an empty array, such as a read at end of stream returns, gives 0.
		/// </summary>
		private int ToBigEndianInt32(byte[] bytes)
		{
			if (bytes == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}

			int result = 0;
			int shift = 0;
			int length = bytes.Length;

			for (int i = 0; i < length; i++)
			{
				result += bytes[length - 1 - i] << shift;
				shift += 8;
			}

			return result;
		}
	}
}
