/*
 * Produces the bytes of the reduced font. CollectSymbols completes the set of glyph numbers in
 * GetLookup and GetEntries. BuildCodeLengths copies the data of those glyphs into the second
 * buffer and records their new offsets in GetIndices. WriteBlockHeader serializes those offsets
 * into the first buffer. Encode then writes an sfnt header, a table directory and the table data,
 * taking the two buffers for the rebuilt tables and copying the rest from the reader; the calls
 * must happen in this order because each reads state the previous one set.
 */
using System;
using System.Collections;

namespace LanriVia
{
	using System.IO;

	internal sealed partial class FontTableReader
	{
		/// <summary>
		/// Returns 0 when ReadNamedTable finds nothing; otherwise it reads the 16-bit value 4 bytes
		/// past where ReadNamedTable leaves the stream.
		/// </summary>
		public ushort ReadUInt162(BinaryReader reader)
		{
			int key = 1;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䎢", key));
			}
			if (ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)) == null)
			{
				return 0;
			}
			SeekRelative(reader, 4);
			return ReadUInt16(reader);
		}

		private void WriteBlockHeader(BinaryReader reader)
		{
			int key = 7;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			int size;
			// In the short form each offset is halved and stored in 2 bytes, the inverse of
			// ReadOffsetTable doubling each 16-bit entry. For example, 5 offsets take 10 bytes and
			// are padded to a 12-byte buffer, while GetOffset keeps the unpadded 10 that Encode
			// writes as the length.
			if (GetIsEmpty())
			{
				size = GetIndices().Length * 2;
			}
			else
			{
				size = GetIndices().Length * 4;
			}
			SetOffset(size);
			SetBuffer(new byte[AlignToFourBytes(GetOffset())]);
			PdfByteWriter writer = new PdfByteWriter(GetBuffer());
			for (int i = 0; i < GetIndices().Length; i++)
			{
				if (GetIsEmpty())
				{
					writer.WriteInt16(GetIndices()[i] / 2);
				}
				else
				{
					writer.WriteInt32(GetIndices()[i]);
				}
			}
		}

		private byte[] Encode(BinaryReader reader)
		{
			int key = 7;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			// The count starts at 2 for the two tables built in memory; each other name adds one
			// when FindTableRecord returns a record, and its padded length goes into totalSize.
			int tableCount = 2;
			int totalSize = 0;
			string[] tableNames = GetIsDirty() ? DistanceTokens : LengthTokens;
			foreach (string name in tableNames)
			{
				if (name != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key) && name != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key))
				{
					LayoutSettings2 record = FindTableRecord(name);
					if (record != null)
					{
						tableCount++;
						totalSize += AlignToFourBytes(record.End);
					}
				}
			}
			// Both buffer lengths are already multiples of 4, because BuildCodeLengths and
			// WriteBlockHeader pad them.
			totalSize += GetBuffer().Length;
			totalSize += GetSecondBuffer().Length;
			// The header is 12 bytes and each directory record 16, so with 9 tables the first
			// table's data starts at 9 * 16 + 12 = 156.
			int offset = tableCount * 16 + 12;
			totalSize += offset;
			PdfByteWriter writer = new PdfByteWriter(new byte[totalSize]);
			writer.WriteInt32(65536);
			writer.WriteInt16(tableCount);
			// For 9 tables, entrySelector is 3, searchRange is (1 << 3) * 16 = 128, and rangeShift
			// is (9 - 8) * 16 = 16.
			int entrySelector = ExtraBitsTable[tableCount];
			writer.WriteInt16((1 << entrySelector) * 16);
			writer.WriteInt16(entrySelector);
			writer.WriteInt16((tableCount - (1 << entrySelector)) * 16);
			// Directory records are written in the same order as the data in the next loop, so
			// each offset, advanced by the padded length, lines up with where that table's bytes
			// land.
			foreach (string name in tableNames)
			{
				LayoutSettings2 record = FindTableRecord(name);
				if (record == null)
				{
					continue;
				}
				writer.WriteString(name);
				int length;
				// The rebuilt tables get a fresh checksum and their unpadded lengths: GetPosition
				// for the copied glyph data and GetOffset for the offset array. Other tables keep
				// the value read as Start and the length End from the source directory.
				if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key))
				{
					writer.WriteInt32(ComputeChecksum(GetSecondBuffer()));
					length = GetPosition();
				}
				else if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key))
				{
					writer.WriteInt32(ComputeChecksum(GetBuffer()));
					length = GetOffset();
				}
				else
				{
					writer.WriteInt32(record.Start);
					length = record.End;
				}
				writer.WriteInt32(offset);
				writer.WriteInt32(length);
				offset += AlignToFourBytes(length);
			}
			foreach (string name in tableNames)
			{
				LayoutSettings2 record = FindTableRecord(name);
				if (record == null)
				{
					continue;
				}
				if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key))
				{
					writer.WriteBytes(GetSecondBuffer());
					// Each buffer is released once it is written, so a second Encode call needs
					// the earlier pipeline steps to run again.
					SetSecondBuffer(null);
				}
				else if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key))
				{
					writer.WriteBytes(GetBuffer());
					SetBuffer(null);
				}
				else
				{
					// Other tables are copied verbatim from their source offset, which
					// ReadTableDirectory may already have corrected.
					SeekAbsolute(reader, record.Offset);
					writer.ReadFromStream(reader, record.End);
				}
			}
			return writer.GetBuffer();
		}

		private void BuildCodeLengths(BinaryReader reader)
		{
			int key = 17;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			SetIndices(new int[GetSource().Values().Length]);
			int[] glyphs = new int[GetEntries().Count];
			for (int i = 0; i < glyphs.Length; i++)
			{
				// Glyph numbers at or beyond the offset count are replaced by 0 before sorting.
				if ((int)GetEntries()[i] < GetSource().Values().Length)
				{
					glyphs[i] = (int)GetEntries()[i];
				}
				else
				{
					glyphs[i] = 0;
				}
			}
			Array.Sort<int>(glyphs);
			int size = 0;
			foreach (int glyph in glyphs)
			{
				try
				{
					// Each kept glyph adds Values[g + 1] - Values[g]; when the next offset is out
					// of range the exception is swallowed and that glyph adds nothing.
					size += GetSource().Values()[glyph + 1] - GetSource().Values()[glyph];
				}
				catch
				{
				}
			}
			// GetPosition keeps the unpadded total, which Encode writes as the length, while the
			// buffer is padded to a multiple of 4.
			SetPosition(size);
			size = AlignToFourBytes(size);
			SetSecondBuffer(new byte[size]);
			int position = 0;
			int next = 0;
			LayoutSettings2 record = FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			int count = GetIndices().Length;
			// Every index gets the running position before any copy, so glyphs that are not kept
			// get zero length. With source offsets [0, 10, 30, 30, 50] and kept glyphs {0, 3}, the
			// indices become [0, 10, 10, 10, 30] and 30 bytes are copied.
			for (int i = 0; i < count; i++)
			{
				GetIndices()[i] = position;
				if (next >= glyphs.Length || glyphs[next] != i)
				{
					continue;
				}
				next++;
				// Duplicates in the sorted list are skipped so that each glyph is copied once.
				while (next < glyphs.Length && glyphs[next] == i)
				{
					next++;
				}
				GetIndices()[i] = position;
				int start = GetSource().Values()[i];
				int length = GetSource().Values()[i + 1] - start;
				if (length > 0)
				{
					SeekAbsolute(reader, record.Offset + start);
					ReadFully(reader, GetSecondBuffer(), position, length);
					position += length;
				}
			}
		}

		private void CollectSymbols(BinaryReader reader, ArrayList symbols)
		{
			int key = 12;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			// Glyph 0 is added whenever it is missing.
			if (!GetLookup().ContainsKey(0))
			{
				GetLookup().Add(0, null);
				GetEntries().Add(0);
			}
			if (symbols != null)
			{
				for (int i = 0; i < symbols.Count; i++)
				{
					// Any failure while adding a symbol, such as a null key, is swallowed and that
					// symbol is skipped.
					try
					{
						if (!GetLookup().Contains(symbols[i]))
						{
							GetLookup().Add(symbols[i], null);
							GetEntries().Add(symbols[i]);
						}
					}
					catch
					{
					}
				}
			}
			// The count is taken before the loop, so components that ReadTableEntry appends join
			// the set but are not scanned in turn; read errors for a single entry are ignored.
			int count = GetEntries().Count;
			for (int i = 0; i < count; i++)
			{
				int entry = (int)GetEntries()[i];
				try
				{
					ReadTableEntry(reader, entry);
				}
				catch
				{
				}
			}
		}
	}
}
