/*
 * Declares an internal interface with no members of its own.
 */
namespace LanriVia
{
    internal interface ITypedEnumerator
    {
    }
}
