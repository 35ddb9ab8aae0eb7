/*
 * Declares an internal contract for getting and setting an integer position and a BlendingModeCode
 * handle.
 */
namespace LanriVia
{
    internal interface IPositionAccessor
    {
        int Position { get; set; }

        BlendingModeCode Handle { get; set; }
    }
}
