/*
 * Keeps border segments in insertion order. Items returns a fresh copy on each call. FindItems
 * returns the first contiguous run of segments whose timer counter equals the argument and whose
 * fits check passes for the given pitch and page width.
 */
using System.Collections;

namespace LanriVia
{
    internal class ItemCollection
    {
        private ArrayList m_list = new System.Collections.ArrayList();

        public ItemCollection()
        {
        }

        public void AddItem(BorderSegment obj)
        {
            m_list.Add(obj);
        }

        public BorderSegment[] Items
        {
            get
            {
                BorderSegment[] singleArray = new BorderSegment[m_list.Count];
                m_list.CopyTo(singleArray);
                return singleArray;
            }
        }

        /// <summary>
        /// get the first consecutive run of items that match
        /// </summary>
        public BorderSegment[] FindItems(double textPointPitch, int timerCounter, double page_w)
        {
            ArrayList fl = new ArrayList();
            bool flsFound = false;

            foreach (BorderSegment fl1 in m_list)
            {
                if (timerCounter != fl1.getTimerCounter() || !fl1.fits(textPointPitch, page_w))
                {
                    // Segments that fail before any match are skipped. The first failure after a
                    // match ends the scan, so later matches are ignored.
                    if (flsFound)
                        break;
                    continue;
                }

                fl.Add(fl1);
                flsFound = true;
            }

            // When nothing matches, the result is an empty array.
            BorderSegment[] fls = new BorderSegment[fl.Count];
            fl.CopyTo(fls);

            return fls;
        }
    }
}
