/*
 * Bit values for an annotation's /F entry; Bordered is value 4.
 */
namespace LanriVia
{
    /// <summary>Annotation flags (/F)</summary>
    [System.Flags]
    internal enum FieldFlags
    {
        None = 0,
        Bordered = 4
    }
}
