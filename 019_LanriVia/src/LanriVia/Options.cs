/*
 * Holds plain internal fields that other code reads and writes directly, with no checks, and each
 * starts at zero.
 */
namespace LanriVia
{
  internal class Options
  {
    internal short code;
    internal int size;
    internal short mark;
    internal int count;
    internal short step;
    internal short limit;
    internal short slot;
    internal short group;
    internal short index;
    internal short shift;
  }
}
