using System;

namespace DradaVexPdf
{
    /// <summary>
    /// The certificates store types
    /// </summary>
    public enum CertificatesStoreTypes
    {
        Personal = 0,
        Root = 1,
        CertificationAuthority = 2,
        Publishers = 3
    }

    /// <summary>
    /// The modes to trigger the conversion
    /// </summary>
    public enum ConversionTriggerMode
    {
        Auto = 0,
        WaitTime = 1,
        Manual = 2
    }

    /// <summary>
    /// The anchoring modes of an element
    /// </summary>
    public enum PdfAnchoringMode
    {
        None = 0,
        Centered = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5
    }

    /// <summary>
    /// The icon types of a file attachment
    /// </summary>
    public enum PdfAttachIconType
    {
        PushPin = 0,
        Paperclip = 1
    }

    /// <summary>
    /// The blending modes
    /// </summary>
    public enum PdfBlendingMode
    {
        Normal = 0,
        Multiply = 1,
        Screen = 2,
        Overlay = 3,
        Darken = 4,
        Lighten = 5,
        Dodge = 6,
        Burn = 7,
        HardLight = 8,
        SoftLight = 9,
        Difference = 10,
        Exclusion = 11,
        Hue = 12,
        Saturation = 13,
        Color = 14,
        Luminosity = 15
    }

    /// <summary>
    /// The border styles
    /// </summary>
    public enum PdfBorderStyle
    {
        Default = -1,
        NoBorder = 0,
        FixedSingle = 1,
        Fixed3D = 2
    }

    /// <summary>
    /// The color profiles
    /// </summary>
    public enum PdfColorProfile
    {
        Default = 0,
        Custom = 1
    }

    /// <summary>
    /// The color spaces
    /// </summary>
    public enum PdfColorSpace
    {
        Rgb = 0,
        Cmyk = 1,
        GrayScale = 2
    }

    /// <summary>
    /// The destination view modes
    /// </summary>
    public enum PdfDestinationViewMode
    {
        XYZ = 0,
        Fit = 1,
        FitH = 2,
        FitV = 3,
        FitB = 4,
        FitBH = 5,
        FitBV = 6
    }

    /// <summary>
    /// The docking modes of an element
    /// </summary>
    public enum PdfDockingMode
    {
        None = 0,
        TopEdge = 1,
        BottomEdge = 2,
        LeftEdge = 3,
        RightEdge = 4,
        Fill = 5
    }

    /// <summary>
    /// The encryption levels
    /// </summary>
    public enum PdfEncryptionLevel
    {
        Low = 1,
        High = 2,
        VeryHigh = 3
    }

    /// <summary>
    /// The encryption algorithms
    /// </summary>
    public enum PdfEncryptionMode
    {
        RC4 = 1,
        AES = 2
    }

    /// <summary>
    /// The form submit flags
    /// </summary>
    [Flags]
    public enum PdfFormSubmitFlags
    {
        Default = 0,
        IncludeExclude = 1,
        IncludeNoValueFields = 2,
        ExportFormat = 4,
        GetMethod = 8,
        SubmitCoordinates = 16,
        XFDF = 32,
        IncludeAppendSaves = 64,
        IncludeAnnotations = 128,
        SubmitPDF = 256,
        CanonicalFormat = 512,
        ExclNonUserAnnots = 1024,
        ExclFKey = 2048,
        EmbedForm = 8192
    }

    /// <summary>
    /// The modes to display the document when exiting full-screen mode
    /// </summary>
    public enum PdfFullScreenExitMode
    {
        None = 0,
        Outlines = 1,
        Thumbnails = 2,
        OptionalContent = 3
    }

