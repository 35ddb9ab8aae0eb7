/*
 * Reads numbers and strings from a font stream held in a BinaryReader, seeks to a named table,
 * sums bytes into a checksum, and maps characters through LookupDirectoryEntry to ranks and
 * weights. MergeEntriesIntoTable and MapCharacters both rely on that lookup, so a character
 * without an entry drops out of both results. Every numeric read passes the bytes it takes through
 * ToBigEndianInt32, and each read moves the reader forward by the bytes it consumes.
 */
namespace LanriVia;

internal sealed partial class FontTableReader
{
	/// <summary>
	/// Builds a flat list that alternates a start rank with the list of weights for one run of
	/// consecutive ranks. The entries are the table keys that LookupDirectoryEntry resolves plus
	/// one key made for each extra code, sorted before grouping. Example: ranks 3, 4, 5 and 9 with
	/// weights a, b, c and d give 3 [a b c] 9 [d]; empty input gives an empty list, and one key
	/// gives its start followed by [weight].
	/// </summary>
	public ElementList MergeEntriesIntoTable(System.Collections.Hashtable table, System.Collections.ArrayList codes)
	{
		if (table == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
		}
		ElementList result = new ElementList();
		System.Collections.ArrayList keys = new System.Collections.ArrayList();
		System.Collections.IDictionaryEnumerator enumerator = table.GetEnumerator();
		while (enumerator.MoveNext())
		{
			System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
			// Each key must box a char. Only the keys are used and the values are ignored; a key
			// with no directory entry is skipped.
			int code = (char)entry.Key;
			SortKey2 key = this.LookupDirectoryEntry(code);
			if (key != null)
			{
				keys.Add(key);
			}
		}
		if (codes != null)
		{
			for (int index = 0; index < codes.Count; index++)
			{
				try
				{
					// An item that is not a boxed int, or whose lookup throws, is skipped by the
					// empty catch.
					int value = (int)codes[index];
					SortKey2 extra = new SortKey2();
					// An extra code takes its own value as rank and the weight that ItemAt gives
					// for it.
					extra.Rank(value);
					extra.Level(32);
					extra.Weight(this.ItemAt(value));
					keys.Add(extra);
				}
				catch
				{
				}
			}
		}
		// Sorting uses SortKey2's own comparison, and the grouping below expects the ranks to
		// rise.
		keys.Sort();
		int start = 0;
		int previous = 0;
		bool started = false;
		ElementList group = new ElementList();
		int count = keys.Count;
		for (int position = 0; position < count; position++)
		{
			SortKey2 current = keys[position] as SortKey2;
			if (!started)
			{
				started = true;
				start = current.Rank();
				previous = current.Rank() - 1;
			}
			// A gap in the ranks, or the last key, closes the current run: its start and weights
			// are emitted, and a new run starts at the current rank.
			if (previous + 1 != current.Rank() || position + 1 == count)
			{
				if (count > 1)
				{
					result.AddElement(new LongItem((long)start));
					if (position != 0)
					{
						result.AddElement(group);
					}
					start = current.Rank();
					group = new ElementList();
				}
			}
			group.AddElement(new LongItem((long)current.Weight()));
			// The last key always flushes the run being built, so the final start and its weights
			// are always written.
			if (position + 1 == count)
			{
				result.AddElement(new LongItem((long)start));
				result.AddElement(group);
			}
			previous = current.Rank();
		}
		return result;
	}

	/// <summary>
	/// Replaces each character with the rank of its directory entry and drops characters that have
	/// none, so the result can be shorter than text: "ab" where only 'a' has an entry yields one
	/// character.
	/// </summary>
	public string MapCharacters(string text)
	{
		if (text == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
		}
		char[] mapped = new char[text.Length];
		int mappedCount = 0;
		int length = text.Length;
		for (int index = 0; index < length; index++)
		{
			char c = text[index];
			SortKey2 entry = this.LookupDirectoryEntry(c);
			if (entry != null)
			{
				mapped[mappedCount++] = (char)entry.Rank();
			}
		}
		return new string(mapped, 0, mappedCount);
	}

