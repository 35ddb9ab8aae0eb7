/*
 * Mirrors the fixed part of each metafile record's parameters in a struct whose fields follow the
 * record's byte order, so a sequential layout can be laid over the bytes after each record's 8
 * byte type and size header. Variable tails such as strings, point lists, region rectangles, style
 * entries and bitmaps stay outside the structs. Offsets held in the records, like StringOffset or
 * OffBitsSrc, count from the start of the whole record, 8 bytes before the data these structs
 * cover.
 */
using System.Runtime.InteropServices;

namespace LanriVia
{
    // Parameters of the metafile records the path renderer plays, as the metafile enumeration hands them
    // over: the record type and size that begin each record are not part of them.

    /// <summary>Text output record (EMR_EXTTEXTOUTA/W)</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct EmfRecord
    {
        public Geometry Bounds;
        /// <summary>
        /// 1 is the compatible mode and 2 the advanced one; XScale and YScale only apply in the
        /// compatible mode.
        /// </summary>
        public int GraphicsMode;
        public float XScale;
        public float YScale;
        public EmfText Text;
    }

    /// <summary>The text of a text output record (EMRTEXT)</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct EmfText
    {
        public DevicePoint Reference;
        /// <summary>
        /// A count of characters, not bytes: in a wide record 5 characters take 10 bytes of string
        /// data.
        /// </summary>
        public int CharCount;
        public int StringOffset;
        public int Options;
        public Geometry Rectangle;
        /// <summary>
        /// Offset of the spacing array, which holds one 32-bit advance per character, or an x and y
        /// pair per character when PdY is set.
        /// </summary>
        public int DxOffset;
    }

    /// <summary>Options of a text output record (ETO_*)</summary>
    [System.Flags]
    internal enum TextFlags
    {
        None = 0,
        Opaque = 0x0002,
        Clipped = 0x0004,
        GlyphIndex = 0x0010,
        RtlReading = 0x0080,
        /// <summary>
        /// Doubles the spacing array, so 5 characters then have 10 entries.
        /// </summary>
        PdY = 0x2000
    }

    /// <summary>A record holding one integer: a mode, a text alignment or a selected region mode</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BackgroundModeRecord
    {
        public int Mode;
    }

    /// <summary>A record holding one colour reference (EMR_SETTEXTCOLOR, EMR_SETBKCOLOR)</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ColorRecord
    {
        /// <summary>
        /// A COLORREF laid out as 0x00BBGGRR with red in the low byte: 0x000000FF is pure red and
        /// 0x00FF0000 pure blue.
        /// </summary>
        public int Color;
    }

    /// <summary>EMR_SETMITERLIMIT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MiterLimitRecord
    {
        public float Limit;
    }

    /// <summary>EMR_SETWORLDTRANSFORM</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TransformRecord
    {
        public MatrixData Transform;
    }

    /// <summary>EMR_MODIFYWORLDTRANSFORM</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WorldTransformRecord
    {
        public MatrixData Transform;
        /// <summary>
        /// How Transform combines with the current world transform: 1 resets to identity, 2
        /// multiplies on the left, 3 on the right, 4 replaces it.
        /// </summary>
        public uint Mode;
    }

    /// <summary>EMR_SETVIEWPORTORGEX</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ViewportOriginRecord
    {
        public DevicePoint Origin;
    }

    /// <summary>EMR_SETVIEWPORTEXTEX, EMR_SETWINDOWEXTEX, EMR_SETWINDOWORGEX</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PointPairRecord
    {
        /// <summary>
        /// Window-origin records fit this struct too, since an origin and an extent are each a pair
        /// of 32-bit integers.
        /// </summary>
        public NativeSize Extent;
    }

    /// <summary>EMR_SCALEVIEWPORTEXTEX, EMR_SCALEWINDOWEXTEX</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ScaleExtentRecord
    {
        /// <summary>
        /// Each extent is multiplied by its numerator, then divided by its denominator: an x extent
        /// of 1000 with XNum 1 and XDenom 2 becomes 500.
        /// </summary>
        public int XNum;
        public int XDenom;
        public int YNum;
        public int YDenom;
    }

