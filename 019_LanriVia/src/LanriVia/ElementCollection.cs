using System.Collections;
using System.Drawing;

namespace LanriVia
{
  //***************************************************
  //* Class: ElementCollection
  //* Description: Stores a list of clip regions
  //***************************************************
  internal class ElementCollection
  {
    //***************************************************
    //* Method: Add
    //* Adds a clip region to the collection
    //* Parameters:
    //*   A_0 = Region to be added
    //***************************************************
    public void Add(ClipRegion A_0)
    {
      this.regions.Add(A_0);
    }

    //***************************************************
    //* Method: Count
    //* Returns the number of clip regions in the collection
    //***************************************************
    public int Count()
    {
      return this.regions.Count;
    }
    
    //***************************************************
    //* Method: HitTest
    //* Compares a parameter rectangle with the regions from the collection
    //* Parameters:
    //*   A_0 - rectangle X
    //*   A_1 - rectangle Y
    //*   A_2 - rectangle width
    //*   A_3 - rectangle height
    //* Returns true if the rectangle is within any region, and false otherwise
    //***************************************************
    public bool HitTest(double A_0, double A_1, double A_2, double A_3)
    {
      bool x = false;
      // Stops at the first holding region; order only affects how many regions are tested. An
      // empty collection yields false.
      foreach (ClipRegion current in this.regions)
      {
        if (current.IsWithin(A_0, A_1, A_2, A_3))
        {
          x = true;
          break;
        }
      }
      return x;
    }
    
    //***************************************************
    //* Method: HasMismatchedBounds
    //* Compares a parameter rectangle with the regions from the collection
    //* Parameters:
    //*   A_0 - rectangle X
    //*   A_1 - rectangle Y
    //*   A_2 - rectangle width
    //*   A_3 - rectangle height
    //* Returns true if a region that holds the rectangle has bounds different from it
    //* Returns false otherwise
    //***************************************************
    public bool HasMismatchedBounds(double A_0, double A_1, double A_2, double A_3)
    {
      // Holding regions whose bounds equal the rectangle are skipped and the search goes on, so
      // one matching region does not hide a later mismatched one. Returns false when the
      // collection is empty or no region holds the rectangle.
      foreach (ClipRegion current in this.regions)
      {
        if (current.IsWithin(A_0, A_1, A_2, A_3))
        {
          RectangleF rectangle = current.Bounds;
          // RectangleF fields are float and are widened to double for this test, so equality holds
          // only for values a float stores exactly: 0.5 matches, but 0.1 compared with 0.1f
          // widened does not.
          if (rectangle.X != A_0 || rectangle.Y != A_1 || rectangle.Width != A_2 || rectangle.Height != A_3)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Filled only through Add, so each element is a ClipRegion and the foreach casts succeed.
    /// </summary>
    private ArrayList regions = new ArrayList();
  }
}
