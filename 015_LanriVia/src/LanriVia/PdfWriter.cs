/*
 * Writes the cross-reference section and trailer of a PDF and keeps the object bookkeeping they
 * need. WriteObjectCore resolves indirect references through the ObjectResolver and caches the
 * results, keeping a reverse map from objects back to their references. RegisterEntry,
 * RegisterSource and RegisterEntryWithFlag record an ObjectEntry per object number. WriteDocument
 * then walks those entries in runs of consecutive numbers and emits either a binary
 * cross-reference stream or a text table plus trailer, ending with the startxref offset.
 * Initialize and Finish change how object numbers, previous-section chaining and the compression
 * flag are decided afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace LanriVia
{
	internal class PdfWriter : IDisposable
	{
		private ObjectResolver resolver;

		private PdfDictionary root;

		private System.IO.Stream stream;

		/// <summary>
		/// Zero means "not loaded yet": GetObjectCount re-reads the count while this is zero, which
		/// is why SetObjectCount rejects zero and Initialize resets it to zero.
		/// </summary>
		private int objectCount;

		private bool disposed;

		private IPdfObject currentDictionary;

		private PdfContext context;

		private bool initialized;

		private bool finished;

		private bool compressionActive;

		/// <summary>
		/// Largest generation among registered entries; it sets the byte width of the third field
		/// in a cross-reference stream.
		/// </summary>
		private long maxGeneration;

		/// <summary>
		/// Maps the key reference.ᜅ() to its ObjectEntry; FindNextRun probes these keys as numbers
		/// from 0 up to GetObjectCount().
		/// </summary>
		private Hashtable entries = new Hashtable();

		/// <summary>
		/// Reference to resolved object, so each reference is resolved by the resolver once.
		/// </summary>
		private Hashtable resolvedObjects = new Hashtable();

		private Hashtable pages = new Hashtable();

		/// <summary>
		/// Reverse map from a resolved object to its reference, used by GetReference and
		/// LinkObjects.
		/// </summary>
		private Hashtable references = new Hashtable();

		/// <summary>
		/// References being resolved, innermost on top; EncryptSink takes its object number from
		/// the top entry.
		/// </summary>
		private Stack referenceStack = new Stack();

		public PdfDictionary Root
		{
			get
			{
				if (root == null)
				{
					// Resolved lazily with page index 0 and cached; a result that is not a
					// PdfDictionary leaves root null, so the next read resolves again.
					root = WriteObjectAt((IPdfObject)resolver.ᜀ(), 0) as PdfDictionary;
				}
				return root;
			}
		}

		internal int NextObjectNumber
		{
			get
			{
				// Object number 0 is never handed out: a count of 0 is bumped to 1 first, so the
				// first call returns 1 and leaves the count at 2.
				if (GetObjectCount() == 0)
				{
					SetObjectCount(GetObjectCount() + 1);
				}
				int number = GetObjectCount();
				SetObjectCount(number + 1);
				return number;
			}
		}

		internal ObjectResolver Stream
		{
			get
			{
				return resolver;
			}
		}

		internal int GetObjectCount()
		{
			// Lazily loads the count from an entry of the resolver's dictionary, resolving it
			// through WriteObject in case it is an indirect reference.
			if (objectCount == 0)
			{
				IPdfObject sizeEntry = null;
				if (resolver != null)
				{
					sizeEntry = resolver.ᜇ().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				}
				IntegerElement size;
				if (sizeEntry == null)
				{
					size = new IntegerElement();
				}
				else
				{
					size = WriteObject(sizeEntry) as IntegerElement;
				}
				objectCount = (int)size.ᜄ();
			}
			return objectCount;
		}

		internal void SetObjectCount(int value)
		{
			if (value == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ŀ怹᜻尽᜽◿㰹噻䐍䠏缑ᴓഗリ␵⸷㰱匳䄵稷㔹", 6));
			}
			objectCount = value;
		}

		internal PdfContext Context
		{
			get
			{
				return context;
			}
		}

		internal void SetContext(PdfContext value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			context = value;
		}

		internal bool IsCompressionActive
		{
			get
			{
				// Once Finish has run, or with no resolver, the stored flag decides; otherwise it
				// depends on whether resolver.ᜇ() returns a ContentBase.
				if (finished || resolver == null)
				{
					return compressionActive;
				}
				return resolver.ᜇ() is ContentBase;
			}
		}

		internal void SetCompressionActive(bool value)
		{
			compressionActive = value;
		}

		internal PdfDictionary CurrentDictionary
		{
			get
			{
				if (currentDictionary == null)
				{
					// Cached after the first read; with no resolver a new ContentBase is used,
					// which BuildXrefStream later reuses as the stream object.
					currentDictionary = resolver == null ? new ContentBase() : resolver.ᜇ();
				}
				return currentDictionary as PdfDictionary;
			}
		}

		internal void WriteOutput(EncryptionHandler handler)
		{
			resolver.ᜀ(handler);
		}

		public PdfWriter(System.IO.Stream stream)
		{
			if (stream == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ĶĿĩ㠫娭ᱯ缱ᜳ刵ר圷ගᙻ⥽\"岿尅矁ꢃ㜅减戇ᘉ簋骍㌏ᤑ\u27d3刕ଗᕙū㱝晟喡慣=步敧團\u2888坫夭൭抯挱⛳㙵㉷曹㕻樽", 18));
			}
			this.stream = stream;
			// Everything that reads through the resolver needs this constructor; the parameterless
			// one leaves it null.
			resolver = new ObjectResolver(stream);
		}

		public PdfWriter()
		{
		}

		public IPdfObject WriteObject(IPdfObject obj)
		{
			return WriteObjectAt(obj, -1);
		}

		public IPdfObject WriteObjectAt(IPdfObject obj, int index)
		{
			return WriteObjectCore(obj, true, index);
		}

		public IPdfObject WriteObjectWithFlag(IPdfObject obj, bool processChildren)
		{
			return WriteObjectCore(obj, processChildren, -1);
		}

		public IPdfObject WriteObjectCore(IPdfObject obj, bool processChildren, int index)
		{
			ScalarElement reference = null;
			IPdfObject result = obj;
			// A ContentElement is unwrapped and not cached; only a ScalarElement goes through the
			// reference cache.
			if (obj is ContentElement)
			{
				result = (obj as ContentElement).ᜃ();
			}
			else if (obj is ScalarElement)
			{
				reference = obj as ScalarElement;
				// Pushed before resolving so nested calls made while walking children encrypt with
				// this object's number; the matching Pop is at the end.
				referenceStack.Push(reference);
				IPdfObject resolved = GetCachedObject(reference);
				if (resolved == null)
				{
					resolved = resolver.ᜀ(obj);
					// May replace a dictionary with a PdfPageObject carrying index, and that
					// wrapper is what gets cached and registered as a page.
					resolved = ResolvePage(resolved, index);
					CacheObject(reference, resolved);
					PdfPageObject page = resolved as PdfPageObject;
					if (page != null)
					{
						RegisterPage(reference, page);
					}
				}
				if (resolved != null)
				{
					// Recording the reverse mapping lets GetReference hand back this same
					// reference instead of allocating a new object number.
					references[resolved] = reference;
				}
				result = resolved;
			}
			IPdfNode node = result as IPdfNode;
			if (Context != null && Context.mu())
			{
				EncryptSink(result as IByteSink);
			}
			// Children are walked only when processChildren is set; ResolvePage passes false so a
			// type entry is read without walking into it.
			if (node != null && !node.js() && processChildren)
			{
				node.jw(this, index);
			}
			if (obj is ScalarElement)
			{
				referenceStack.Pop();
			}
			return result;
		}

		public static IPdfObject Unwrap(IPdfObject obj)
		{
			ContentElement element = obj as ContentElement;
			if (ContentElement.ᜃ(element, (ContentElement)null))
			{
				obj = element.ᜃ();
			}
			return obj;
		}

		private void EncryptSink(IByteSink sink)
		{
			// Nothing is written unless encryption is on, the sink is non-null and not ready, and
			// an enclosing reference exists to supply the object number.
			if (!Context.mu() || sink == null || sink.IsReady() || referenceStack.Count <= 0)
			{
				return;
			}
			EncryptionHandler handler = Context.ᜰ().ᜡ();
			long objectNumber = (referenceStack.Peek() as ScalarElement).ᜅ();
			sink.Write(handler, objectNumber);
		}

		/// <summary>
		/// A later registration under the same key replaces the earlier entry; maxGeneration only
		/// ever grows.
		/// </summary>
		public void RegisterEntry(long offset, ScalarElement reference)
		{
			if (ScalarElement.ᜆ(reference, (ScalarElement)null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			entries[reference.ᜅ()] = new ObjectEntry(offset, reference);
			maxGeneration = Math.Max(maxGeneration, (long)reference.ᜆ());
		}

		/// <summary>
		/// Creates a Compressed entry whose object number and offset are read lazily through the
		/// renderer when the section is written.
		/// </summary>
		public void RegisterSource(ElementRenderer renderer, ScalarElement reference)
		{
			entries[reference.ᜅ()] = new ObjectEntry(this, renderer, reference);
			maxGeneration = Math.Max(maxGeneration, (long)renderer.ᢣ());
		}

		public void RegisterEntryWithFlag(long offset, ScalarElement reference, bool isFree)
		{
			if (ScalarElement.ᜆ(reference, (ScalarElement)null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			entries[reference.ᜅ()] = new ObjectEntry(offset, reference, isFree);
			maxGeneration = Math.Max(maxGeneration, (long)reference.ᜆ());
		}

		public void WriteDocument(FilteredStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			// Captured before anything is written, so the startxref line points at the start of
			// this section.
			long xrefOffset = writer.ᜊ().Position;
			// Entry 0 is registered as free, so a run always starts at object 0.
			RegisterEntryWithFlag(0L, new ScalarElement(0L, -1), true);
			long previousXref = resolver == null ? 0L : resolver.ᜂ();
			// After Initialize the section is not chained to the resolver's previous one.
			if (initialized)
			{
				previousXref = 0L;
			}
			if (IsCompressionActive)
			{
				ContentBase xrefStream = BuildXrefStream(previousXref, xrefOffset);
				xrefStream.ᢓ();
				Context.mt().ᜎ((IPdfObject)xrefStream, writer);
			}
			else
			{
				writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				WriteXrefTable(writer);
				WriteTrailer(writer, (long)GetObjectCount(), previousXref);
			}
			WriteStartXref(writer, xrefOffset);
		}

		/// <summary>
		/// Makes target share source's reference and cache slot, so resolving that reference
		/// afterwards yields target.
		/// </summary>
		internal void LinkObjects(IPdfObject source, IPdfObject target)
		{
			if (source == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			if (target == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			ScalarElement reference = references[source] as ScalarElement;
			if (ScalarElement.ᜅ(reference, (ScalarElement)null))
			{
				references[target] = reference;
				CacheObject(reference, target);
			}
		}

		internal void QueueObject(IPdfObject obj)
		{
			if (obj == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			Context.mg(obj);
		}

		internal ScalarElement GetReference(IPdfObject obj)
		{
			bool created;
			return GetOrCreateReference(obj, out created);
		}

		internal ScalarElement GetOrCreateReference(IPdfObject obj, out bool created)
		{
			bool isNew = false;
			if (obj is ContentElement)
			{
				obj = (obj as ContentElement).ᜃ();
			}
			if (obj is ContainerBlock)
			{
				obj = (obj as ContainerBlock).ᢍ();
			}
			// Wrapped objects are unwrapped first, so a wrapper and its content map to the same
			// reference.
			ScalarElement reference = references[obj] as ScalarElement;
			if (ScalarElement.ᜆ(reference, (ScalarElement)null))
			{
				reference = new ScalarElement(NextObjectNumber, 0);
				references[obj] = reference;
				isNew = true;
			}
			// After Initialize every object is reported as created, even if its reference already
			// existed.
			created = isNew || initialized;
			return reference;
		}

		/// <summary>
		/// Requires a resolver. Clearing references and zeroing objectCount makes numbering restart
		/// from a freshly read count.
		/// </summary>
		internal void Initialize()
		{
			resolver.ᜇ().ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			resolver.ᜇ().ju(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			references.Clear();
			objectCount = 0;
			initialized = true;
		}

		internal void Finish()
		{
			finished = true;
		}

		/// <summary>
		/// A dictionary becomes a PdfPageObject only if the first jt check passes, its entry
		/// resolves to a TextElement equal to a fixed string, and the second jt check fails;
		/// anything else is returned unchanged.
		/// </summary>
		private IPdfObject ResolvePage(IPdfObject obj, int index)
		{
			if (obj is PdfPageObject)
			{
				return obj;
			}
			PdfDictionary dictionary = obj as PdfDictionary;
			if (dictionary == null)
			{
				return obj;
			}
			if (!dictionary.jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
			{
				return obj;
			}
			IPdfObject typeEntry = dictionary.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			TextElement typeName = WriteObjectCore(typeEntry, false, index) as TextElement;
			if (!TextElement.NotEquals(typeName, (TextElement)null))
			{
				return obj;
			}
			if (!(typeName.ᜄ() == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
			{
				return obj;
			}
			if (dictionary.jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
			{
				return obj;
			}
			obj = new PdfPageObject(Context, this, dictionary, index);
			return obj;
		}

		/// <summary>
		/// The stream gets its own object number and entry at xrefOffset before the widths are
		/// chosen, so its own number is part of the count the widths must cover.
		/// </summary>
		private ContentBase BuildXrefStream(long previousXref, long xrefOffset)
		{
			ContentBase xrefStream;
			if (resolver != null)
			{
				xrefStream = new ContentBase();
			}
			else
			{
				xrefStream = CurrentDictionary as ContentBase;
			}
			ElementList index = new ElementList();
			ScalarElement reference = GetReference((IPdfObject)xrefStream);
			RegisterEntry(xrefOffset, reference);
			long start = 0L;
			long count = 0L;
			// Field widths: one byte for the entry kind, then widths for the offset or number
			// field and for the generation field. For example an offset of 70000 needs 3 bytes and
			// a count of 300 needs 2, so the middle width is 3; a maxGeneration of 0 gives 1.
			int[] widths = new int[] { 1, 8, 1 };
			widths[1] = Math.Max(GetByteWidth((ulong)xrefOffset), GetByteWidth((ulong)GetObjectCount()));
			widths[2] = GetByteWidth((ulong)maxGeneration);
			using (MemoryStream buffer = new MemoryStream(100))
			{
				using (BinaryWriter binaryWriter = new BinaryWriter(buffer))
				{
					// Each run of present entries adds a start and count pair to the index list
					// and writes its rows in the same order.
					while ((count = FindNextRun(ref start)) > 0L)
					{
						index.Add((IPdfObject)new IntegerElement(start));
						index.Add((IPdfObject)new IntegerElement(count));
						WriteXrefStreamEntries(binaryWriter, start, count, widths);
						start += count;
					}
					binaryWriter.Flush();
					xrefStream.ᜰ(buffer.ToArray());
				}
			}
			((PdfDictionary)xrefStream).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)index);
			((PdfDictionary)xrefStream).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)new IntegerElement((long)GetObjectCount()));
			if (previousXref != 0L)
			{
				((PdfDictionary)xrefStream).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)new IntegerElement(previousXref));
			}
			((PdfDictionary)xrefStream).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)));
			((PdfDictionary)xrefStream).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)new ElementList(widths));
			// Entries of the resolver's dictionary that the stream does not already have are
			// copied over, except one excluded key.
			if (resolver != null)
			{
				foreach (ContentEntry entry in resolver.ᜇ())
				{
					TextElement key = entry.ᜂ();
					if (!xrefStream.js(key) && key.ᜄ() != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10))
					{
						((PdfDictionary)xrefStream).ᜮ(key, entry.ᜃ());
					}
				}
			}
			ResetIdStrings((PdfDictionary)xrefStream);
			return xrefStream;
		}

		/// <summary>
		/// Thresholds are inclusive, so 255 already takes 2 bytes and 65535 takes 3; values at or
		/// above 4294967295 take 8.
		/// </summary>
		private int GetByteWidth(ulong value)
		{
			if (value >= 4294967295ul)
			{
				return 8;
			}
			if (value >= 16777215ul)
			{
				return 4;
			}
			if (value >= 65535ul)
			{
				return 3;
			}
			if (value >= 255ul)
			{
				return 2;
			}
			return 1;
		}

		private void WriteXrefStreamEntries(BinaryWriter binaryWriter, long start, long count, int[] widths)
		{
			for (long number = start; number < start + count; number++)
			{
				ObjectEntry entry = entries[number] as ObjectEntry;
				// The kind byte fills the one-byte first field; each kind fills the other two
				// fields differently, and any other kind throws.
				binaryWriter.Write((byte)entry.kind);
				switch (entry.kind)
				{
				case ObjectResolver.EntryKind.Free:
					WriteBigEndian(binaryWriter, entry.Length, widths[1]);
					WriteBigEndian(binaryWriter, (long)entry.generation, widths[2]);
					break;
				case ObjectResolver.EntryKind.InUse:
					WriteBigEndian(binaryWriter, entry.Offset, widths[1]);
					WriteBigEndian(binaryWriter, (long)entry.generation, widths[2]);
					break;
				case ObjectResolver.EntryKind.Compressed:
					WriteBigEndian(binaryWriter, entry.Length, widths[1]);
					WriteBigEndian(binaryWriter, entry.Offset, widths[2]);
					break;
				default:
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				}
			}
		}

		/// <summary>
		/// Writes the low byteCount bytes, most significant first: 0x012345 with 3 bytes gives
		/// 0x01, 0x23, 0x45. Higher bytes are dropped, so the widths from GetByteWidth must fit the
		/// value.
		/// </summary>
		private void WriteBigEndian(BinaryWriter binaryWriter, long value, int byteCount)
		{
			for (int shift = byteCount - 1; shift >= 0; shift--)
			{
				byte part = (byte)((value >> (shift << 3)) & 255L);
				binaryWriter.Write(part);
			}
		}

		private IPdfObject GetCachedObject(ScalarElement reference)
		{
			return resolvedObjects[reference] as IPdfObject;
		}

		private void CacheObject(ScalarElement reference, IPdfObject obj)
		{
			resolvedObjects[reference] = obj;
		}

		private void RegisterPage(ScalarElement reference, PdfPageObject page)
		{
			pages[reference] = page;
		}

		private void WriteXrefTable(FilteredStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			long start = 0L;
			long count;
			// The final pass has a count of 0, which WriteXrefSection ignores, so the loop ends
			// without writing an empty section.
			do
			{
				count = FindNextRun(ref start);
				WriteXrefSection(writer, start, count);
				start += count;
			}
			while (count != 0L);
		}

		/// <summary>
		/// Skips missing numbers from start, moves start to the first present one and counts the
		/// present numbers that follow. With entries 0, 1, 2, 4, 5 and a count of 6, successive
		/// calls give start 0 with count 3, start 4 with count 2, then 0.
		/// </summary>
		private long FindNextRun(ref long start)
		{
			long count = 0L;
			int size = GetObjectCount();
			if (start >= size)
			{
				return count;
			}
			long number = start;
			while (number < size && entries[number] == null)
			{
				number++;
			}
			start = number;
			while (number < size && entries[number] != null)
			{
				count++;
				number++;
			}
			return count;
		}

		private void WriteXrefSection(FilteredStreamWriter writer, long start, long count)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			if (count <= 0L || start >= GetObjectCount())
			{
				return;
			}
			writer.WriteText(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), start, count, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
			for (long number = start; number < start + count; number++)
			{
				// FindNextRun only reports numbers with a non-null entry, so entry is present
				// here.
				ObjectEntry entry = entries[number] as ObjectEntry;
				string line = FormatXrefEntry(entry.Offset, (long)entry.generation, entry.kind == ObjectResolver.EntryKind.Free);
				writer.WriteText(line);
			}
		}

		internal static string FormatXrefEntry(long offset, long generation, bool isFree)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(offset.ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
			// The cast wraps out-of-range generations, so -1 becomes 65535.
			ushort shortGeneration = (ushort)generation;
			builder.Append(shortGeneration.ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
			builder.Append(isFree ? DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7) : DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			return builder.ToString();
		}

		private void WriteTrailer(FilteredStreamWriter writer, long size, long previousXref)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			// The trailer starts from CurrentDictionary, and the entries added here change that
			// cached dictionary before it is copied for writing.
			PdfDictionary trailer = CurrentDictionary;
			if (previousXref != 0L)
			{
				trailer.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)new IntegerElement(previousXref));
			}
			ResetIdStrings(trailer);
			trailer.jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)new IntegerElement((long)objectCount));
			trailer = new PdfDictionary(trailer);
			trailer.WriteObject(writer);
		}

		private void ResetIdStrings(PdfDictionary dictionary)
		{
			// Every item in the list must be a PdfString, or the foreach cast throws. Each is set
			// to literal mode, decoded and marked unparsed before being written again.
			ElementList list = WriteObject(dictionary.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18))) as ElementList;
			if (list == null)
			{
				return;
			}
			foreach (PdfString text in list)
			{
				text.Mode = PdfString.StringMode.Literal;
				text.Decode();
				text.IsParsed = false;
			}
		}

		private void WriteStartXref(FilteredStreamWriter writer, long xrefOffset)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			writer.WriteText(xrefOffset.ToString() + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
		}

		public void Dispose()
		{
			// Repeat calls return early. After disposal the maps are null, so writing methods
			// cannot be used.
			if (disposed)
			{
				return;
			}
			stream = null;
			if (entries != null)
			{
				entries.Clear();
				entries = null;
			}
			if (resolvedObjects != null)
			{
				resolvedObjects.Clear();
				resolvedObjects = null;
			}
			if (references != null)
			{
				references.Clear();
				references = null;
			}
			resolver = null;
			root = null;
			currentDictionary = null;
			context = null;
			disposed = true;
		}

		/// <summary>
		/// One cross-reference row: an in-use or free entry with a byte offset, or a Compressed
		/// entry backed by an ElementRenderer.
		/// </summary>
		public class ObjectEntry
		{
			private long number;

			public int generation;

			private long offset;

			private ElementRenderer renderer;

			public ObjectResolver.EntryKind kind;

			private PdfWriter writer;

			/// <summary>
			/// For renderer entries the number starts at 0 and is fetched on first read through
			/// GetReference, which may allocate a new object number.
			/// </summary>
			internal long Length
			{
				get
				{
					if (number == 0L && renderer != null)
					{
						number = writer.GetReference((IPdfObject)renderer).ᜅ();
					}
					return number;
				}
			}

			internal long Offset
			{
				get
				{
					if (renderer != null)
					{
						return renderer.ᜮ(offset);
					}
					return offset;
				}
			}

			public ObjectEntry(long offset, ScalarElement reference)
			{
				if (ScalarElement.ᜆ(reference, (ScalarElement)null))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
				}
				this.offset = offset;
				generation = reference.ᜆ();
				number = reference.ᜅ();
				kind = ObjectResolver.EntryKind.InUse;
			}

			public ObjectEntry(long offset, ScalarElement reference, bool isFree)
				: this(offset, reference)
			{
				kind = isFree ? ObjectResolver.EntryKind.Free : ObjectResolver.EntryKind.InUse;
			}

			public ObjectEntry(PdfWriter writer, ElementRenderer renderer, ScalarElement reference)
			{
				this.writer = writer;
				this.renderer = renderer;
				// The reference value is kept in offset and passed through the renderer when
				// Offset is read; generation stays at its default of 0.
				offset = reference.ᜅ();
				kind = ObjectResolver.EntryKind.Compressed;
			}
		}
	}
}
