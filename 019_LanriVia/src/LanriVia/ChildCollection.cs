using System;
using System.Collections;

namespace LanriVia
{
    /// <summary>
    /// Represents a group of table cell collections.
    /// </summary>
    class ChildCollection
    {
        System.Collections.ArrayList _boxPositionList = new System.Collections.ArrayList();

        /// <summary>
        /// Gets the number of cell collections in the list.
        /// </summary>
        public int Count
        {
            get { return _boxPositionList.Count; }
        }

        private TableCell[] _boxPositions = null;

        /// <summary>
        /// Adds a cell collection to the list and seals it.
        /// </summary>
        /// <param name="cellCollection">A cell collection</param>
        public void Attach(CellCollection cellCollection)
        {
            _boxPositionList.Add(cellCollection);

            // Sealing marks the collection as owned by this group; its cells are read only when
            // the cache is rebuilt.
            cellCollection.IsSealed = true;
            // Clears the cached flattened array so the next Children read includes the newly
            // attached collection.
            _boxPositions = null;
        }

        /// <summary>
        /// Gets the cells of all the collections in the list as an array.
        /// </summary>
        public TableCell[] Children
        {
            get
            {
                // The same cached array instance is returned until the next Attach, so callers
                // must not modify it.
                if (_boxPositions != null)
                    return _boxPositions;

                ArrayList list = new ArrayList();
                foreach (CellCollection cellCollection in _boxPositionList)
                {
                    TableCell[] cells = cellCollection.ToCellArray;
                    for (int i = 0; i < cells.Length; i++)
                        list.Add(cells[i]);
                }

                TableCell[] boxPositions = new TableCell[list.Count];
                list.CopyTo(boxPositions);

                _boxPositions = boxPositions;
                return boxPositions;
            }
        }


        /// <summary>
        /// Gets the first contiguous run of cells with the given index that intersect the given bounds.
        /// </summary>
        /// <param name="index">Cell index</param>
        /// <param name="left">Bounds left</param>
        /// <param name="top">Bounds top</param>
        /// <param name="width">Bounds width</param>
        /// <param name="height">Bounds height</param>
        /// <returns>The matching cells</returns>
        public TableCell[] Filter(int index, double left, double top, double width, double height)
        {
            ArrayList list = new ArrayList();
            bool found = false;

            foreach (TableCell cell in this.Children)
            {
                // As with text fragments, only the first contiguous run of matching cells is
                // taken; Children order, following attach order and then each collection's order,
                // decides which run that is.
                if (index == cell.Index && cell.IntersectsBounds(left, top, width, height))
                {
                    list.Add(cell);
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }

            // An empty result yields a zero-length array.
            TableCell[] cells = new TableCell[list.Count];
            list.CopyTo(cells);
            return cells;
        }
    }
}
