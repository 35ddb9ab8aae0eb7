/*
 * Holds rows in the order they were added and exposes their cells as one flattened array. That
 * array is built lazily and cached until AddRow clears it. FindCells walks the flattened array
 * looking for cells on one page that match an area, and stops at the first non-match after a
 * match. It therefore returns only the earliest contiguous run. The cached array is returned
 * directly, so all callers share the same instance.
 */
using System.Collections;

namespace LanriVia
{
    internal class RowCollection
    {
        private ArrayList m_list = new System.Collections.ArrayList();
        private BackgroundLayer[] m_elements;

        public RowCollection()
        {
        }

        /// <summary>
        /// adds one row to collection
        /// </summary>
        public void AddRow(Row element)
        {
            m_list.Add(element);

            element.setIsInCollection(true);
            // Invalidates the cache so the next Cells read includes this row's cells.
            m_elements = null;
        }

        /// <summary>
        /// get all cells of the rows in the collection
        /// </summary>
        public BackgroundLayer[] Cells
        {
            get
            {
                // A rebuild happens only here. Cells a row gains after the cache was built stay
                // invisible until another row is added.
                if (m_elements == null)
                {
                    ArrayList cells = new ArrayList();
                    foreach (Row row in m_list)
                    {
                        BackgroundLayer[] rowCells = row.getCells();
                        for (int i = 0; i < rowCells.Length; i++)
                        {
                            BackgroundLayer cell = rowCells[i];
                            cells.Add(cell);
                        }
                    }

                    BackgroundLayer[] list = new BackgroundLayer[cells.Count];
                    cells.CopyTo(list);
                    m_elements = list;

                    return list;
                }

                return m_elements;
            }
        }

        public int Count
        {
            get
            {
                return m_list.Count;
            }
        }

        /// <summary>
        /// get the first consecutive run of cells in a page and area
        /// </summary>
        public BackgroundLayer[] FindCells(int page, double left, double top, double width, double height)
        {
            ArrayList pageList = new ArrayList();
            bool found = false;

            // Adjacency follows row insertion order, then each row's getCells order. A match on
            // another page breaks a run just as an out-of-area cell does.
            BackgroundLayer[] cells = Cells;
            for (int k = 0; k < cells.Length; k++)
            {
                BackgroundLayer element = cells[k];
                if (element.Page == page && element.MatchesBounds(left, top, width, height))
                {
                    pageList.Add(element);
                    found = true;
                }
                else if (found)
                {
                    // For example, with matches at positions 0, 1 and 4, the result holds the
                    // cells at 0 and 1 only.
                    break;
                }
            }

            // When nothing matches, the result is an empty array, not null.
            BackgroundLayer[] pageElements = new BackgroundLayer[pageList.Count];
            pageList.CopyTo(pageElements);

            return pageElements;
        }
    }
}
