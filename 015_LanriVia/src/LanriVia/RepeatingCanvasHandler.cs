/*
 * Wraps a PDF dictionary that holds a page mode, a page layout, optional header and footer
 * dictionaries and a canvas content object, all tied to one PdfContext. A new instance seeds one
 * name entry and defaults the layout to OneColumn, while the loading constructor reads, resolves
 * and type-checks the existing entries into the fields. Header and Footer are created on first
 * access and registered with the document. WriteObject first writes the current mode and layout
 * back as name entries, adds header and footer references and a settings entry where needed, and
 * only then serializes.
 */
using System;

namespace LanriVia
{
	internal class RepeatingCanvasHandler : PdfDictionary
	{
		/// <summary>
		/// Stays at the enum's default value unless loaded data or the setter changes it.
		/// </summary>
		private PageModeKind pageMode;

		private PageLayoutKind pageLayout;

		private PdfDictionary header;

		private PdfDictionary footer;

		private PdfContext document;

		private XmlCanvasState canvasElement;

		public PdfContext Document
		{
			get
			{
				return document;
			}
		}

		public PageModeKind PageMode
		{
			get
			{
				return pageMode;
			}
			set
			{
				// The comparison only skips a redundant assignment, and nothing else happens on
				// change.
				if (pageMode != value)
				{
					pageMode = value;
				}
			}
		}

		public PageLayoutKind PageLayout
		{
			get
			{
				return pageLayout;
			}
			set
			{
				if (pageLayout != value)
				{
					pageLayout = value;
				}
			}
		}

		public PdfDictionary Header
		{
			get
			{
				// Created and passed to AddObject only once, so later reads return the same
				// registered dictionary. A header set by LoadEntries skips this step.
				if (header == null)
				{
					header = new PdfDictionary();
					document.AddObject(header);
				}
				return header;
			}
		}

		public PdfDictionary Footer
		{
			get
			{
				if (footer == null)
				{
					footer = new PdfDictionary();
					document.AddObject(footer);
				}
				return footer;
			}
		}

		/// <summary>
		/// Null unless the source dictionary had a content entry when it was loaded.
		/// </summary>
		internal XmlCanvasState CanvasElement
		{
			get
			{
				return canvasElement;
			}
		}

		public RepeatingCanvasHandler(PdfContext document)
		{
			// A null document is rejected here because the getters, loading and writing all
			// dereference it.
			if (document == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			this.document = document;
			// Only the layout gets an explicit default, and the mode keeps the enum's default.
			InitializeEntries();
			pageLayout = PageLayoutKind.OneColumn;
		}

		public RepeatingCanvasHandler(PdfContext document, PdfDictionary source)
			: base(source)
		{
			if (document == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			this.document = document;
			// No layout default is set here, so a missing layout entry leaves PageLayout at the
			// enum's default.
			LoadEntries();
		}

		public override void WriteObject(FilteredStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			// These updates must run before the base call so the serialized output carries the
			// current mode, layout and references. Each write overwrites the mode and layout
			// entries.
			UpdatePageEntries();
			UpdateReferences();
			base.WriteObject(writer);
		}

		private void InitializeEntries()
		{
			// The name is added only when the key is absent, so an existing value is kept.
			if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)))
			{
				TextElement name = CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), name);
			}
		}

		private void LoadEntries()
		{
			// The flag is true when the document reports that it is not loaded, and it is passed
			// to every ResolveObject call below.
			bool resolveFlag = document == null || !document.IsLoaded();

			IPdfObject value = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			if (value != null)
			{
				// The entry is resolved before its type is checked. A value of the wrong type
				// throws instead of being ignored.
				value = document.ResolveObject(value, resolveFlag);
				if (!(value is TextElement))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
				// The value goes through the setter. An unrecognized name becomes UseNone.
				PageMode = ParsePageMode(value as TextElement);
			}

			value = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			if (value != null)
			{
				value = document.ResolveObject(value, resolveFlag);
				if (!(value is TextElement))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
				PageLayout = ParsePageLayout(value as TextElement);
			}

			value = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			if (value != null)
			{
				value = document.ResolveObject(value, resolveFlag);
				if (!(value is PdfDictionary))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
				// The loaded dictionary is kept as it is and is not passed to AddObject again.
				header = value as PdfDictionary;
			}

			value = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			if (value != null)
			{
				value = document.ResolveObject(value, resolveFlag);
				if (!(value is PdfDictionary))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
				footer = value as PdfDictionary;
			}

			value = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			if (value != null)
			{
				value = document.ResolveObject(value, resolveFlag);
				if (!(value is ContentBase))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
				// The content object is wrapped, and the wrapper replaces the original in the
				// object table so later lookups of that object get the wrapper.
				canvasElement = new XmlCanvasState(value as ContentBase);
				document.GetObjectTable().Replace(value, canvasElement);
			}
		}

		private PageLayoutKind ParsePageLayout(TextElement element)
		{
			// The tests run in order and the first match wins. Text that matches none of them
			// falls back to OneColumn.
			string text = element.GetValue();
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
			{
				return PageLayoutKind.OneColumn;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
			{
				return PageLayoutKind.SinglePage;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
			{
				return PageLayoutKind.TwoColumnLeft;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
			{
				return PageLayoutKind.TwoColumnRight;
			}
			return PageLayoutKind.OneColumn;
		}

		private PageModeKind ParsePageMode(TextElement element)
		{
			// The tests run in order, and text matching none of them falls back to UseNone.
			string text = element.GetValue();
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8))
			{
				return PageModeKind.FullScreen;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8))
			{
				return PageModeKind.UseNone;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8))
			{
				return PageModeKind.UseOC;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8))
			{
				return PageModeKind.UseOutlines;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8))
			{
				return PageModeKind.UseThumbs;
			}
			if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8))
			{
				return PageModeKind.UseAttachments;
			}
			return PageModeKind.UseNone;
		}

		private void UpdatePageEntries()
		{
			// The enum value is turned into a name. On a new instance that was never changed, the
			// layout name for OneColumn is written.
			TextElement modeName = CreateName(PdfUtilities.EnumToString(PageMode));
			SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), modeName);
			TextElement layoutName = CreateName(PdfUtilities.EnumToString(PageLayout));
			SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), layoutName);
		}

		private void UpdateReferences()
		{
			// A reference is added only when its key is missing, so an existing reference is left
			// unchanged. The reference wraps the dictionary in a ContentElement.
			if (header != null && !ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
			{
				ContentElement reference = new ContentElement(header);
				SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), reference);
			}
			if (footer != null && !ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
			{
				ContentElement reference = new ContentElement(footer);
				SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), reference);
			}
			// AddSettingsEntry checks the same condition again, so calling it directly is also
			// harmless when the entry is null.
			if (document.GetSettings().GetEntry() != null)
			{
				AddSettingsEntry();
			}
		}

		private void AddSettingsEntry()
		{
			if (document.GetSettings().GetEntry() == null)
			{
				return;
			}
			TextElement name = CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			// Add is used here instead of the SetItem calls above. The as cast yields null if the
			// settings entry is not a PdfElementBase.
			Add(name, document.GetSettings().GetEntry() as PdfElementBase);
		}
	}
}
