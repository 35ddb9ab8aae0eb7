/// <summary>
/// Enum with two members: Portrait2, which is 0, and Landscape2, which is 1.
/// </summary>
internal enum PageOrientation
{
    Portrait2 = 0,
    Landscape2 = 1
}
