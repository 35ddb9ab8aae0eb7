using System;
using System.Collections;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// Reads the tables of a font and writes a subset of it.
	/// </summary>
	internal sealed partial class FontTableReader
	{
		/// <summary>
		/// Writes the header, the table directory and the tables of the subset font.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private byte[] ComposeBytes(BinaryReader reader)
		{
			if (reader == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 12));

			int tablesUsed = 2;
			int fontSize = 0;
			string[] tableNames = IncludeExtras() ? GlyphNames : SymbolNames;

			// count the tables copied as they are and their padded sizes
			for (int i = 0; i < tableNames.Length; i++)
			{
				string name = tableNames[i];
				if (name == RepeatingCanvasInPdfPageEventParams.b("", 12))
					continue;
				if (name == RepeatingCanvasInPdfPageEventParams.b("", 12))
					continue;

				FontTable table = FindTableRecord(name);
				if (table == null)
					continue;

				tablesUsed++;
				fontSize += RoundUpToFour(table.GetLength());
			}

			fontSize += GetLocaData().Length;
			fontSize += GetGlyfData().Length;
			int tableOffset = tablesUsed * 16 + 12;
			fontSize += tableOffset;

			ByteBuffer buffer = new ByteBuffer(new byte[fontSize]);
			buffer.WriteInt(65536);		// version number
			buffer.WriteShort(tablesUsed);	// number of tables
			int selector = CodeLengths[tablesUsed];
			buffer.WriteShort((1 << selector) * 16);	// the search range
			buffer.WriteShort(selector);	// the entry selector
			buffer.WriteShort((tablesUsed - (1 << selector)) * 16);	// the range shift

			// table directory
			int length = 0;
			for (int i = 0; i < tableNames.Length; i++)
			{
				string name = tableNames[i];
				FontTable table = FindTableRecord(name);
				if (table == null)
					continue;

				buffer.WriteString(name);
				if (name == RepeatingCanvasInPdfPageEventParams.b("", 12))
				{
					buffer.WriteInt(ComputeChecksum(GetGlyfData()));
					length = GetGlyfRealSize();
				}
				else if (name == RepeatingCanvasInPdfPageEventParams.b("", 12))
				{
					buffer.WriteInt(ComputeChecksum(GetLocaData()));
					length = GetLocaRealSize();
				}
				else
				{
					buffer.WriteInt(table.GetChecksum());
					length = table.GetLength();
				}

				buffer.WriteInt(tableOffset);
				buffer.WriteInt(length);
				tableOffset += RoundUpToFour(length);
			}

			// tables data
			for (int i = 0; i < tableNames.Length; i++)
			{
				string name = tableNames[i];
				FontTable table = FindTableRecord(name);
				if (table == null)
					continue;

				if (name == RepeatingCanvasInPdfPageEventParams.b("", 12))
				{
					buffer.WriteBytes(GetGlyfData());
					SetGlyfData((byte[])null);
				}
				else if (name == RepeatingCanvasInPdfPageEventParams.b("", 12))
				{
					buffer.WriteBytes(GetLocaData());
					SetLocaData((byte[])null);
				}
				else
				{
					SeekTo(reader, table.GetOffset());
					buffer.CopyFrom(reader, table.GetLength());
				}
			}

			return buffer.ToArray();
		}

		/// <summary>
		/// Builds the new location table and copies the data of the used glyphs.
		/// </summary>
		/// <param name="reader"></param>
		private void BuildIndexTable(BinaryReader reader)
		{
			if (reader == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));

			SetNewLocaTable(new int[GetLocaTable().GetOffsets().Length]);

			int[] glyphs = new int[GetGlyphList().Count];
			for (int i = 0; i < glyphs.Length; i++)
			{
				if ((int)GetGlyphList()[i] < GetLocaTable().GetOffsets().Length)
					glyphs[i] = (int)GetGlyphList()[i];
				else
					glyphs[i] = 0;
			}

			Array.Sort<int>(glyphs);

			FontTable glyfTable = FindTableRecord(RepeatingCanvasInPdfPageEventParams.b("", 1));
			int glyfSize = 0;
			for (int i = 0; i < glyphs.Length; i++)
			{
				int glyph = glyphs[i];
				try
				{
					int start = GetLocaTable().GetOffsets()[glyph];
					int length = GetLocaTable().GetOffsets()[glyph + 1] - start;
					if (length > 0 && start >= 0 && (glyfTable == null || (long)start + length <= glyfTable.GetLength()))
						glyfSize += length;
				}
				catch
				{
				}
			}

			SetGlyfRealSize(glyfSize);
			glyfSize = RoundUpToFour(glyfSize);
			SetGlyfData(new byte[glyfSize]);

			int glyfPtr = 0;
			int listIndex = 0;
			int count = GetNewLocaTable().Length;
			for (int glyph = 0; glyph < count; glyph++)
			{
				GetNewLocaTable()[glyph] = glyfPtr;
				if (listIndex >= glyphs.Length || glyphs[listIndex] != glyph)
					continue;

				listIndex++;
				while (listIndex < glyphs.Length && glyphs[listIndex] == glyph)
					listIndex++;

				GetNewLocaTable()[glyph] = glyfPtr;
				if (glyph + 1 >= GetLocaTable().GetOffsets().Length)
					continue;
				int start = GetLocaTable().GetOffsets()[glyph];
				int length = GetLocaTable().GetOffsets()[glyph + 1] - start;
				if (length <= 0)
					continue;
				if (start < 0 || (long)start + length > glyfTable.GetLength() || (long)glyfPtr + length > GetGlyfData().Length)
					continue;

				SeekTo(reader, glyfTable.GetOffset() + start);
				ReadFully(reader, GetGlyfData(), glyfPtr, length);
				glyfPtr += length;
			}
		}

		/// <summary>
		/// Writes the new location table in the short or the long format.
		/// </summary>
		/// <param name="reader"></param>
		private void WriteChunks(BinaryReader reader)
		{
			if (reader == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 13));

			int size;
			if (IsShortLocaFormat())
				size = GetNewLocaTable().Length * 2;
			else
				size = GetNewLocaTable().Length * 4;

			SetLocaRealSize(size);
			SetLocaData(new byte[RoundUpToFour(GetLocaRealSize())]);

			ByteBuffer buffer = new ByteBuffer(GetLocaData());
			for (int i = 0; i < GetNewLocaTable().Length; i++)
			{
				if (IsShortLocaFormat())
					buffer.WriteShort(GetNewLocaTable()[i] / 2);
				else
					buffer.WriteInt(GetNewLocaTable()[i]);
			}
		}

		/// <summary>
		/// Reads the value stored four bytes after the start of a table.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public ushort ReadUShort(BinaryReader reader)
		{
			if (reader == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 3));

			if (ReadTableRecord(reader, RepeatingCanvasInPdfPageEventParams.b("", 3)) == null)
				return 0;

			SkipBytes(reader, 4);
			return ReadUInt16(reader);
		}

		/// <summary>
		/// Registers the used glyphs and the glyphs they refer to.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="glyphs"></param>
		private void WriteObjectRefs(BinaryReader reader, ArrayList glyphs)
		{
			if (reader == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 14));

			// the glyph 0 is always included
			if (!GetUsedGlyphTable().ContainsKey((object)0))
			{
				GetUsedGlyphTable().Add((object)0, (object)null);
				GetGlyphList().Add((object)0);
			}

			if (glyphs != null)
			{
				for (int i = 0; i < glyphs.Count; i++)
				{
					try
					{
						if (!GetUsedGlyphTable().Contains(glyphs[i]))
						{
							GetUsedGlyphTable().Add(glyphs[i], (object)null);
							GetGlyphList().Add(glyphs[i]);
						}
					}
					catch
					{
					}
				}
			}

			int count = GetGlyphList().Count;
			for (int i = 0; i < count; i++)
			{
				int glyph = (int)GetGlyphList()[i];
				try
				{
					ParseTable(reader, glyph);
				}
				catch
				{
				}
			}
		}
	}
}
