/// <summary>Horizontal text alignment; the first three are the PDF quadding values</summary>
internal enum Alignment2
{
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
    Auto = 4,
    Default = Auto
}
