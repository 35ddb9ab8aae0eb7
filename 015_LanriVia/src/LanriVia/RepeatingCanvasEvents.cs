/*
 * Holds a PDF dictionary of six repeating-canvas flags plus a page mode and a page layout, and
 * keeps it in step with a handler object. It can be built two ways: from a handler alone, where it
 * places a reference to itself in the handler, or from an existing dictionary plus a writer, where
 * it loads its fields from that dictionary's entries. Writing rebuilds every entry from the
 * current field values and then hands off to the base dictionary. Property setters queue this
 * object with the writer whenever a writer is present, while Margins and Alignment act on the
 * handler and queue the handler instead.
 */
using System;

namespace LanriVia
{
	internal class RepeatingCanvasEvents : PdfDictionary, IPageEvents
	{
		public override void WriteObject(FilteredStreamWriter writer)
		{
			// A null writer throws before any entry is rebuilt, so the dictionary is left
			// unchanged.
			if (writer == null)
			{
				throw new Exception("");
			}
			// Entries are rebuilt from the fields on each write, so property changes made after
			// construction show up in the output.
			this.WriteEntries();
			base.WriteObject(writer);
		}
		private void WriteEntries()
		{
			// Order here fixes the order of SetItem calls: the six flags first, then page mode,
			// then page layout.
			this.WriteHeaderEntry();
			this.WriteFooterEntry();
			this.WriteBackgroundEntry();
			this.WriteWatermarkEntry();
			this.WritePageNumbersEntry();
			this.WriteBorderEntry();
			this.WritePageModeEntry();
			this.WritePageLayoutEntry();
		}
		private void WriteHeaderEntry()
		{
			TextElement key = CreateName("");
			// Each flag is stored as a RepeatingCanvas built from the boolean, which ReadFlag
			// turns back into a bool through IsRepeating.
			RepeatingCanvas value = new RepeatingCanvas(this.HasHeader);
			this.SetItem(key, value);
		}
		private void WriteFooterEntry()
		{
			TextElement key = CreateName("");
			RepeatingCanvas value = new RepeatingCanvas(this.HasFooter);
			this.SetItem(key, value);
		}
		private void WriteWatermarkEntry()
		{
			TextElement key = CreateName("");
			RepeatingCanvas value = new RepeatingCanvas(this.HasWatermark);
			this.SetItem(key, value);
		}
		private void WriteBackgroundEntry()
		{
			TextElement key = CreateName("");
			RepeatingCanvas value = new RepeatingCanvas(this.HasBackground);
			this.SetItem(key, value);
		}
		private void WritePageNumbersEntry()
		{
			TextElement key = CreateName("");
			RepeatingCanvas value = new RepeatingCanvas(this.HasPageNumbers);
			this.SetItem(key, value);
		}
		private void WriteBorderEntry()
		{
			TextElement key = CreateName("");
			RepeatingCanvas value = new RepeatingCanvas(this.HasBorder);
			this.SetItem(key, value);
		}
		private void WritePageModeEntry()
		{
			TextElement key = CreateName("");
			// The enum member's name becomes the name text, so renaming a FullScreenExitKind
			// member changes what is written.
			TextElement value = CreateName(this.PageMode.ToString());
			this.SetItem(key, value);
		}
		private void WritePageLayoutEntry()
		{
			// LeftToRight writes no entry at all; ReadPageLayout falls back to LeftToRight when
			// nothing usable is found, so the default still reads back the same.
			if (this.PageLayout == ReadingOrderKind.LeftToRight)
			{
				return;
			}
			TextElement key = CreateName("");
			TextElement value = CreateName("");
			this.SetItem(key, value);
		}
		public RepeatingCanvasEvents(RepeatingCanvasHandler handler)
		{
			if (handler == null)
			{
				throw new Exception("");
			}
			// This path leaves pdfWriter null, so no setter on an object built this way queues
			// anything.
			this.handler = handler;
			this.SetCanvas(handler);
		}
		public RepeatingCanvasEvents(RepeatingCanvasHandler handler, PdfDictionary dictionary, PdfWriter pdfWriter) : base(dictionary)
		{
			if (handler == null)
			{
				throw new Exception("");
			}
			if (pdfWriter == null)
			{
				throw new Exception("");
			}
			this.handler = handler;
			// The writer must be assigned before ReadEntries, because every read helper goes
			// through it.
			this.pdfWriter = pdfWriter;
			this.ReadEntries();
		}
		public CanvasOptions Template
		{
			get
			{
				return this.template;
			}
			set
			{
				// The writer is queued on every assignment, even when the new value equals the old
				// one.
				if (this.template != value)
				{
					this.template = value;
				}
				// Template is not part of WriteEntries or ReadEntries, so it never reaches or
				// comes from the dictionary.
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public bool HasHeader
		{
			get
			{
				return this.hasHeader;
			}
			set
			{
				if (this.hasHeader != value)
				{
					this.hasHeader = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		/// <summary>
		/// Like Template, PageIndex is kept only in memory and is not written as an entry.
		/// </summary>
		public int PageIndex
		{
			get
			{
				return this.pageIndex;
			}
			set
			{
				if (this.pageIndex != value)
				{
					this.pageIndex = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public bool HasFooter
		{
			get
			{
				return this.hasFooter;
			}
			set
			{
				if (this.hasFooter != value)
				{
					this.hasFooter = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public bool HasBackground
		{
			get
			{
				return this.hasBackground;
			}
			set
			{
				if (this.hasBackground != value)
				{
					this.hasBackground = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public bool HasWatermark
		{
			get
			{
				return this.hasWatermark;
			}
			set
			{
				if (this.hasWatermark != value)
				{
					this.hasWatermark = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public bool HasPageNumbers
		{
			get
			{
				return this.hasPageNumbers;
			}
			set
			{
				if (this.hasPageNumbers != value)
				{
					this.hasPageNumbers = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public bool HasBorder
		{
			get
			{
				return this.hasBorder;
			}
			set
			{
				if (this.hasBorder != value)
				{
					this.hasBorder = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public FullScreenExitKind PageMode
		{
			get
			{
				return this.pageMode;
			}
			set
			{
				if (this.pageMode != value)
				{
					this.pageMode = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		public ReadingOrderKind PageLayout
		{
			get
			{
				return this.pageLayout;
			}
			set
			{
				if (this.pageLayout != value)
				{
					this.pageLayout = value;
				}
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this);
				}
			}
		}
		/// <summary>
		/// Backed by the handler rather than a field here, so its value is shared with anything
		/// else that uses the same handler.
		/// </summary>
		public PageModeKind Margins
		{
			get
			{
				return this.handler.PageMode;
			}
			set
			{
				this.handler.PageMode = value;
				if (this.pdfWriter != null)
				{
					// The handler, not this object, is queued, since the changed value lives in
					// the handler's own dictionary.
					this.pdfWriter.QueueObject(this.handler);
				}
			}
		}
		public PageLayoutKind Alignment
		{
			get
			{
				return this.handler.PageLayout;
			}
			set
			{
				this.handler.PageLayout = value;
				if (this.pdfWriter != null)
				{
					this.pdfWriter.QueueObject(this.handler);
				}
			}
		}
		/// <summary>
		/// A null handler is ignored, which is why the first constructor checks for null beforehand
		/// and throws instead.
		/// </summary>
		public void SetCanvas(RepeatingCanvasHandler handler)
		{
			if (handler != null)
			{
				// The handler gets a reference to this object rather than a copy of its entries,
				// so later writes of this dictionary are what it points to.
				ContentElement reference = new ContentElement(this);
				handler.SetValue("", reference);
			}
		}
		private void ReadEntries()
		{
			// Every field starts from a default when its entry is absent or of an unexpected type:
			// false for flags, UseNone for page mode and LeftToRight for layout.
			this.hasHeader = this.ReadFlag(GetItem(""));
			this.hasFooter = this.ReadFlag(GetItem(""));
			this.hasBackground = this.ReadFlag(GetItem(""));
			this.hasWatermark = this.ReadFlag(GetItem(""));
			this.hasPageNumbers = this.ReadFlag(GetItem(""));
			this.hasBorder = this.ReadFlag(GetItem(""));
			this.pageMode = this.ReadPageMode(GetItem(""));
			this.pageLayout = this.ReadPageLayout(GetItem(""));
		}
		private bool ReadFlag(IPdfObject item)
		{
			// The stored item is passed through the writer's WriteObject; any result that is not a
			// RepeatingCanvas, including null, counts as false.
			RepeatingCanvas flag = this.pdfWriter.WriteObject(item) as RepeatingCanvas;
			if (flag == null)
			{
				return false;
			}
			return flag.IsRepeating();
		}
		private FullScreenExitKind ReadPageMode(IPdfObject item)
		{
			// Both a missing entry and an unmatched name fall through to UseNone, so an unknown
			// value cannot be told apart from an explicit UseNone.
			FullScreenExitKind result = FullScreenExitKind.UseNone;
			TextElement name = this.pdfWriter.WriteObject(item) as TextElement;
			if (TextElement.NotEquals(name, null))
			{
				string a = name.GetText();
				if (a == "ᜂ")
				{
					result = FullScreenExitKind.UseNone;
				}
				else if (a == "ᜃ")
				{
					result = FullScreenExitKind.UseThumbs;
				}
				else if (a == "ᜄ")
				{
					result = FullScreenExitKind.UseOutlines;
				}
				else if (a == "ᜅ")
				{
					result = FullScreenExitKind.UseOC;
				}
			}
			return result;
		}
		private ReadingOrderKind ReadPageLayout(IPdfObject item)
		{
			// Only two names are matched here; any other name leaves LeftToRight in place.
			ReadingOrderKind result = ReadingOrderKind.LeftToRight;
			TextElement name = this.pdfWriter.WriteObject(item) as TextElement;
			if (TextElement.NotEquals(name, null))
			{
				string a = name.GetText();
				if (a == "ᜁ")
				{
					result = ReadingOrderKind.RightToLeft;
				}
				else if (a == "ᜂ")
				{
					result = ReadingOrderKind.LeftToRight;
				}
			}
			return result;
		}
		private CanvasOptions template;
		private bool hasHeader;
		private bool hasFooter;
		private bool hasBackground;
		private bool hasWatermark;
		private bool hasPageNumbers;
		private bool hasBorder;
		private FullScreenExitKind pageMode;
		private ReadingOrderKind pageLayout;
		/// <summary>
		/// Set only through PageIndex and never written to or read from the dictionary.
		/// </summary>
		private int pageIndex;
		/// <summary>
		/// Never null after either constructor, because both throw first if the handler is null.
		/// </summary>
		private RepeatingCanvasHandler handler;
		/// <summary>
		/// Null when built from the handler alone; the setters use it to decide whether to queue,
		/// and the read helpers need it.
		/// </summary>
		private PdfWriter pdfWriter;
	}
}
