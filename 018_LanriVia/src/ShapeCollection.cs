using System.Collections;

namespace LanriVia
{
	// Regions Collection
	internal class ShapeCollection
	{
		#region Fields

		//the collection of regions
		private ArrayList m_items = new ArrayList();

		#endregion

		#region Public functions

		//add a region to the collection
		public void Add(Region2 region)
		{
			m_items.Add(region);
		}

		//number of regions in the collection
		public int GetCount()
		{
			return m_items.Count;
		}

		//check if a region of the collection encloses the specified area
		public bool ContainsRegion(double x, double y, double width, double height)
		{
			foreach(Region2 region in m_items)
			{
				// Returns on the first enclosing region; an empty collection gives false.
				if (region.Encloses(x, y, width, height))
					return true;
			}

			return false;
		}

		//check if a region of the collection encloses the specified area and has bounds different from it
		public bool MatchesBounds(double x, double y, double width, double height)
		{
			foreach(Region2 region in m_items)
			{
				if (region.Encloses(x, y, width, height))
				{
					// Exact comparison of doubles: a region whose bounds equal the area is
					// skipped, and the search goes on to the remaining regions.
					if (region.Bounds.X != x || region.Bounds.Y != y ||
						region.Bounds.Width != width || region.Bounds.Height != height)
						return true;
				}
			}

			return false;
		}
		#endregion
	}
}
