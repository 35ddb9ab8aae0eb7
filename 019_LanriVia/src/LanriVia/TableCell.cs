/*
 * Holds one table cell's rectangle, index, position and scale with the RepeatingCanvas that owns
 * it, and tests whether a given rectangle touches the cell's rectangle.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal class TableCell
	{
		/// <summary>
		/// The parameter order is x, index, y, so index sits between the two coordinates.
		/// </summary>
		public TableCell(RectangleF bounds, RepeatingCanvas owner, double x, int index, double y, double scale)
		{
			this.bounds = bounds;
			this.owner = owner;
			this.index = index;
			this.x = x;
			this.y = y;
			this.scale = scale;
		}

		public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
		}

		public double X
		{
			get
			{
				return this.x;
			}
		}

		public double Y
		{
			get
			{
				return this.y;
			}
		}

		public double Scale
		{
			get
			{
				return this.scale;
			}
		}

		public RepeatingCanvas Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}

		public ElementLayouter Page
		{
			get
			{
				// Resolved through the current owner on every read; it is null when Layout()
				// returns something other than an ElementLayouter.
				return this.owner.Layout() as ElementLayouter;
			}
		}

		public bool IntersectsBounds(double x, double y, double width, double height)
		{
			RectangleF rectangleF = new RectangleF((float)x, (float)y, (float)width, (float)height);
			// A height of exactly zero (or NaN) becomes 1, otherwise a zero width does, so edge
			// lines hit: (2,0,5,0) meets bounds (0,0,10,10) only after widening.
			if (!(rectangleF.Height < 0f) && !(rectangleF.Height > 0f))
			{
				rectangleF.Height = 1f;
			}
			else if (!(rectangleF.Width < 0f) && !(rectangleF.Width > 0f))
			{
				rectangleF.Width = 1f;
			}
			return rectangleF.IntersectsWith(this.bounds);
		}

		private RectangleF bounds = RectangleF.Empty;

		private RepeatingCanvas owner;

		private int index;

		private double x;

		private double y;

		private double scale;
	}
}
