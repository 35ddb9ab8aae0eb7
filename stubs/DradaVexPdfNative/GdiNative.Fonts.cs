// Stand-in for the gdi32/user32 device-context, font-selection, font-data and font-metric functions the
// font code calls through GdiNative (GetDC, CreateCompatibleDC, SelectObject, GetFontData,
// GetOutlineTextMetrics, GetCharWidth, GetCharABCWidths, GetTextExtentPoint).
// Under Mono a font handle (Font.ToHfont) is the GDI+ font itself: the stand-in reads its family, size and
// style through the GDI+ flat API, reads the font file fontconfig (fc-match) names for it, takes the vertical
// metrics from the file's tables and measures the characters with System.Drawing. A device context is a
// number that remembers the selected font.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia
{
    internal static partial class GdiNative
    {
        private const uint GdiError = uint.MaxValue;

        private static readonly Dictionary<IntPtr, IntPtr> selectedObjects = new Dictionary<IntPtr, IntPtr>();

        private static readonly Dictionary<string, byte[]> fontFiles = new Dictionary<string, byte[]>();

        private static long nextContext = 0x10000;

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetFamily(IntPtr font, out IntPtr family);

        [DllImport("gdiplus.dll", CharSet = CharSet.Unicode)]
        private static extern int GdipGetFamilyName(IntPtr family, StringBuilder name, int language);

        [DllImport("gdiplus.dll")]
        private static extern int GdipDeleteFontFamily(IntPtr family);

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetFontSize(IntPtr font, out float size);

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetFontStyle(IntPtr font, out int style);

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetFontUnit(IntPtr font, out int unit);

        /// <summary>
        /// The window is not read: each call makes a new context number with nothing selected,
        /// where gdi32 gives the device context of that window.
        /// </summary>
        public static IntPtr GetDC(IntPtr window)
        {
            return NewContext();
        }

        /// <summary>
        /// Always returns 1, even for a context this class never made, where gdi32 returns 0 when
        /// the context is not released.
        /// </summary>
        public static int ReleaseDC(IntPtr window, IntPtr dc)
        {
            lock (selectedObjects)
            {
                selectedObjects.Remove(dc);
            }
            return 1;
        }

        public static IntPtr CreateCompatibleDC(IntPtr dc)
        {
            return NewContext();
        }

        public static bool DeleteDC(IntPtr dc)
        {
            return ReleaseDC(IntPtr.Zero, dc) == 1;
        }

        /// <summary>Selects the object into the context and returns the one selected before</summary>
        public static IntPtr SelectObject(IntPtr dc, IntPtr handle)
        {
            // Any handle is accepted without a check. The first selection into a new context
            // returns IntPtr.Zero, where gdi32 returns the default object a fresh context already
            // holds and fails on a handle that is not a GDI object.
            lock (selectedObjects)
            {
                IntPtr previous;
                selectedObjects.TryGetValue(dc, out previous);
                selectedObjects[dc] = handle;
                return previous;
            }
        }

        /// <summary>A font handle belongs to its System.Drawing font, which frees it</summary>
        public static bool DeleteObject(IntPtr handle)
        {
            // Nothing is destroyed; true means only that the handle is not zero, where gdi32
            // deletes the object.
            return handle != IntPtr.Zero;
        }

        /// <summary>
        /// Copies the whole font file (table 0) or one of its tables (the tag's four letters, first letter in
        /// the low byte) from the given offset; with no buffer it returns the size. GDI_ERROR when there is none.
        /// </summary>
        public static uint GetFontData(IntPtr dc, uint table, uint offset, byte[] buffer, uint size)
        {
            SelectedFont font = GetSelectedFont(dc);
            byte[] file = font == null ? null : font.File;
            if (file == null)
            {
                return GdiError;
            }
            int start = 0;
            int length = file.Length;
            if (table != 0)
            {
                int record = FindTable(file, table);
                if (record < 0)
                {
                    return GdiError;
                }
                start = (int)ReadUInt32(file, record + 8);
                length = (int)ReadUInt32(file, record + 12);
            }
            if (offset > length)
            {
                return GdiError;
            }
            int available = length - (int)offset;
            if (buffer == null || size == 0)
            {
                return (uint)available;
            }
            int count = Math.Min(available, (int)Math.Min(size, (uint)buffer.Length));
            Array.Copy(file, start + (int)offset, buffer, 0, count);
            return (uint)count;
        }

        public static int GetOutlineTextMetrics(IntPtr dc, int size, ref FontMetricsBlock metrics)
        {
            SelectedFont font = GetSelectedFont(dc);
            if (font == null)
            {
                return 0;
            }
            metrics = font.Metrics();
            // The size given is that of the structure alone, and the size argument is not read.
            // gdi32 also counts and writes the family, face, style and full-name strings it stores
            // after the structure.
            return Marshal.SizeOf(typeof(FontMetricsBlock));
        }

        /// <summary>Writes the metrics to the buffer; with no buffer it returns the size they need</summary>
        public static int GetOutlineTextMetrics(IntPtr dc, int size, IntPtr buffer)
        {
            int needed = Marshal.SizeOf(typeof(FontMetricsBlock));
            if (buffer == IntPtr.Zero)
            {
                return GetSelectedFont(dc) == null ? 0 : needed;
            }
            FontMetricsBlock metrics = default(FontMetricsBlock);
            if (size < needed || GetOutlineTextMetrics(dc, size, ref metrics) == 0)
            {
                return 0;
            }
            Marshal.StructureToPtr(metrics, buffer, false);
            return needed;
        }

        /// <summary>Advance widths of the characters first to last, in device units</summary>
        public static bool GetCharWidth(IntPtr dc, int first, int last, int[] widths)
        {
            SelectedFont font = GetSelectedFont(dc);
            if (font == null || widths == null)
            {
                return false;
            }
            // Each width is System.Drawing's typographic measure of that one character, rounded,
            // rather than the glyph advance gdi32 takes from the font. Characters past the end of
            // the array are left out.
            for (int c = first; c <= last && c - first < widths.Length; c++)
            {
                widths[c - first] = (int)Math.Round(font.Advance(((char)c).ToString()));
            }
            return true;
        }

        public static bool GetCharABCWidths(IntPtr dc, int first, int last, ref GlyphAbcWidths widths)
        {
            SelectedFont font = GetSelectedFont(dc);
            if (font == null)
            {
                return false;
            }
            // Only the first character is measured and last is not read, where gdi32 fills one ABC
            // structure for each character from first to last.
            string text = ((char)first).ToString();
            float advance = font.Advance(text);
            RectangleF box = font.BlackBox(text);
            widths.A = (int)Math.Round(box.Left);
            widths.B = (uint)Math.Round(box.Width);
            widths.C = (int)Math.Round(advance - box.Right);
            return true;
        }

        public static bool GetTextExtentPoint(IntPtr dc, string text, int count, ref Size size)
        {
            SelectedFont font = GetSelectedFont(dc);
            if (font == null || text == null)
            {
                return false;
            }
            size = new Size((int)Math.Round(font.Advance(text.Substring(0, Math.Min(count, text.Length)))), font.CellHeight);
            return true;
        }

        private static IntPtr NewContext()
        {
            lock (selectedObjects)
            {
                IntPtr dc = new IntPtr(++nextContext);
                selectedObjects[dc] = IntPtr.Zero;
                return dc;
            }
        }

        private static SelectedFont GetSelectedFont(IntPtr dc)
        {
            IntPtr handle;
            lock (selectedObjects)
            {
                if (!selectedObjects.TryGetValue(dc, out handle) || handle == IntPtr.Zero)
                {
                    return null;
                }
            }
            IntPtr family;
            if (GdipGetFamily(handle, out family) != 0)
            {
                return null;
            }
            StringBuilder name = new StringBuilder(64);
            GdipGetFamilyName(family, name, 0);
            GdipDeleteFontFamily(family);
            float emSize;
            int style;
            int unit;
            GdipGetFontSize(handle, out emSize);
            GdipGetFontStyle(handle, out style);
            GdipGetFontUnit(handle, out unit);
            return new SelectedFont(name.ToString(), emSize, (FontStyle)style, (GraphicsUnit)unit);
        }

        /// <summary>The file fontconfig matches for the family and style, read once</summary>
        private static byte[] ReadFontFile(string family, FontStyle style)
        {
            string pattern = family + ((style & FontStyle.Bold) != 0 ? ":weight=bold" : string.Empty) + ((style & FontStyle.Italic) != 0 ? ":slant=italic" : string.Empty);
            lock (fontFiles)
            {
                byte[] data;
                if (fontFiles.TryGetValue(pattern, out data))
                {
                    return data;
                }
                try
                {
                    ProcessStartInfo start = new ProcessStartInfo("fc-match", "-f \"%{file}\" \"" + pattern.Replace("\"", string.Empty) + "\"");
                    start.UseShellExecute = false;
                    start.RedirectStandardOutput = true;
                    using (Process process = Process.Start(start))
                    {
                        string path = process.StandardOutput.ReadToEnd().Trim();
                        process.WaitForExit();
                        if (path.Length > 0 && File.Exists(path))
                        {
                            data = File.ReadAllBytes(path);
                        }
                    }
                }
                catch (Exception)
                {
                    data = null;
                }
                fontFiles[pattern] = data;
                return data;
            }
        }

        /// <summary>Offset of the table record with the given tag in the first font of the file, or -1</summary>
        private static int FindTable(byte[] file, uint tag)
        {
            int directory = 0;
            if (file.Length >= 16 && Encoding.ASCII.GetString(file, 0, 4) == "ttcf")
            {
                directory = (int)ReadUInt32(file, 12);
            }
            int count = ReadUInt16(file, directory + 4);
            for (int i = 0; i < count; i++)
            {
                int record = directory + 12 + i * 16;
                uint recordTag = (uint)(file[record] | file[record + 1] << 8 | file[record + 2] << 16 | file[record + 3] << 24);
                if (recordTag == tag)
                {
                    return record;
                }
            }
            return -1;
        }

        private static uint Tag(string name)
        {
            return (uint)(name[0] | name[1] << 8 | name[2] << 16 | name[3] << 24);
        }

        private static int ReadUInt16(byte[] data, int offset)
        {
            return data[offset] << 8 | data[offset + 1];
        }

        private static int ReadInt16(byte[] data, int offset)
        {
            return (short)ReadUInt16(data, offset);
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        /// <summary>A selected font at its size in device units (pixels at 96 dpi)</summary>
        private class SelectedFont
        {
            private readonly Font font;

            private readonly FontStyle style;

            private readonly float emPixels;

            public readonly byte[] File;

            public SelectedFont(string family, float emSize, FontStyle style, GraphicsUnit unit)
            {
                this.style = style;
                switch (unit)
                {
                    case GraphicsUnit.Point:
                        emPixels = emSize * 96f / 72f;
                        break;
                    case GraphicsUnit.Inch:
                        emPixels = emSize * 96f;
                        break;
                    case GraphicsUnit.Millimeter:
                        emPixels = emSize * 96f / 25.4f;
                        break;
                    case GraphicsUnit.Document:
                        emPixels = emSize * 96f / 300f;
                        break;
                    default:
                        emPixels = emSize;
                        break;
                }
                font = new Font(family, emPixels, style, GraphicsUnit.Pixel);
                File = ReadFontFile(family, style);
            }

            public int CellHeight
            {
                get
                {
                    FontFamily family = font.FontFamily;
                    return (int)Math.Round(emPixels * (family.GetCellAscent(style) + family.GetCellDescent(style)) / family.GetEmHeight(style));
                }
            }

            public float Advance(string text)
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
                {
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    return graphics.MeasureString(text, font, new PointF(0f, 0f), format).Width;
                }
            }

            /// <summary>Box of the inked part of the text, x from the origin, y from the top of the cell</summary>
            public RectangleF BlackBox(string text)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddString(text, font.FontFamily, (int)style, emPixels, new PointF(0f, 0f), StringFormat.GenericTypographic);
                    return path.PointCount == 0 ? RectangleF.Empty : path.GetBounds();
                }
            }

            public FontMetricsBlock Metrics()
            {
                FontFamily family = font.FontFamily;
                float scale = emPixels / family.GetEmHeight(style);
                int cellAscent = family.GetCellAscent(style);
                int cellDescent = family.GetCellDescent(style);
                int lineGap = family.GetLineSpacing(style) - cellAscent - cellDescent;
                int typoAscent = cellAscent, typoDescent = -cellDescent, typoGap = lineGap;
                int macAscent = cellAscent, macDescent = -cellDescent, macGap = lineGap;
                int xMin = 0, yMin = -cellDescent, xMax = family.GetEmHeight(style), yMax = cellAscent;
                int weight = (style & FontStyle.Bold) != 0 ? 700 : 400, averageWidth = 0, maxWidth = 0;
                int capHeight = 0, xHeight = 0, italicAngle = 0, minimumPpem = 0, fsType = 0, fsSelection = 0;
                int underlinePosition = 0, underlineSize = 0, strikeoutPosition = 0, strikeoutSize = 0;
                bool fixedPitch = false, symbol = false;
                FontDescriptorData panose = default(FontDescriptorData);
                int firstChar = 32, lastChar = 255;
                byte[] file = File;
                if (file != null)
                {
                    int head = FindTable(file, Tag("head"));
                    int hhea = FindTable(file, Tag("hhea"));
                    int os2 = FindTable(file, Tag("OS/2"));
                    int post = FindTable(file, Tag("post"));
                    int cmap = FindTable(file, Tag("cmap"));
                    if (head >= 0)
                    {
                        int p = (int)ReadUInt32(file, head + 8);
                        scale = emPixels / ReadUInt16(file, p + 18);
                        xMin = ReadInt16(file, p + 36);
                        yMin = ReadInt16(file, p + 38);
                        xMax = ReadInt16(file, p + 40);
                        yMax = ReadInt16(file, p + 42);
                        minimumPpem = ReadUInt16(file, p + 46);
                    }
                    if (hhea >= 0)
                    {
                        int p = (int)ReadUInt32(file, hhea + 8);
                        macAscent = ReadInt16(file, p + 4);
                        macDescent = ReadInt16(file, p + 6);
                        macGap = ReadInt16(file, p + 8);
                        maxWidth = ReadUInt16(file, p + 10);
                    }
                    if (os2 >= 0)
                    {
                        int p = (int)ReadUInt32(file, os2 + 8);
                        int version = ReadUInt16(file, p);
                        averageWidth = ReadInt16(file, p + 2);
                        weight = ReadUInt16(file, p + 4);
                        fsType = ReadUInt16(file, p + 8);
                        strikeoutSize = ReadInt16(file, p + 26);
                        strikeoutPosition = ReadInt16(file, p + 28);
                        panose.FamilyType = file[p + 32];
                        panose.SerifStyle = file[p + 33];
                        panose.Weight = file[p + 34];
                        panose.Proportion = file[p + 35];
                        panose.Contrast = file[p + 36];
                        panose.StrokeVariation = file[p + 37];
                        panose.ArmStyle = file[p + 38];
                        panose.Letterform = file[p + 39];
                        panose.Midline = file[p + 40];
                        panose.XHeight = file[p + 41];
                        fsSelection = ReadUInt16(file, p + 62);
                        firstChar = ReadUInt16(file, p + 64);
                        lastChar = ReadUInt16(file, p + 66);
                        typoAscent = ReadInt16(file, p + 68);
                        typoDescent = ReadInt16(file, p + 70);
                        typoGap = ReadInt16(file, p + 72);
                        cellAscent = ReadUInt16(file, p + 74);
                        cellDescent = ReadUInt16(file, p + 76);
                        if (version >= 2)
                        {
                            xHeight = ReadInt16(file, p + 86);
                            capHeight = ReadInt16(file, p + 88);
                        }
                    }
                    if (post >= 0)
                    {
                        int p = (int)ReadUInt32(file, post + 8);
                        italicAngle = (int)Math.Round((int)ReadUInt32(file, p + 4) / 65536.0 * 10.0);
                        underlinePosition = ReadInt16(file, p + 8);
                        underlineSize = ReadInt16(file, p + 10);
                        fixedPitch = ReadUInt32(file, p + 12) != 0;
                    }
                    if (cmap >= 0)
                    {
                        int p = (int)ReadUInt32(file, cmap + 8);
                        for (int i = 0; i < ReadUInt16(file, p + 2); i++)
                        {
                            symbol |= ReadUInt16(file, p + 4 + i * 8) == 3 && ReadUInt16(file, p + 6 + i * 8) == 0;
                        }
                    }
                }
                if (capHeight == 0)
                {
                    capHeight = (int)Math.Round(-BlackBox("H").Top / scale + cellAscent);
                }
                if (xHeight == 0)
                {
                    xHeight = (int)Math.Round(-BlackBox("x").Top / scale + cellAscent);
                }
                int ascent = (int)Math.Round(cellAscent * scale);
                int descent = (int)Math.Round(cellDescent * scale);
                int family4 = panose.FamilyType == 3 ? 0x40 : panose.FamilyType == 5 ? 0x50 : fixedPitch || panose.Proportion == 9 ? 0x30 : panose.SerifStyle >= 11 && panose.SerifStyle <= 13 ? 0x20 : 0x10;

                FontMetricsBlock metrics = default(FontMetricsBlock);
                metrics.Value1 = (uint)Marshal.SizeOf(typeof(FontMetricsBlock));
                metrics.Layout.Setting1 = ascent + descent;
                metrics.Layout.Setting2 = ascent;
                metrics.Layout.Setting3 = descent;
                metrics.Layout.Setting4 = ascent + descent - (int)Math.Round(emPixels);
                metrics.Layout.Setting5 = Math.Max(0, (int)Math.Round((macAscent - macDescent + macGap - cellAscent - cellDescent) * scale));
                metrics.Layout.Setting6 = (int)Math.Round(averageWidth * scale);
                metrics.Layout.Setting7 = (int)Math.Round(maxWidth * scale);
                metrics.Layout.Setting8 = weight;
                metrics.Layout.Setting10 = 96;
                metrics.Layout.Setting11 = 96;
                metrics.Layout.Setting12 = (byte)Math.Min(firstChar, 255);
                metrics.Layout.Setting13 = (byte)Math.Min(lastChar, 255);
                metrics.Layout.Setting14 = 31;
                metrics.Layout.Setting15 = 32;
                metrics.Layout.Setting16 = (byte)((style & FontStyle.Italic) != 0 ? 255 : 0);
                metrics.Layout.Setting17 = (byte)((style & FontStyle.Underline) != 0 ? 255 : 0);
                metrics.Layout.Setting18 = (byte)((style & FontStyle.Strikeout) != 0 ? 255 : 0);
                metrics.Layout.Setting19 = (byte)(family4 | 4 | 2 | (fixedPitch ? 0 : 1));
                metrics.Layout.Setting20 = (byte)(symbol ? 2 : 0);
                metrics.Value3 = panose;
                metrics.Value4 = (uint)fsSelection;
                metrics.Value5 = (uint)fsType;
                metrics.Value6 = italicAngle == 0 ? 1 : 1000;
                metrics.Value7 = italicAngle == 0 ? 0 : (int)Math.Round(-Math.Tan(italicAngle * Math.PI / 1800.0) * 1000.0);
                metrics.Value8 = italicAngle;
                metrics.Value9 = (uint)Math.Round(emPixels);
                metrics.Value10 = (int)Math.Round(typoAscent * scale);
                metrics.Value11 = (int)Math.Round(typoDescent * scale);
                metrics.Value12 = (uint)Math.Max(0, (int)Math.Round(typoGap * scale));
                metrics.Value13 = (uint)Math.Max(0, (int)Math.Round(capHeight * scale));
                metrics.Value14 = (uint)Math.Max(0, (int)Math.Round(xHeight * scale));
                metrics.Value15 = Rectangle.FromLTRB((int)Math.Round(xMin * scale), (int)Math.Round(yMax * scale), (int)Math.Round(xMax * scale), (int)Math.Round(yMin * scale));
                metrics.Value16 = (int)Math.Round(macAscent * scale);
                metrics.Value17 = (int)Math.Round(macDescent * scale);
                metrics.Value18 = (uint)Math.Max(0, (int)Math.Round(macGap * scale));
                metrics.Value19 = (uint)minimumPpem;
                metrics.Value24 = (uint)Math.Max(0, (int)Math.Round(strikeoutSize * scale));
                metrics.Value25 = (int)Math.Round(strikeoutPosition * scale);
                metrics.Value26 = (int)Math.Round(underlineSize * scale);
                metrics.Value27 = (int)Math.Round(underlinePosition * scale);
                return metrics;
            }
        }
    }
}
