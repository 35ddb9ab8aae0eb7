using System;
using System.Collections;
using System.IO;
using DradaVexPdf;
using LanriVia;

namespace LanriVia
{
	internal class PdfReader
	{
		private Stream stream;

		private PdfStreamReader tokens;

		private PdfParser parser;

		private Hashtable entries;

		private PdfDictionary trailer;

		private PdfReference rootReference;

		private long xrefOffset;

		private PdfSecurityHandler document;

		private Hashtable parserCache = new Hashtable();

		private Hashtable streamCache = new Hashtable();

		public PdfReader(Stream stream)
		{
			if (stream == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			if (stream.CanSeek && stream.CanRead)
			{
				this.stream = stream;
				entries = new Hashtable();
				PdfStreamReader reader = Tokens();
				PdfParser pdfParser = Parser();
				long num = reader.Seek(0L, SeekOrigin.End);
				reader.ExpectKeyword(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				num = reader.ExpectKeyword(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				pdfParser.ResetToOffset(num);
				num = pdfParser.ReadStartXRef();
				xrefOffset = num;
				pdfParser.ResetToOffset(num);
				trailer = pdfParser.ReadObjectWithXRef(entries, this) as PdfDictionary;
				PdfDictionary dictionary = trailer;
				while (dictionary.ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
				{
					num = (dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)] as LongItem).GetValue();
					pdfParser.ResetToOffset(num);
					dictionary = (pdfParser.ReadObjectWithXRef(entries, this) as PdfDictionary);
				}
				return;
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
		}

		internal ObjectEntry GetObjectEntry(long number)
		{
			object obj = entries[number];
			if (obj == null)
			{
				return null;
			}
			return obj as ObjectEntry;
		}

		public PdfReference CurrentReference()
		{
			if (rootReference == null)
			{
				IPdfElement obj = Trailer()[RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)];
				if (!(obj is PdfReference))
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
				}
				rootReference = obj as PdfReference;
			}
			return rootReference;
		}

		internal long XrefOffset()
		{
			return xrefOffset;
		}

		public PdfStreamReader Tokens()
		{
			if (tokens == null)
			{
				tokens = new PdfStreamReader(stream);
			}
			return tokens;
		}

		public PdfParser Parser()
		{
			if (parser == null)
			{
				parser = new PdfParser(this, Tokens());
			}
			return parser;
		}

		internal PdfDictionary Trailer()
		{
			return trailer;
		}

		internal PdfSecurityHandler Document()
		{
			return this.document;
		}

		internal void SetDocument(PdfSecurityHandler document)
		{
			if (document == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			this.document = document;
		}

		public IPdfElement ResolveObject(IPdfElement element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			if (!(element is PdfReference))
			{
				return element;
			}
			PdfReference reference = element as PdfReference;
			ObjectEntry entry = GetObjectEntry(reference.ObjectId);
			if (entry == null)
			{
				if (reference.ObjectId != 1L)
				{
					return new TextSink();
				}
				ObjectEntry fallback = GetObjectEntry(2L);
				if (fallback == null || fallback.Record() != null)
				{
					return new TextSink();
				}
				PdfParser fallbackParser = fallback.Parser();
				long fallbackPosition = fallback.Position();
				try
				{
					bool found = false;
					IPdfElement recoveredValue = fallbackParser.ReadObjectAt(fallbackPosition, 1L, true, ref found, false);
					ObjectEntry recovered = new ObjectEntry(EntryKind.InUse, fallbackPosition, null, this);
					recovered.Value = recoveredValue;
					entries[1] = recovered;
					return recoveredValue;
				}
				catch
				{
					return new TextSink();
				}
			}
			PdfParser entryParser = entry.Parser();
			long position = entry.Position();
			IPdfElement result;
			if (entry.Value != null)
			{
				result = entry.Value;
			}
			else if (entry.Record() != null)
			{
				result = ParseAt(entryParser, position);
				if (Document() != null)
				{
					PdfArray array = result as PdfArray;
					if (array != null)
					{
						array.Close();
					}
				}
			}
			else
			{
				bool missing = false;
				result = entryParser.ReadObjectAt(position, reference.ObjectId, false, ref missing, false);
				if (result == null & missing)
				{
					ObjectEntry next = GetObjectEntry(reference.ObjectId + 1L);
					if (next == null || next.Record() != null)
					{
						missing = false;
						result = entryParser.ReadObjectAt(position, reference.ObjectId, false, ref missing, true);
					}
					else
					{
						long nextPosition = next.Position();
						missing = false;
						result = entryParser.ReadObjectAt(nextPosition, reference.ObjectId, true, ref missing, false);
						if (result == null & missing)
						{
							missing = false;
							result = entryParser.ReadObjectAt(position, reference.ObjectId, false, ref missing, true);
						}
					}
				}
			}
			entry.Value = result;
			return result;
		}

		private IPdfElement ParseAt(PdfParser pdfParser, long offset)
		{
			pdfParser.JumpToOffset(offset);
			return pdfParser.ReadNextObject();
		}

		internal void IndexStreamObjects(ContentBuffer xrefStream, Hashtable table)
		{
			if (xrefStream == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			xrefStream.ProcessItems();
			ArrayList arrayList = ReadSubsections(xrefStream);
			int num2 = 0;
			foreach (SubsectionRange range in arrayList)
			{
				num2 = ReadSubsectionEntries(xrefStream, range, table, num2);
			}
		}

		internal void LoadXrefTable(PdfParser pdfParser, Hashtable table)
		{
			long start = (pdfParser.ReadNextObject() as LongItem).GetValue();
			long count = (pdfParser.ReadNextObject() as LongItem).GetValue();
			for (int i = 0; i < count; i++)
			{
				long offset = (pdfParser.ReadNextObject() as LongItem).GetValue();
				(pdfParser.ReadNextObject() as LongItem).GetValue();
				if (pdfParser.ReadObjectType() != 'n')
				{
					continue;
				}
				ObjectEntry entry = new ObjectEntry(EntryKind.InUse, offset, null, this);
				long number = start + i;
				if (!table.ContainsKey(number))
				{
					table[number] = entry;
				}
			}
		}

		private PdfParser GetParserForRecord(ObjectRecord record)
		{
			if (record == null)
			{
				return parser;
			}
			ContentBuffer content = record.Content();
			PdfParser cached = parserCache[content] as PdfParser;
			if (cached == null)
			{
				PdfStreamReader reader = new PdfStreamReader(new MemoryStream(content.ToBytes(), false));
				cached = new PdfParser(this, reader);
				parserCache[content] = cached;
			}
			return cached;
		}

		private ContentBuffer LoadObjectStream(long number)
		{
			ContentBuffer buffer = streamCache[number] as ContentBuffer;
			if (buffer == null)
			{
				ObjectEntry entry = GetObjectEntry(number);
				PdfParser entryParser = entry.Parser();
				bool flag = false;
				buffer = (entryParser.ReadObjectAt(entry.Position(), -1L, false, ref flag, false) as ContentBuffer);
				buffer.Encrypt(Document(), number);
				buffer.ProcessItems();
				streamCache[number] = buffer;
			}
			return buffer;
		}

		private ArrayList ReadSubsections(ContentBuffer xrefStream)
		{
			ArrayList arrayList = new ArrayList();
			int size = (int)(xrefStream[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)] as LongItem).GetValue();
			if (size == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			IPdfElement index = xrefStream[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)];
			if (index == null)
			{
				arrayList.Add(new SubsectionRange(size));
				return arrayList;
			}
			ElementList items = ResolveObject(index) as ElementList;
			if (items == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			if ((items.Count & 1) != 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			int i = 0;
			while (i < items.Count)
			{
				int start = (int)(items.GetItem(i) as LongItem).GetValue();
				i++;
				int count = (int)(items.GetItem(i) as LongItem).GetValue();
				arrayList.Add(new SubsectionRange(start, count));
				i++;
			}
			return arrayList;
		}

		private int ReadSubsectionEntries(ContentBuffer xrefStream, SubsectionRange range, Hashtable table, int dataOffset)
		{
			int position = dataOffset;
			ElementList widthList = ResolveObject(xrefStream[RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)]) as ElementList;
			int fieldCount = widthList.Count;
			if (fieldCount < 3)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			int[] widths = new int[fieldCount];
			long entrySize = 0L;
			for (int i = 0; i < fieldCount; i++)
			{
				widths[i] = (int)(widthList.GetItem(i) as LongItem).GetValue();
				if (widths[i] < 0)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
				}
				entrySize += widths[i];
			}
			long[] fields = new long[fieldCount];
			byte[] data = xrefStream.ToBytes();
			int count = range.Count;
			for (int entryIndex = 0; entryIndex < count; entryIndex++)
			{
				if (position < 0 || data.Length - (long)position < entrySize)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
				}
				for (int field = 0; field < fieldCount; field++)
				{
					int value = 0;
					for (int j = 0; j < widths[field]; j++)
					{
						value <<= 8;
						value += data[position++];
					}
					fields[field] = value;
				}
				long offset = 0L;
				ObjectRecord record = null;
				if (fields[0] == 1L)
				{
					offset = fields[1];
				}
				else if (fields[0] == 2L)
				{
					record = new ObjectRecord(fields[1], fields[2], new ContentLoader(LoadObjectStream));
				}
				ObjectEntry entry = null;
				if (fields[0] != 0L)
				{
					entry = new ObjectEntry((EntryKind)fields[0], offset, record, this);
				}
				if (entry != null)
				{
					long number = range.Start + entryIndex;
					if (!table.ContainsKey(number))
					{
						table[number] = entry;
					}
				}
			}
			return position;
		}

		public class ObjectRecord
		{
			private long number;

			private long offset;

			private ContentBuffer content;

			private ContentLoader loader;

			public ContentBuffer Content()
			{
				if (content == null)
				{
					content = loader(number);
				}
				return content;
			}

			public long Offset()
			{
				return offset;
			}

			internal long Number()
			{
				return number;
			}

			public ObjectRecord(long number, long offset, ContentLoader loader)
			{
				this.number = number;
				this.offset = offset;
				this.loader = loader;
			}
		}

		internal class ObjectEntry
		{
			private EntryKind kind;

			private ObjectRecord record;

			private PdfParser parser;

			private long position;

			private PdfReader owner;

			public IPdfElement Value;

			public PdfParser Parser()
			{
				if (parser == null)
				{
					parser = owner.GetParserForRecord(record);
				}
				return parser;
			}

			public long Position()
			{
				if (position != 0L)
				{
					return position;
				}
				if (Record() == null)
				{
					return position;
				}
				PdfParser streamParser = Parser();
				streamParser.JumpToOffset(0L);
				int objectCount = (int)(Record().Content()[RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)] as LongItem).GetValue();
				if (objectCount < 0 || objectCount > Record().Content().ToBytes().Length)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10) + Record().Number());
				}
				int[] offsets = new int[objectCount * 2];
				streamParser.ClearPendingObjects();
				for (int i = 0; i < objectCount; i++)
				{
					IPdfElement item = streamParser.ReadNextObject();
					offsets[i * 2] = (int)(item as LongItem).GetValue();
					item = streamParser.ReadNextObject();
					offsets[i * 2 + 1] = (int)(item as LongItem).GetValue();
				}
				long index = Record().Offset();
				if (index < 0L || index * 2L >= offsets.Length)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10) + Record().Number());
				}
				position = offsets[index * 2L + 1L];
				long first = (int)(Record().Content()[RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)] as LongItem).GetValue();
				position += first;
				return position;
			}

			public ObjectRecord Record()
			{
				return record;
			}

			public ObjectEntry(EntryKind kind, long position, ObjectRecord record, PdfReader owner)
			{
				this.kind = kind;
				this.position = position;
				this.record = record;
				this.owner = owner;
			}
		}

		private struct SubsectionRange
		{
			public int Start;

			public int Count;

			public SubsectionRange(int start, int count)
			{
				Start = start;
				Count = count;
			}

			public SubsectionRange(int count)
			{
				Start = 0;
				Count = count;
			}
		}

		public enum EntryKind
		{
			Free = 0,
			InUse = 1,
			Compressed = 2
		}

		public delegate ContentBuffer ContentLoader(long number);
	}
}
