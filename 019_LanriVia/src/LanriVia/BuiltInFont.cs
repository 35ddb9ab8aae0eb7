namespace LanriVia
{
    /// <summary>The standard 14 PDF fonts; Custom is any other font</summary>
    internal enum BuiltInFont
    {
        Custom,
        Courier,
        CourierBold,
        CourierOblique,
        CourierBoldOblique,
        Helvetica,
        HelveticaBold,
        HelveticaOblique,
        HelvetivaBoldOblique,
        TimesRoman,
        TimesBold,
        TimesItalic,
        TimesBoldItalic,
        Symbol,
        ZapfDingbats
    }
}
