/*
 * Describes one of a fixed set of built-in CJK fonts as a Type0 PDF font, taking its names and
 * metrics from a static table of 28 FontEntry objects that BuildFontTable builds once.
 * Constructing with a FontStreamSource maps the id to a table slot and keeps a clone of that
 * entry. The slot is a group base of 0, 4, ... 24, plus 1 if the id's text contains "Mincho" and
 * plus 2 if it contains "Sung". WriteObject first builds the CIDFontType2 descendant dictionary
 * from that entry and stores it in descendantFonts, then hands off to the base writer.
 * AddFontEntries stores the CMap name and that descendant list as items, so it needs
 * PrepareDescendantFont to have run first.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal class CjkFont : FontBase
    {
        #region Private fields

        /// <summary>
        /// Set only by the FontStreamSource constructor; the parameterless constructor leaves it at
        /// the enum default.
        /// </summary>
        private FontStreamSource fontId;

        /// <summary>
        /// Shared by every instance and built once when the class is initialized; instances read it
        /// only through InitializeEntries, which clones the chosen entry.
        /// </summary>
        private static FontEntry[] fontTable = BuildFontTable();

        /// <summary>
        /// Null until BuildDescendantFont assigns it, and replaced with a fresh one-element list on
        /// each call.
        /// </summary>
        private ElementList descendantFonts;

        /// <summary>
        /// Null after the parameterless constructor until InitializeEntries runs, so any method
        /// that reads the entry fails before then.
        /// </summary>
        private FontEntry fontEntry;

        #endregion

        #region Private properties

        public FontStreamSource GetFontId()
        {
            return fontId;
        }

        private PageRegion GetDescriptor()
        {
            return fontEntry.GetDescriptor();
        }

        /// <summary>
        /// Tests the enum value's text, so HeiseiMinchoW3 matches and adds 1 to the table index.
        /// </summary>
        private bool IsMinchoVariant()
        {
            return (fontId.ToString().IndexOf("Mincho") != -1);
        }

        /// <summary>
        /// Matches MonotypeSungLight but not SinoTypeSongLight, whose text contains "Song" rather
        /// than "Sung".
        /// </summary>
        private bool IsSungVariant()
        {
            return (fontId.ToString().IndexOf("Sung") != -1);
        }

        /// <summary>
        /// Each of these index getters adds the same 0 to 3 offset to its own group base, which
        /// selects one of the four entries in that group.
        /// </summary>
        private int GetHeiseiKakuGothicIndex()
        {
            int index = 0;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        private int GetHeiseiMinchoIndex()
        {
            int index = 4;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        private int GetHanyangGothicIndex()
        {
            int index = 8;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        private int GetHanyangShinMyeongJoIndex()
        {
            int index = 12;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        private int GetMonotypeHeiIndex()
        {
            int index = 16;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        private int GetMonotypeSungIndex()
        {
            int index = 20;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        private int GetSinoTypeSongIndex()
        {
            int index = 24;
            if (IsMinchoVariant())
                index += 1;
            if (IsSungVariant())
                index += 2;
            return index;
        }

        /// <summary>
        /// Worked example: HeiseiMinchoW3 gives 4 + 1 = 5, MonotypeSungLight gives 20 + 2 = 22 and
        /// SinoTypeSongLight gives 24. Any other id yields -1, and indexing fontTable with -1
        /// throws IndexOutOfRangeException.
        /// </summary>
        private int GetFontTableIndex()
        {
            switch (GetFontId())
            {
                case FontStreamSource.HeiseiKakuGothicW5:
                    return GetHeiseiKakuGothicIndex();

                case FontStreamSource.HeiseiMinchoW3:
                    return GetHeiseiMinchoIndex();

                case FontStreamSource.HanyangSystemsGothicMedium:
                    return GetHanyangGothicIndex();

                case FontStreamSource.HanyangSystemsShinMyeongJoMedium:
                    return GetHanyangShinMyeongJoIndex();

                case FontStreamSource.MonotypeHeiMedium:
                    return GetMonotypeHeiIndex();

                case FontStreamSource.MonotypeSungLight:
                    return GetMonotypeSungIndex();

                case FontStreamSource.SinoTypeSongLight:
                    return GetSinoTypeSongIndex();

                default:
                    return -1;
            }
        }

        private string GetCMapName()
        {
            return fontEntry.GetCMapName();
        }

        private ElementList GetDescendantFonts()
        {
            return descendantFonts;
        }
        #endregion

        #region "Public properties"

        public override string GetFamilyName()
        {
            return PdfUtilities.EnumToString(GetFontId());
        }

        /// <summary>
        /// Equality in IsSameFont and the BaseFont name written in BuildDescendantFont both come
        /// from this descriptor text.
        /// </summary>
        public override string GetResourceName()
        {
            return fontEntry.GetDescriptor().Text();
        }

        #endregion

        #region "Public methods"

        /// <summary>
        /// ApplyDescendantFonts throws if descendantFonts is still null, so PrepareDescendantFont,
        /// the only path that assigns it, must run before this.
        /// </summary>
        protected override void AddFontEntries()
        {
            base.AddFontEntries();
            ApplyCMapName(GetCMapName());
            ApplyDescendantFonts(GetDescendantFonts());
        }

        public override void WriteObject(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception("The argument cannot be null");

            // Builds the descendant dictionary and fills the descriptor before the base writer
            // runs, so both exist by the time the base class writes.
            PrepareDescendantFont();

            base.WriteObject(writer);
        }

        /// <summary>
        /// Compares only resource names, so two instances with different sizes but the same
        /// descriptor text count as the same font.
        /// </summary>
        public override bool IsSameFont(FontBase other)
        {
            if (other == null)
                return false;

            return (GetResourceName() == other.GetResourceName());
        }

        protected internal override float GetAscent()
        {
            return 0;
        }

        protected internal override float GetDescent()
        {
            return 0;
        }

        protected internal override float GetSpaceWidth()
        {
            return 0;
        }

        /// <summary>
        /// Gets the width of the specified char.
        /// </summary>
        public override float GetCharWidth(char ch)
        {
            // Every char below 256 gets width 6 and every other char gets 12, for example 'A' (65)
            // gives 6 and U+3042 gives 12.
            if (ch >= 256) 
            return 12;
            return 6;
        }

        public override float GetLineHeight()
        {
            // Line height equals the font size itself.
            return Size();
        }

        public override int[] GetWidths()
        {
            return new int[0];
        }
        #endregion

        #region Other methods

        /// <summary>
        /// The context argument is not used; the copy comes entirely from CloneCore.
        /// </summary>
        public override TextFont Clone2(PdfContext context)
        {
            return CloneCore();
        }

        /// <summary>
        /// Copies only the id and the size; the constructor picks a new table entry, and
        /// descendantFonts is rebuilt on the next write.
        /// </summary>
        public override TextFont CloneCore()
        {
            CjkFont font = new CjkFont(GetFontId());
            font.SetSize(this.Size());
            return font;
        }   

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves fontId and fontEntry unset; InitializeEntries is internal, so it can be called
        /// after fontId has been set some other way.
        /// </summary>
        public CjkFont()
        {
        }

        public CjkFont(FontStreamSource fontId)
            : this()
        {
            this.fontId = fontId;

            InitializeEntries();
        }

        internal void InitializeEntries()
        {
            this.SetKind(FontSubtype.Type0);
            this.SetEncoding(CMapEncoding.Unknown);

            // Clones the static entry so that later changes, such as the descriptor content set in
            // PrepareDescendantFont, go to this copy rather than the shared table object; if Clone
            // returns something other than a FontEntry, the `as` cast yields null.
            fontEntry = fontTable[GetFontTableIndex()].Clone() as FontEntry;
        }
        #endregion

        /// <summary>
        /// Several entries receive the same family, name, system info and metrics objects, so
        /// whether they share state depends on how FontEntry and PageRegion store them.
        /// </summary>
        private static FontEntry[] BuildFontTable() 
        {
            ElementList gothicFamily = ElementList.Parse("Hiragino Kaku Gothic Std, BdOaqult");
            NamedItemList gothicNames = new NamedItemList("HeiseiKakuGo-W5");
            CidFontInfo gothicSystemInfo = new CidFontInfo("Adobe", "Japan1", 2);
            System.Drawing.Rectangle[] gothicBounds = new System.Drawing.Rectangle[3] {
                new System.Drawing.Rectangle(-92, -250, 1102, 1172),
                new System.Drawing.Rectangle(-92, -250, 1102, 1932),
                new System.Drawing.Rectangle(-123, -257, 1124, 1167)
            };
            int[] gothicMetrics = new int[11] { 0, 875, -125, 250, 718, 500, 93, 93, 689, 1000, 500 };
            int[] gothicAltMetrics = new int[11] { 0, 857, -143, 250, 718, 500, 93, 93, 702, 1000, 500 };
            ElementList minchoFamily = ElementList.Parse("Ryumin-Light");
            NamedItemList minchoNames = new NamedItemList("HeiseiMin-W3");
            CidFontInfo minchoSystemInfo = new CidFontInfo("Adobe", "Japan1", 1);
            System.Drawing.Rectangle[] minchoBounds = {
                new System.Drawing.Rectangle(-6, -145, 1009, 1025),
                new System.Drawing.Rectangle(0, -148, 1001, 1028)
            };
            int[] sharedMetrics = { 0, 880, -120, 250, 880, 616, 93, 93, 1000, 1000, 500 };
            ElementList heiFamily = ElementList.Parse("MHei-Medium");
            CidFontInfo heiSystemInfo = new CidFontInfo("Monotype", "Japan1", 0);
            System.Drawing.Rectangle[] heiBounds = new System.Drawing.Rectangle[2] {
                new System.Drawing.Rectangle(-45, -250, 1060, 1137),
                new System.Drawing.Rectangle(-160, -249, 1175, 1137)
            };
            ElementList sungFamily = ElementList.Parse("MSung-Light");
            CidFontInfo sungSystemInfo = new CidFontInfo("Monotype", "Japan1", 2);
            System.Drawing.Rectangle sungBounds = new System.Drawing.Rectangle(-25, -254, 1025, 1134);

            // The 28 slots form seven groups of four, matching the bases 0 to 24 used by the index
            // getters; each group holds the entries its ids can reach with offsets 0 to 3.
            return new FontEntry[28] { 
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 4, gothicBounds[0], gothicMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 4, gothicBounds[0], gothicMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 4, gothicBounds[1], gothicMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 4, gothicBounds[0], gothicMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 6, gothicBounds[2], gothicAltMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 6, gothicBounds[2], gothicAltMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 6, gothicBounds[2], gothicAltMetrics)),
                new FontEntry("", gothicFamily, gothicNames, gothicSystemInfo, new PageRegion("", 6, gothicBounds[2], gothicAltMetrics)),

                new FontEntry("", minchoFamily, minchoNames, minchoSystemInfo, new PageRegion("", 4, minchoBounds[0], sharedMetrics)),
                new FontEntry("", minchoFamily, minchoNames, minchoSystemInfo, new PageRegion("", 4, minchoBounds[0], sharedMetrics)),
                new FontEntry("", minchoFamily, minchoNames, minchoSystemInfo, new PageRegion("", 4, minchoBounds[0], sharedMetrics)),
                new FontEntry("", minchoFamily, minchoNames, minchoSystemInfo, new PageRegion("", 4, minchoBounds[0], sharedMetrics)),
                new FontEntry("", minchoFamily, gothicNames, minchoSystemInfo, new PageRegion("", 6, minchoBounds[1], sharedMetrics)),
                new FontEntry("", minchoFamily, gothicNames, minchoSystemInfo, new PageRegion("", 6, minchoBounds[1], sharedMetrics)),
                new FontEntry("", minchoFamily, gothicNames, minchoSystemInfo, new PageRegion("", 6, minchoBounds[1], sharedMetrics)),
                new FontEntry("", minchoFamily, gothicNames, minchoSystemInfo, new PageRegion("", 6, minchoBounds[1], sharedMetrics)),

                new FontEntry("", heiFamily, minchoNames, heiSystemInfo, new PageRegion("", 4, heiBounds[0], sharedMetrics)),
                new FontEntry("", heiFamily, minchoNames, heiSystemInfo, new PageRegion("", 4, heiBounds[0], sharedMetrics)),
                new FontEntry("", heiFamily, minchoNames, heiSystemInfo, new PageRegion("", 4, heiBounds[0], sharedMetrics)),
                new FontEntry("", heiFamily, minchoNames, heiSystemInfo, new PageRegion("", 4, heiBounds[0], sharedMetrics)),
                new FontEntry("", heiFamily, gothicNames, heiSystemInfo, new PageRegion("", 6, heiBounds[1], sharedMetrics)),
                new FontEntry("", heiFamily, gothicNames, heiSystemInfo, new PageRegion("", 6, heiBounds[1], sharedMetrics)),
                new FontEntry("", heiFamily, gothicNames, heiSystemInfo, new PageRegion("", 6, heiBounds[1], sharedMetrics)),
                new FontEntry("", heiFamily, gothicNames, heiSystemInfo, new PageRegion("", 6, heiBounds[1], sharedMetrics)),

                new FontEntry("", sungFamily, gothicNames, sungSystemInfo, new PageRegion("", 6, sungBounds, sharedMetrics)),
                new FontEntry("", sungFamily, gothicNames, sungSystemInfo, new PageRegion("", 6, sungBounds, sharedMetrics)),
                new FontEntry("", sungFamily, gothicNames, sungSystemInfo, new PageRegion("", 6, sungBounds, sharedMetrics)),
                new FontEntry("", sungFamily, gothicNames, sungSystemInfo, new PageRegion("", 6, sungBounds, sharedMetrics))
            };
        }

        /// <summary>
        /// GetDescriptor is read twice: once to build the descendant dictionary and again to set
        /// its content to the entry's name list.
        /// </summary>
        private void PrepareDescendantFont()
        {
            this.BuildDescendantFont(GetDescriptor());

            GetDescriptor().Content(fontEntry.GetNameList());
        }

        private void BuildDescendantFont(PageRegion descriptor)
        {
            // Guards against an entry without a descriptor before any dictionary is built.
            if (descriptor == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            
            PdfFontDict fontDict = new PdfFontDict();
            
            // The Set overloads are picked by argument type, so each call fills a different field
            // of the dictionary.
            fontDict.Set(FontFlags.CIDFontType2);
            fontDict.Set(this.GetResourceName());
            fontDict.Set(descriptor);

            // Copies registry, ordering and supplement into a new CidFontInfo instead of passing
            // the entry's own instance to the dictionary.
            CidFontInfo systemInfo = new CidFontInfo();
            systemInfo.SetRegistry(fontEntry.GetSystemInfo().GetRegistry());
            systemInfo.SetOrdering(fontEntry.GetSystemInfo().GetOrdering());
            systemInfo.SetSupplement(fontEntry.GetSystemInfo().GetSupplement());

            fontDict.Set(systemInfo);
            fontDict.Set(1000);

            fontDict.Set(fontEntry.GetWidthArray());

            FontInfo fontInfo = new FontInfo();

            fontInfo.SetBaseFont(this.GetResourceName());

            // Wraps the single dictionary in a list and keeps it in descendantFonts, which is what
            // AddFontEntries later reads.
            ElementList fonts = new ElementList();
            fonts.Add(new ContentElement(fontDict));
            descendantFonts = fonts;

            fontInfo.SetDescendantFonts(fonts);
            fontInfo.SetEncoding(fontEntry.GetCMapName());
            fontInfo.SetBaseFont(this.GetResourceName());
        }

        /// <summary>
        /// Wraps the CMap name in a TextElement and stores it with SetItem under the key that
        /// DecodeString returns.
        /// </summary>
        private void ApplyCMapName(string cmapName)
        {
            TextElement element = new TextElement(cmapName);

            SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), element);
        }

        /// <summary>
        /// Rejects a null list with an exception instead of storing it, which surfaces a call made
        /// before PrepareDescendantFont.
        /// </summary>
        private void ApplyDescendantFonts(ElementList fonts)
        {
            if (fonts == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), fonts);
        }
    }
}
