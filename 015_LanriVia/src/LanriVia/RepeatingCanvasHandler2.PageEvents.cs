/*
 * Picks a rendering mode for a form field from entries in its page canvas dictionary, then binds
 * the content-position, exit, cache, content-state and value delegates that go with that mode.
 * Later calls read that choice back. ValidatePageEntries and the final override in RunStateMachine
 * both branch on GetMode(). HandlePageEvent serializes the canvas dictionary to a writer.
 * ProcessPageElements validates the field, detaches and re-attaches it, and appends transformed
 * content under a fresh name to each canvas entry's parent. pageCanvas, objectResolver and
 * documentRoot are shared by all of these steps.
 */
using System;

namespace LanriVia
{
    internal partial class RepeatingCanvasHandler2 : NativeFormField, IPageEventHandler, IDisposable, IPdfObject, IPageWriter
    {
        /// <summary>
        /// Finds the mode name by trying, in order: a decoded entry in pageCanvas, the text of
        /// cachedPage, and finally a LoadPage lookup. The last is tried only when no name was found
        /// and the pageCanvas entry is absent.
        /// </summary>
        private void RunStateMachine()
        {
            IPdfObject entry = pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            string modeName = null;
            if (entry != null)
            {
                modeName = (objectResolver.WriteObject(entry) as TextElement).GetText();
            }
            else if (TextElement.NotEquals(cachedPage, null))
            {
                modeName = cachedPage.GetText();
            }

            if (modeName == null && pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)) == null)
            {
                entry = LoadPage(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                if (entry != null)
                {
                    modeName = (objectResolver.WriteObject(entry) as TextElement).GetText();
                }
            }

            // The integer read here, from the entry or else from fallbackEntry, is the bit set
            // tested by the branches below.
            IPdfObject counterEntry = pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            if (counterEntry != null)
            {
                counter = (int)(objectResolver.WriteObject(counterEntry) as IntegerElement).GetValue();
            }
            else
            {
                counter = (int)fallbackEntry.GetValue();
            }

            // These are defaults for every mode. The Referenced paths replace both with
            // GetDefaultValue.
            valueFactory = new ContentKind(ReadResolvedValue);
            fallbackFactory = new ContentKind(ResolveValue);

            if (modeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0))
            {
                currentMode = RenderMode.Text;
                contentPosition = new ObjectAction(WriteStringElement);
                exitAction = new ObjectAction(WriteStringValue);
                cacheState = new CacheState(ResetTextLayout);
                contentState = new ContentState(BuildElement);
            }
            else if (modeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0))
            {
                // Bit 131072 chooses between Single and Multiple. For example, counter 0 gives
                // Single with BuildContentStream, and counter 131072 gives Multiple with
                // BuildElement.
                if ((counter & 131072) == 0)
                {
                    currentMode = RenderMode.Single;
                    contentState = new ContentState(BuildContentStream);
                }
                else
                {
                    currentMode = RenderMode.Multiple;
                    contentState = new ContentState(BuildElement);
                }
                contentPosition = new ObjectAction(SetValue);
                exitAction = new ObjectAction(WriteContent);
                cacheState = new CacheState(ResetLayout);
            }
            else if (modeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0))
            {
                // Bit 65536 is checked before bit 32768, so counter 98304 (65536 + 32768) gives
                // Stretched, not Tiled. Tiled is also chosen without bit 32768 when both decoded
                // canvas entries are present.
                if ((counter & 65536) != 0)
                {
                    currentMode = RenderMode.Stretched;
                    contentPosition = new ObjectAction(ResetState);
                    exitAction = new ObjectAction(ResetState);
                    cacheState = new CacheState(ResetLayout);
                }
                else if ((counter & 32768) != 0
                    || (pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)) != null
                        && pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)) != null))
                {
                    currentMode = RenderMode.Tiled;
                    contentPosition = new ObjectAction(WriteEnumerated);
                    exitAction = new ObjectAction(WriteSequence);
                    cacheState = new CacheState(RenderPageElements);
                }
                else
                {
                    currentMode = RenderMode.Simple;
                    contentPosition = new ObjectAction(WriteDuplicated);
                    exitAction = new ObjectAction(WriteSingle);
                    cacheState = new CacheState(ResetLayout);
                }
                // All three sub-modes of this branch share the same content state.
                contentState = new ContentState(ResolveDefaultState);
            }
            else if (modeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0))
            {
                currentMode = RenderMode.Custom;
                contentPosition = new ObjectAction(WriteUnsupported);
                valueFactory = new ContentKind(ReadResolvedValue);
                exitAction = new ObjectAction(WriteUnsupported);
                fallbackFactory = new ContentKind(ResolveValue);
                cacheState = new CacheState(ResetLayout);
                contentState = new ContentState(ResolveDefaultState);
            }
            else if (pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)) != null)
            {
                currentMode = RenderMode.Referenced;
                contentPosition = new ObjectAction(WriteDefault);
                valueFactory = new ContentKind(GetDefaultValue);
                exitAction = new ObjectAction(WriteDefault);
                fallbackFactory = new ContentKind(GetDefaultValue);
                contentState = new ContentState(ResolveDefaultState);
            }
            else
            {
                // Any other case throws, with the unmatched name (possibly null) placed between
                // two decoded message parts.
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0) + modeName + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }

            // Runs after every branch: any non-Tiled mode becomes Referenced when the entry is
            // present. contentState and cacheState keep whatever was set above.
            if (GetMode() != RenderMode.Tiled && pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)) != null)
            {
                currentMode = RenderMode.Referenced;
                contentPosition = new ObjectAction(WriteDefault);
                valueFactory = new ContentKind(GetDefaultValue);
                exitAction = new ObjectAction(WriteDefault);
                fallbackFactory = new ContentKind(GetDefaultValue);
            }
        }

        /// <summary>
        /// Stores ReadState() as an integer only when it differs from Default, so a default state
        /// leaves the dictionary untouched before it is written out.
        /// </summary>
        private void HandlePageEvent(FilteredStreamWriter writer)
        {
            if (ReadState() != AlignmentKind.Default)
            {
                pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new IntegerElement((int)ReadState()));
            }
            pageCanvas.WriteObject(writer);
        }

        /// <summary>
        /// Order matters here. Validation throws before anything changes, the field is detached and
        /// re-attached before rendering, and per-entry content is appended last.
        /// </summary>
        private void ProcessPageElements()
        {
            if (!ValidatePageEntries())
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }

            ContentElement reference = new ContentElement(pageCanvas);
            ResolvePageReference(reference);
            RenderRepeatingCanvases(reference);

            // A null array means nothing is appended, though rendering above has already run.
            CanvasEntry[] entries = GetCanvasEntries();
            if (entries == null)
            {
                return;
            }

            for (int i = 0; i < entries.Length; i++)
            {
                CanvasEntry entry = entries[i];
                // Each entry's parent is resolved to a dictionary whose content stream receives
                // the drawing. The returned name then registers the entry in that same dictionary.
                PdfDictionary parent = objectResolver.WriteObject(entry.Parent) as PdfDictionary;
                ContentBase content = documentRoot.GetContentStream(parent);
                string name = WriteElementContent(content, entry);
                AddElementToDictionary(parent, name, entry);
            }
        }

        /// <summary>
        /// Maps the inner rectangle onto the outer one. For example, outer 200x100 at (10,20) with
        /// inner 100x50 gives translate (10,20) and scale (2,2). The transform text and the new
        /// name are wrapped in decoded fragments.
        /// </summary>
        private string WriteElementContent(ContentBase content, CanvasEntry entry)
        {
            Transform transform = new Transform();
            transform.Translate(entry.OuterRect.X, entry.OuterRect.Y);
            transform.Scale(entry.OuterRect.Width / entry.InnerRect.Width, entry.OuterRect.Height / entry.InnerRect.Height);
            content.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            content.Write(transform.ToString() + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            content.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            // The name is created once, so the value written into the stream is the same value
            // returned for the dictionary entry.
            string name = CreateUniqueId();
            content.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10) + name + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            content.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            content.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            return name;
        }

        private string CreateUniqueId()
        {
            // Guid.ToString() with no format gives 36 characters: 32 hex digits in hyphenated
            // groups.
            Guid id = Guid.NewGuid();
            return id.ToString();
        }

        private bool ValidatePageEntries()
        {
            // The non-short-circuit & evaluates every check, and one failure makes the result
            // false. The first check passes either through the key or when the field is already
            // referenced.
            bool valid = true;
            valid = valid & (pageCanvas.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)) || TryLayoutPage());

            // In Tiled mode, every loaded element must carry the key. If LoadElements() returns
            // null, only the first check decides the result.
            if (GetMode() == RenderMode.Tiled)
            {
                if (LoadElements() != null)
                {
                    int count = LoadElements().Count;
                    for (int i = 0; i < count; i++)
                    {
                        valid &= (elements.ElementAt(i) as PdfItem).HasEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                    }
                }
            }
            else
            {
                // Outside Tiled mode, the key must be present on pageCanvas itself. So
                // TryLayoutPage alone cannot make the result true here.
                valid &= pageCanvas.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            return valid;
        }

        private bool TryLayoutPage()
        {
            // True when documentRoot already holds a reference wrapping this field.
            return documentRoot.ContainsReference(new ContentElement(this));
        }

        private void ResolvePageReference(ContentElement reference)
        {
            // The decoded key is looked up twice: first on pageCanvas to reach a parent
            // dictionary, then inside that dictionary to reach a list. The reference is removed
            // only if listed, and the dictionary is then queued for output.
            if (pageCanvas.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)))
            {
                IPdfObject item = pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                PdfDictionary dictionary = objectResolver.WriteObject(item) as PdfDictionary;
                item = dictionary.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                ElementList list = objectResolver.WriteObject(item) as ElementList;
                if (list.Contains(reference))
                {
                    list.Remove(reference);
                }
                objectResolver.QueueObject(dictionary);
            }
            // Runs whether or not the key existed, so the field is always attached to the root's
            // elements.
            documentRoot.Elements().Attach(this);
        }
    }
}