    /// <summary>
    /// The gradient directions
    /// </summary>
    public enum PdfGradientDirection
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3
    }

    /// <summary>
    /// The line cap styles
    /// </summary>
    public enum PdfLineCapStyle
    {
        Default = -1,
        ButtCap = 0,
        RoundCap = 1,
        ProjectingSquareCap = 2
    }

    /// <summary>
    /// The line dash patterns
    /// </summary>
    public enum PdfLineDashPattern
    {
        Default = -1,
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4
    }

    /// <summary>
    /// The line join styles
    /// </summary>
    public enum PdfLineJoinStyle
    {
        Default = -1,
        MiterJoin = 0,
        RoundJoin = 1,
        BevelJoin = 2
    }

    /// <summary>
    /// The outline text styles
    /// </summary>
    [Flags]
    public enum PdfOutlineStyle
    {
        Normal = 0,
        Italic = 1,
        Bold = 2
    }

    /// <summary>
    /// The page layouts used when the document is opened
    /// </summary>
    public enum PdfPageLayout
    {
        SinglePage = 0,
        OneColumn = 1,
        TwoColumnLeft = 2,
        TwoColumnRight = 3
    }

    /// <summary>
    /// The modes to display the document when it is opened
    /// </summary>
    public enum PdfPageMode
    {
        None = 0,
        Outlines = 1,
        Thumbnails = 2,
        OptionalContent = 3,
        Attachments = 4,
        FullScreen = 5
    }

    /// <summary>
    /// The page orientations
    /// </summary>
    public enum PdfPageOrientation
    {
        Portrait = 0,
        Landscape = 1
    }

    /// <summary>
    /// The page rotations
    /// </summary>
    public enum PdfPageRotation
    {
        R0 = 0,
        R90 = 90,
        R180 = 180,
        R270 = 270
    }

    /// <summary>
    /// The print colors
    /// </summary>
    public enum PdfPrintColor
    {
        Rgb = 0,
        BlackWhite = 1,
        GrayScale = 2
    }

    /// <summary>
    /// The reading orders
    /// </summary>
    public enum PdfReadingOrder
    {
        LeftToRight = 0,
        RightToLeft = 1
    }

    /// <summary>
    /// The PDF standards
    /// </summary>
    public enum PdfStandard
    {
        Pdf = 0,
        PdfA = 1,
        PdfX = 2
    }

    /// <summary>
    /// The standard PDF fonts
    /// </summary>
    public enum PdfStandardFont
    {
        Default = 0,
        TimesRoman = 1,
        Helvetica = 2,
        Courier = 3,
        Symbol = 4,
        TimesBold = 5,
        HelveticaBold = 6,
        CourierBold = 7,
        ZapfDingbats = 8,
        TimesItalic = 9,
        HelveticaOblique = 10,
        CourierOblique = 11,
        TimesBoldItalic = 12,
        HelveticaBoldOblique = 13,
        CourierBoldOblique = 14
    }

    /// <summary>
    /// The text extraction modes
    /// </summary>
    public enum PdfTextExtractMode
    {
        KeepPositioning = 0,
        KeepReadingOrder = 1
    }

    /// <summary>
    /// The horizontal text alignments
    /// </summary>
    public enum PdfTextHAlign
    {
        Default = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Justify = 4
    }

    /// <summary>
    /// The icon types of a text note
    /// </summary>
    public enum PdfTextNoteIconType
    {
        Note = 0,
        Comment = 1,
        Help = 2,
        Insert = 3,
        Key = 4,
        NewParagraph = 5,
        Paragraph = 6
    }

    /// <summary>
    /// The text orders
    /// </summary>
    public enum PdfTextOrder
    {
        LeftToRight = 0,
        RightToLeft = 1
    }

    /// <summary>
    /// The vertical text alignments
    /// </summary>
    public enum PdfTextVAlign
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    /// <summary>
    /// The proxy protocols
    /// </summary>
    public enum ProxyProtocol
    {
        Default = 0,
        Socks5 = 1,
        HTTP = 2,
        Caching = 3
    }

    /// <summary>
    /// The color spaces of the raster images
    /// </summary>
    public enum RasterImageColorSpace
    {
        Rgb = 0,
        BlackWhite = 1,
        GrayScale = 2
    }
}
