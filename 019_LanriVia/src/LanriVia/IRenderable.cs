/*
 * Declares an internal interface that has no members of its own.
 */
namespace LanriVia
{
	internal interface IRenderable
	{
	}
}
