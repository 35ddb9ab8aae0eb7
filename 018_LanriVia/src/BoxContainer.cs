using System;
using System.Collections.Generic;
using System.Collections;

namespace LanriVia
{
	// Collection of page box lists
	internal class BoxContainer
	{
		#region Fields

		//the collection of box lists
		private ArrayList m_items = new ArrayList();

		//the array containing the boxes of all lists, null until the boxes array is requested
		private PageBox[] m_itemsArray = null;

		#endregion


		#region Public functions

		//add a box list to the collection
		public void Attach(PageBoxList boxList)
		{
			m_items.Add(boxList);
			boxList.SetAttached(true);

			// Clear the cached array so the next GetItems call rebuilds it with this list's boxes.
			m_itemsArray = null;
		}

		//the array containing the boxes of all lists
		public PageBox[] GetItems()
		{
			// The cache is only cleared by Attach, so boxes added to an already attached list are
			// not seen until another list is attached.
			if (m_itemsArray != null)
				return m_itemsArray;

			ArrayList al = new ArrayList();
			// Boxes keep the order of attachment, then the order inside each list; FindMatching
			// depends on this order.
			foreach(PageBoxList boxList in m_items)
				foreach(PageBox box in boxList.ToArray())
					al.Add(box);

			PageBox[] items = new PageBox[al.Count];
			al.CopyTo(items);
			m_itemsArray = items;

			return items;
		}

		//number of box lists in the collection
		public int GetCount()
		{
			return m_items.Count;
		}

		//Gets the consecutive boxes on the specified page that intersect the specified area
		public PageBox[] FindMatching(int pageNumber,
			double pageX, double pageY, double pageWidth, double pageHeight)
		{
			ArrayList list = new ArrayList();
			bool found = false;

			PageBox[] items = GetItems();
			int n = items.Length;
			int i = 0;
			while(true)
			{
				if (i >= n)
					break;
				PageBox box = items[i];
				// Only the first run of adjacent matches is returned: after a match, the first box
				// that misses ends the scan. Matches [1,2] and [5] give only [1,2].
				if (pageNumber == box.Index && box.Intersects(pageX, pageY, pageWidth, pageHeight))
				{
					list.Add(box);
					found = true;
				}
				else if (found)
					break;
				i++;
			}

			// Returns an empty array, never null, when nothing matches.
			PageBox[] res = new PageBox[list.Count];
			list.CopyTo(res);

			return res;
		}
		#endregion
	}
}
