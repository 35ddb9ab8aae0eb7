using System;
using System.Collections.Generic;
using System.Collections;

namespace LanriVia
{
	// Collection of page frame lists
	internal class LineContainer
	{
		#region Fields

		//the collection of frame lists
		private ArrayList m_items = new ArrayList();

		//the array containing the frames of all lists, null until the frames array is requested
		private PageFrame[] m_itemsArray = null;

		#endregion

		#region Public functions

		//add a frame list to the collection
		public void Attach(PageFrameList frameList)
		{
			m_items.Add(frameList);
			frameList.SetAttached(true);

			// Clear the cached array so the next GetItems call rebuilds it with this list's
			// frames.
			m_itemsArray = null;
		}

		//the array containing the frames of all lists
		public PageFrame[] GetItems()
		{
			// The cache is only cleared by Attach, so frames added to an already attached list are
			// not seen until another list is attached.
			if (m_itemsArray != null)
				return m_itemsArray;

			ArrayList al = new ArrayList();
			// Frames keep the order of attachment, then the order inside each list; FindMatching
			// depends on this order.
			foreach(PageFrameList frameList in m_items)
				foreach(PageFrame frame in frameList.ToArray())
					al.Add(frame);

			PageFrame[] items = new PageFrame[al.Count];
			al.CopyTo(items);
			m_itemsArray = items;

			return items;
		}

		//number of frame lists in the collection
		public int GetCount()
		{
			return m_items.Count;
		}

		//Gets the consecutive frames on the specified page that intersect the specified area
		public PageFrame[] FindMatching(int pageNumber,
			double pageX, double pageY, double pageWidth, double pageHeight)
		{
			ArrayList list = new ArrayList();
			bool found = false;

			PageFrame[] items = GetItems();
			int n = items.Length;
			int i = 0;
			while(true)
			{
				if (i >= n)
					break;
				PageFrame frame = items[i];
				// Only the first run of adjacent matches is returned: after a match, the first
				// frame that misses ends the scan. Matches [0,1] and [4] give only [0,1].
				if (pageNumber == frame.Index && frame.Intersects(pageX, pageY, pageWidth, pageHeight))
				{
					list.Add(frame);
					found = true;
				}
				else if (found)
					break;
				i++;
			}

			// Returns an empty array, never null, when nothing matches.
			PageFrame[] res = new PageFrame[list.Count];
			list.CopyTo(res);

			return res;
		}


		#endregion
	}
}