	private int AlignToFourBytes(int value)
	{
		// Rounds up to a multiple of four, since + binds tighter than &: 5 gives 8 and 8 stays 8.
		return value + 3 & -4;
	}

	private string ReadUnicodeString(System.IO.BinaryReader reader, int length)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
		}
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		// length is in bytes and each character takes two, so an odd final byte is not read.
		length /= 2;
		for (int index = 0; index < length; index++)
		{
			builder.Append(this.ReadChar(reader));
		}
		return builder.ToString();
	}

	private string ReadAsciiString(System.IO.BinaryReader reader, int length)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
		}
		byte[] buffer = new byte[length];
		this.ReadFully(reader, buffer, 0, buffer.Length);
		// Reads exactly length bytes and decodes them with the textEncoding field.
		return textEncoding.GetString(buffer);
	}

	private void ReadFully(System.IO.BinaryReader reader, byte[] buffer, int offset, int count)
	{
		int total = 0;
		do
		{
			int read = reader.Read(buffer, offset + total, count - total);
			// Read returns 0 once the stream ends, so a short stream throws here instead of
			// looping forever; a count of zero passes after one empty read.
			if (read < 0 || (read == 0 && total < count))
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			total += read;
		}
		while (total < count);
	}

	private char ReadChar(System.IO.BinaryReader reader)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
		}
		// Each 2-byte read goes through ToBigEndianInt32, and the cast keeps the low 16 bits.
		return (char)this.ToBigEndianInt32(reader.ReadBytes(2));
	}

	private ushort ReadUInt16(System.IO.BinaryReader reader)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
		}
		return (ushort)this.ToBigEndianInt32(reader.ReadBytes(2));
	}

	private short ReadInt16(System.IO.BinaryReader reader)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
		}
		// The cast to short turns the top bit into the sign, so 65535 becomes -1.
		return (short)this.ToBigEndianInt32(reader.ReadBytes(2));
	}

	private int ReadInt32(System.IO.BinaryReader reader)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
		}
		return this.ToBigEndianInt32(reader.ReadBytes(4));
	}

	private long ReadInt64(System.IO.BinaryReader reader)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
		}
		return this.ToBigEndianInt32(reader.ReadBytes(8));
	}

	private LayoutSettings2 ReadNamedTable(System.IO.BinaryReader reader, string name)
	{
		if (reader == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
		}
		if (name == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
		}
		LayoutSettings2 record = this.FindTableRecord(name);
		// The reader is left at the table's start, so the caller's next reads come from that
		// table.
		this.SeekAbsolute(reader, record.Offset);
		return record;
	}

	/// <summary>
	/// Sums the data as 32-bit words by adding each byte position separately and then shifting the
	/// four sums into place. The carries between positions come out the same as when whole words
	/// are added, and the total wraps at 32 bits.
	/// </summary>
	private int ComputeChecksum(byte[] data)
	{
		if (data == null)
		{
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
		}
		int index = 0;
		int lowest = 0;
		int low = 0;
		int high = 0;
		int highest = 0;
		int word = 0;
		int wordCount = (data.Length + 1) / 4;
		while (word < wordCount)
		{
			// The first byte of each word goes to the top eight bits. Example: the bytes 00 00 01
			// 00 00 00 00 FF give position sums 0, 0, 1 and 255, and 255 + (1 << 8) = 0x1FF, which
			// is the sum of the words 0x100 and 0xFF.
			highest += data[index++] & 0xFF;
			high += data[index++] & 0xFF;
			low += data[index++] & 0xFF;
			lowest += data[index++] & 0xFF;
			word++;
		}
		return lowest + (low << 8) + (high << 16) + (highest << 24);
	}
}
