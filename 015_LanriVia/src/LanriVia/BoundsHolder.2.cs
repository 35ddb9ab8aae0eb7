/*
 * Keeps a RectangleF set at construction and returns it unchanged when asked.
 */
using System.Drawing;

namespace LanriVia
{
   internal class BoundsHolder
   {
      private RectangleF bounds;

      public BoundsHolder(RectangleF bounds)
      {
         this.bounds = bounds;
      }

      /// <summary>
      /// RectangleF is a struct, so callers get a copy and cannot change the stored bounds.
      /// </summary>
      public RectangleF GetBounds()
      {
         return this.bounds;
      }
   }
}
