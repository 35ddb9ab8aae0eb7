/*
 * Holds columns in the order they were added and exposes all their cells as one flattened array.
 * That array is built on first read and cached until another column is added. FindTiles scans the
 * flattened array for cells on one page that match an area, and returns only the first unbroken
 * run of matches. Because the cached array is handed out as is, every caller shares the same
 * instance.
 */
using System.Collections;

namespace LanriVia
{
    internal class ColumnCollection
    {
        private ArrayList m_list = new System.Collections.ArrayList();
        private Cell[] m_elements;

        public ColumnCollection()
        {
        }

        /// <summary>
        /// adds one column to collection
        /// </summary>
        public void AddColumn(Column element)
        {
            m_list.Add(element);

            element.setIsInCollection(true);
            // Dropping the cache forces the next Tiles read to rebuild it with this column's cells
            // included.
            m_elements = null;
        }

        /// <summary>
        /// get all tiles of the columns in the collection
        /// </summary>
        public Cell[] Tiles
        {
            get
            {
                // The array is rebuilt only when the cache is empty. Cells a column gains after
                // the rebuild appear only after the next AddColumn.
                if (m_elements == null)
                {
                    ArrayList tiles = new ArrayList();
                    foreach (Column column in m_list)
                    {
                        Cell[] columnTiles = column.getCells();
                        for (int i = 0; i < columnTiles.Length; i++)
                        {
                            Cell tile = columnTiles[i];
                            tiles.Add(tile);
                        }
                    }

                    Cell[] list = new Cell[tiles.Count];
                    tiles.CopyTo(list);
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
        /// get the first consecutive run of tiles in a page and area
        /// </summary>
        public Cell[] FindTiles(int page, double left, double top, double width, double height)
        {
            ArrayList pageList = new ArrayList();
            bool found = false;

            // The scan order is column insertion order, then each column's getCells order. A run
            // therefore means cells that are adjacent in that order.
            Cell[] tiles = Tiles;
            for (int k = 0; k < tiles.Length; k++)
            {
                Cell element = tiles[k];
                if (element.Page == page && element.MatchesBounds(left, top, width, height))
                {
                    pageList.Add(element);
                    found = true;
                }
                else if (found)
                {
                    // For example, if matches sit at indices 2, 3 and 6, only the cells at 2 and 3
                    // are returned.
                    break;
                }
            }

            // When nothing matches, the result is an empty array, not null.
            Cell[] pageElements = new Cell[pageList.Count];
            pageList.CopyTo(pageElements);

            return pageElements;
        }
    }
}
