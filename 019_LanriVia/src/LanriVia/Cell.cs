/*
 * Declares a class with no fields or methods; it carries no state.
 */
namespace LanriVia
{
    internal class Cell
    {
    }
}
