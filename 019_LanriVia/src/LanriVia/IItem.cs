/*
 * Declares an empty internal interface with no members to implement.
 */
namespace LanriVia
{
    internal interface IItem
    {
    }
}