    /// <summary>EMR_MOVETOEX, EMR_LINETO, EMR_SETPIXELV position</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PolyRecord
    {
        public DevicePoint Point;
    }

    /// <summary>EMR_OFFSETCLIPRGN</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ElementPlacement
    {
        public DevicePoint Position;
    }

    /// <summary>EMR_RECTANGLE, EMR_ELLIPSE, EMR_EXCLUDECLIPRECT, EMR_INTERSECTCLIPRECT and the bounds that open the path records</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ElementInfo
    {
        public Geometry Bounds;
    }

    /// <summary>A record that holds only its bounds (EMR_FILLPATH, EMR_STROKEPATH, EMR_STROKEANDFILLPATH)</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PathObject
    {
        public Geometry Bounds;
    }

    /// <summary>EMR_ROUNDRECT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RoundedShape
    {
        public Geometry Bounds;
        public NativeSize Corner;
    }

    /// <summary>EMR_ARC, EMR_ARCTO, EMR_CHORD, EMR_PIE</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ShapeGeometry
    {
        public Geometry Bounds;
        /// <summary>
        /// Start and End need not lie on the curve: the arc begins and ends where lines from the
        /// center of Bounds through these points cross the ellipse, running in the current arc
        /// direction, which is counterclockwise unless a record changes it.
        /// </summary>
        public DevicePoint Start;
        public DevicePoint End;
    }

    /// <summary>EMR_ANGLEARC</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ArcRecord
    {
        /// <summary>
        /// Besides the arc, an angle arc draws a line from the current position to the start of the
        /// arc; both angles are in degrees.
        /// </summary>
        public DevicePoint Center;
        public int Radius;
        public float StartAngle;
        public float SweepAngle;
    }

    /// <summary>Poly records with 32-bit points (EMR_POLYBEZIER, EMR_POLYGON, EMR_POLYLINE, ...); read field by field</summary>
    internal struct BezierSegment
    {
        public Geometry Bounds;
        /// <summary>
        /// Count points follow: 3 points take 24 bytes as 32-bit pairs and 12 bytes in the 16-bit
        /// form below.
        /// </summary>
        public uint Count;
        /// <summary>
        /// Points is an array reference sized by Count, so the points cannot be marshaled inline
        /// and are read one by one.
        /// </summary>
        public DevicePoint[] Points;
    }

    /// <summary>Poly records with 16-bit points (EMR_POLYGON16, EMR_POLYLINE16, ...); read field by field</summary>
    internal struct FlatBezierSegment
    {
        public Geometry Bounds;
        public uint Count;
        public NativePointF[] Points;
    }

    /// <summary>EMR_CREATEPEN</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PenRecord
    {
        /// <summary>
        /// The slot in the metafile's object table this object fills; select and delete records
        /// refer to the object by this index.
        /// </summary>
        public uint ObjectIndex;
        public LogPen Pen;
    }

    /// <summary>LOGPEN</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct LogPen
    {
        public uint Style;
        /// <summary>
        /// Only X holds the pen width; Y is not used.
        /// </summary>
        public DevicePoint Width;
        public int Color;
    }

    /// <summary>EMR_EXTCREATEPEN with its EXTLOGPEN; read field by field</summary>
    internal struct PenRecord2
    {
        public uint ObjectIndex;
        public uint OffBmi;
        public uint CbBmi;
        public uint OffBits;
        public uint CbBits;
        /// <summary>
        /// Packs several fields: dash style in the low four bits (DashStyleKind), end cap in 0x0F00
        /// (PenEndCapKind), join in 0xF000 (PenJoinKind) and pen type above them; 0x00012201 is a
        /// geometric pen with miter joins, flat caps and dashes.
        /// </summary>
        public uint Style;
        public uint Width;
        public int BrushStyle;
        public int Color;
        public int Hatch;
        /// <summary>
        /// Number of StyleEntries; only user styles carry entries, read as alternating dash and gap
        /// lengths starting with a dash.
        /// </summary>
        public uint StyleCount;
        public uint[] StyleEntries;
    }

