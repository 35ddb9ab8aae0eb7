/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace LanriVia
{
    internal interface CanvasBase2
    {
    }
}
