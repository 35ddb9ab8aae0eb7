/*
 * Collects layout pieces and reports which of them fall in a given area. ClipRect tests whether an
 * area lies fully inside fixed bounds. ShapeCollection keeps ClipRegion items in insertion order
 * and filters them by offset and vertical range. SectionGroup and RowGroup flatten the cells of
 * their members into a cached array and filter that array by index and visibility.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

#pragma warning disable 1591, 1573, 219
namespace LanriVia
{
	#region ClipRect

internal class ClipRect
{
	public ClipRect(RectangleF bounds)
	{
		this.rect = bounds;
	}

	public RectangleF Bounds()
	{
		return this.rect;
	}

	public bool Encloses(double x, double y, double width, double height)
	{
		RectangleF area = new RectangleF((float)x, (float)y, (float)width, (float)height);
		// A zero height is raised to 1, and a zero width is raised only when the height is
		// nonzero, so a 0x0 area becomes 0x1. Example: bounds (0,0,10,10) and area (2,3,0,0)
		// become (2,3,0,1); its bottom of 4 is within 10, so the result is true.
		if (area.Height == 0)
			area.Height = 1;
		else if (area.Width == 0)
			area.Width = 1;
		// All four edges are compared inclusively, so an area equal to the bounds counts as
		// enclosed.
		if (this.rect.Top <= area.Top &&
			this.rect.Left <= area.Left &&
			this.rect.Bottom >= area.Bottom &&
			this.rect.Right >= area.Right)
		{
			return true;
		}
		
		return false;
	}
	private RectangleF rect = RectangleF.Empty;
}

	#endregion


	#region ShapeCollection

internal class ShapeCollection
{
	private ArrayList shapes = new ArrayList();

	public void Add(ClipRegion area)
	{
		this.shapes.Add(area);
	}

	public ClipRegion[] Shapes()
	{
		ClipRegion[] res;
		
		 res = new ClipRegion[this.shapes.Count];
        this.shapes.CopyTo(res);
        return res;
	}
    	
	public ClipRegion[] Query(double y, int yOffset, double height)
	{
		ArrayList list = new ArrayList();
        bool hasCells = false;
        
        // The scan assumes matching cells are adjacent in insertion order. After the first match,
        // the first non-matching cell ends the loop, so a later match is never returned. If
        // nothing matches, the result is an empty array.
        foreach(ClipRegion cell in this.shapes)
        {
        	if (yOffset == cell.GetOffset() && cell.Intersects(y, height) == true)
        	{
                list.Add(cell);
                hasCells = true;
        	}
        	else if (hasCells == true)
        	{
        		break;
        	}
        }
        
		ClipRegion[] res;
		
		res = new ClipRegion[list.Count];
        list.CopyTo(res);
        return res;
	}
}

	#endregion


	#region SectionGroup

internal class SectionGroup

{
	private ArrayList sections = new ArrayList();

	/// <summary>
	/// Holds the flattened cells built by Cells; null means the array must be rebuilt.
	/// </summary>
	private BandRun[] cachedCells = null;

	
	public void AddSection(RowFragment table)
	{
		this.sections.Add(table);
		table.SetGrouped(true);
		// Clearing the cache makes the next Cells call include the new section's cells.
		cachedCells = null;
	}

	public BandRun[] Cells()
	{
		if (cachedCells == null)
		{
			ArrayList list = new ArrayList();
			
			foreach(RowFragment table in this.sections)
			{
				foreach(BandRun cell in table.GetCells())
				{
					list.Add(cell);
				}
			}

			BandRun[] cells;
			cells = new BandRun[list.Count];
			list.CopyTo(cells);
			cachedCells = cells;
		}
		
		// Every caller receives the same array instance until the cache is cleared, so changes to
		// its elements are seen by later calls and by HitTest.
		return cachedCells;
	}

	public int SectionCount()
	{
		return sections.Count;
	}

	public BandRun[] HitTest(int y, double x, double gapWidth, double pageWidth, double columnWidth)
	{
		ArrayList list = new ArrayList();
        bool hasCells = false;
        
        foreach(BandRun cell in this.Cells())
        {
        	// As in Query, the first failing cell after a run of matches ends the scan.
        	if (y == cell.GetIndex() && cell.IsVisible(x, gapWidth, pageWidth, columnWidth) == true)
        	{
                list.Add(cell);
                hasCells = true;
        	}
        	else if (hasCells == true)
        	{
                break;
        	}
        }
        
		BandRun[] res;
		
		res = new BandRun[list.Count];
        list.CopyTo(res);
        return res;
	}
}

	#endregion


	#region RowGroup

internal class RowGroup
{
	private ArrayList rows = new ArrayList();

	private DecorationRun[] cachedTiles = null;

	public void AddRow(ColumnBox table)
	{
		this.rows.Add(table);
		table.SetGrouped(true);
		// Clearing the cache makes the next Tiles call include the new row's cells.
		cachedTiles = null;
	}

	public DecorationRun[] Tiles()
	{
		if (cachedTiles == null)
		{
			ArrayList list = new ArrayList();
			
			foreach(ColumnBox table in this.rows)
			{
				foreach(DecorationRun cell in table.GetCells())
				{
					list.Add(cell);
				}
			}

			DecorationRun[] cells;
			cells = new DecorationRun[list.Count];
			list.CopyTo(cells);
			cachedTiles = cells;
		}
		
		return cachedTiles;
	}

	public int RowCount()
	{
		return rows.Count;
	}

	public DecorationRun[] HitTest(int y, double x, double gapHeight, double pageHeight, double columnHeight)
	{
		ArrayList list = new ArrayList();
        bool hasCells = false;
        
        foreach(DecorationRun cell in this.Tiles())
        {
        	// The scan stops at the first failing tile after a match, so matching tiles must be
        	// adjacent in the flattened order.
        	if (y == cell.GetIndex() && cell.IsVisible(x, gapHeight, pageHeight, columnHeight) == true)
        	{
                list.Add(cell);
                hasCells = true;
        	}
        	else if (hasCells == true)
        	{
                break;
        	}
        }
        
		DecorationRun[] res;
		
		res = new DecorationRun[list.Count];
        list.CopyTo(res);
        return res;
	}	
}

	#endregion


} // LanriVia