    /// <summary>Pen style bits of an extended pen</summary>
    internal enum DashStyleKind
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Null = 5,
        InsideFrame = 6,
        UserStyle = 7,
        Alternate = 8
    }

    /// <summary>End cap bits of an extended pen</summary>
    internal enum PenEndCapKind
    {
        /// <summary>
        /// A zero cap or join field means round, so a style with none of these bits set gets round
        /// caps and joins.
        /// </summary>
        Round = 0x0000,
        Square = 0x0100,
        Flat = 0x0200
    }

    /// <summary>Join bits of an extended pen</summary>
    internal enum PenJoinKind
    {
        Round = 0x0000,
        Bevel = 0x1000,
        Miter = 0x2000
    }

    /// <summary>EMR_CREATEBRUSHINDIRECT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BrushCreateRecord
    {
        public uint ObjectIndex;
        public LogBrush LogBrush;
    }

    /// <summary>LOGBRUSH32</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct LogBrush
    {
        public BrushStyleKind Style;
        public int Color;
        public int Hatch;
    }

    /// <summary>Brush styles (BS_*)</summary>
    internal enum BrushStyleKind
    {
        Solid = 0,
        Null = 1,
        Hatched = 2,
        Pattern = 3,
        DibPattern = 5,
        DibPatternPt = 6
    }

    /// <summary>EMR_EXTSELECTCLIPRGN up to its region data header; the rectangles follow</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RecordHeader
    {
        public int RegionDataSize;
        /// <summary>
        /// A CombineKind; Copy with RegionDataSize zero sets the clip back to its default.
        /// </summary>
        public int Mode;
        public RegionData RegionData;
    }

    /// <summary>RGNDATA up to its rectangles</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RegionData
    {
        public RegionDataHeader Header;
    }

    /// <summary>RGNDATAHEADER</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RegionDataHeader
    {
        public int Size;
        public int Type;
        /// <summary>
        /// Number of rectangles after the header, 16 bytes each: a count of 3 means 48 bytes of
        /// rectangles.
        /// </summary>
        public int Count;
        public int RegionSize;
        public Geometry Bounds;
    }

    /// <summary>Region combination modes (RGN_*)</summary>
    internal enum CombineKind
    {
        And = 1,
        Or = 2,
        Xor = 3,
        Diff = 4,
        Copy = 5
    }

    /// <summary>EMR_BITBLT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeTextRecord
    {
        public Geometry Bounds;
        public int XDest;
        public int YDest;
        public int CxDest;
        public int CyDest;
        /// <summary>
        /// A ternary raster operation, where 0x00CC0020 copies the source unchanged; CbBmiSrc zero
        /// means no source bitmap follows.
        /// </summary>
        public int RasterOp;
        public int XSrc;
        public int YSrc;
        public MatrixData XformSrc;
        public int BkColorSrc;
        public PaintKind UsageSrc;
        public int OffBmiSrc;
        public uint CbBmiSrc;
        public int OffBitsSrc;
        public uint CbBitsSrc;
    }

    /// <summary>EMR_STRETCHBLT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeImageRecord
    {
        public Geometry Bounds;
        public int XDest;
        public int YDest;
        public int CxDest;
        public int CyDest;
        public int RasterOp;
        public int XSrc;
        public int YSrc;
        public MatrixData XformSrc;
        public int BkColorSrc;
        public PaintKind UsageSrc;
        public int OffBmiSrc;
        public uint CbBmiSrc;
        public int OffBitsSrc;
        public uint CbBitsSrc;
        /// <summary>
        /// Size of the source rectangle, stretched to CxDest by CyDest: 100 source pixels across
        /// drawn into 200 destination units doubles the width.
        /// </summary>
        public int CxSrc;
        public int CySrc;
    }

    /// <summary>EMR_STRETCHDIBITS</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeRenderRecord
    {
        public Geometry Bounds;
        public int XDest;
        public int YDest;
        public int XSrc;
        public int YSrc;
        public int CxSrc;
        public int CySrc;
        public int OffBmiSrc;
        public uint CbBmiSrc;
        public int OffBitsSrc;
        public uint CbBitsSrc;
        /// <summary>
        /// Here the usage and raster operation come after the bitmap offsets, and the destination
        /// size comes last, unlike the blit records above, so this struct cannot share their
        /// layout.
        /// </summary>
        public int UsageSrc;
        public int RasterOp;
        public int CxDest;
        public int CyDest;
    }

    /// <summary>EMR_MASKBLT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ElementBounds
    {
        public Geometry Bounds;
        public int XDest;
        public int YDest;
        public int CxDest;
        public int CyDest;
        public int RasterOp;
        public int XSrc;
        public int YSrc;
        public MatrixData XformSrc;
        public int BkColorSrc;
        public PaintKind UsageSrc;
        public int OffBmiSrc;
        public int CbBmiSrc;
        public int OffBitsSrc;
        public uint CbBitsSrc;
        /// <summary>
        /// The mask is a monochrome bitmap; with it the raster operation is quaternary, one
        /// operation where mask bits are 1 and another where they are 0.
        /// </summary>
        public int XMask;
        public int YMask;
        public PaintKind UsageMask;
        public int OffBmiMask;
        public int CbBmiMask;
        public int OffBitsMask;
        public uint CbBitsMask;
    }

    /// <summary>BITMAPINFOHEADER</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeSectionA
    {
        public int Size;
        public int Width;
        /// <summary>
        /// A negative height marks rows stored top to bottom; otherwise the bottom row comes first.
        /// </summary>
        public int Height;
        public short Planes;
        /// <summary>
        /// Rows are padded to 4 bytes: 3 pixels at 24 bits need 9 bytes and are stored in 12.
        /// </summary>
        public short BitCount;
        public int Compression;
        public int SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        /// <summary>
        /// Zero means the full colour table for the bit count, 256 entries at 8 bits.
        /// </summary>
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>EMR_SETPIXELV</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PixelRecord
    {
        public DevicePoint Point;
        public int Color;
    }

    /// <summary>EMR_FILLRGN up to its region data header; the rectangles follow</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RegionFillRecord
    {
        public Geometry Bounds;
        public int RegionDataSize;
        /// <summary>
        /// Object table index of the brush that fills the region; the paint record below uses the
        /// current brush instead.
        /// </summary>
        public uint BrushIndex;
        public RegionData RegionData;
    }

    /// <summary>EMR_PAINTRGN up to its region data header; the rectangles follow</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RegionPaintRecord
    {
        public Geometry Bounds;
        public int RegionDataSize;
        public RegionData RegionData;
    }

    /// <summary>EMR_EXTCREATEFONTINDIRECTW</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FontCreateRecord
    {
        public uint ObjectIndex;
        public LogFontRecord LogFont;
    }

    /// <summary>LOGFONTW</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct LogFontRecord
    {
        /// <summary>
        /// Negative means the character height without internal leading, positive the cell height;
        /// Weight 400 is normal and 700 bold.
        /// </summary>
        public int Height;
        public int Width;
        public int Escapement;
        public int Orientation;
        public int Weight;
        public byte Italic;
        public byte Underline;
        public byte StrikeOut;
        public byte CharacterSet;
        public byte OutPrecision;
        public byte ClipPrecision;
        public byte Quality;
        public byte PitchAndFamily;
        /// <summary>
        /// 32 UTF-16 units hold the face name with its terminating null, 64 bytes; with the 28
        /// bytes before it the struct covers the 92 byte LOGFONTW.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FaceName;
    }

    /// <summary>EMR_CREATEDIBPATTERNBRUSHPT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PatternBrushRecord
    {
        public uint ObjectIndex;
        /// <summary>
        /// How the pattern bitmap's colour table is read: as RGB colours or as palette indices.
        /// </summary>
        public uint Usage;
        public uint OffBmi;
        public uint CbBmi;
        public uint OffBits;
        public uint CbBits;
    }
}
