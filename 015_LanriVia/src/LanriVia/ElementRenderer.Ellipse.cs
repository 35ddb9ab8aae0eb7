/*
 * Paints one element read from a native record, and a white backdrop for the page or surface. Both
 * methods follow the same order: when clipping is on, open clip regions for the vertical span,
 * then band and decoration runs for the box, draw, and finally call RenderElements with null for
 * each kind. Every lookup shifts Y by VerticalOffset and uses the current page number, so both
 * must be set on renderContext first. Fill and stroke come from the shared cache from GetCache.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Security;
using Microsoft.Win32.SafeHandles;


#pragma warning disable 0168 // variable declared but not used
#pragma warning disable 0219 // variable assigned but not used
#pragma warning disable 0414 // private field assigned but not used

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		private void PaintElement(IntPtr A_0)
		{
			// Copies the record at the pointer into an ElementInfo and converts its bounds to
			// device units, so every later test and draw uses device coordinates.
			ElementInfo info = (ElementInfo)(object)ReadStructure(A_0, typeof(ElementInfo));
			RectangleF bounds = LogicalToDeviceRectangle(FontBounds.ToRectangleF(info.Bounds));

			// While the cache holds a path, the element only adds its ellipse to the clip path and
			// nothing is painted.
			if (GetCache().HasPath())
			{
				GetCache().ClipPath().AddEllipse(bounds);
				return;
			}

			bool excluded = false;
			if (renderContext.ExcludedAreas().Count() > 0)
			{
				// Any intersection with an excluded area skips the element before any clip or run
				// is opened.
				excluded = renderContext.ExcludedAreas().Intersects((double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
			}
			if (excluded)
				return;

			if (clipEnabled)
			{
				ClipRegion[] clipRegions = renderContext.ClipRegions().GetRegions((double)(renderContext.VerticalOffset() + bounds.Y), renderContext.CurrentPage().PageNumber, (double)bounds.Height);
				RenderElements(clipRegions);
			}

			if (renderContext.BandRuns().Count() > 0)
			{
				BandRun[] bandRuns = renderContext.BandRuns().GetRuns(renderContext.CurrentPage().PageNumber, (double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				RenderElements(bandRuns);
			}

			if (renderContext.DecorationRuns().Count() > 0)
			{
				DecorationRun[] decorationRuns = renderContext.DecorationRuns().GetRuns(renderContext.CurrentPage().PageNumber, (double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				RenderElements(decorationRuns);
			}

			// Fill needs both a brush and DrawBackgrounds, while the stroke needs only a pen, so
			// borders still draw when backgrounds are off.
			if (GetCache().FillBrush() != null && renderContext.DrawBackgrounds())
			{
				GetCanvas().FillEllipse(GetCache().FillBrush(), bounds);
			}

			if (GetCache().StrokePen() != null)
			{
				GetCanvas().DrawEllipse(GetCache().StrokePen(), bounds);
			}

			// Clip is closed under the same clipEnabled test that opened it; the band and
			// decoration null calls run even when no runs were passed.
			if (clipEnabled)
			{
				RenderElements((ClipRegion[])null);
			}
			RenderElements((BandRun[])null);
			RenderElements((DecorationRun[])null);
		}

		private void PaintSelection()
		{
			// Returns only when a context exists and hides the selection; a null context
			// continues.
			if (renderContext != null && !renderContext.IsSelectionVisible())
				return;

			RectangleF area = RectangleF.Empty;
			bool hasArea = false;

			// With clipping, a 612 by 792 page gives the area (0, 0, 612, 792); without it, the
			// surface size is used, and only when the canvas is a RepeatingCanvasRenderer2.
			if (clipEnabled)
			{
				if (renderContext.CurrentPage() != null)
				{
					area = new RectangleF(0f, 0f, (float)renderContext.CurrentPage().Size.Width, (float)renderContext.CurrentPage().Size.Height);
					hasArea = true;
				}
			}
			else
			{
				RepeatingCanvasRenderer2 renderer = (object)GetCanvas() as RepeatingCanvasRenderer2;
				ElementContent surface = null;
				if (renderer != null)
				{
					surface = renderer.Page().Surface();
				}
				if (surface != null)
				{
					area = new RectangleF(0f, 0f, surface.GetSize().Width, surface.GetSize().Height);
					hasArea = true;
				}
			}

			if (!hasArea)
				return;

			if (clipEnabled)
			{
				ClipRegion[] clipRegions = renderContext.ClipRegions().GetRegions((double)(renderContext.VerticalOffset() + area.Y), renderContext.CurrentPage().PageNumber, (double)area.Height);
				RenderElements(clipRegions);
			}

			if (renderContext.BandRuns().Count() > 0)
			{
				BandRun[] bandRuns = renderContext.BandRuns().GetRuns(renderContext.CurrentPage().PageNumber, (double)area.X, (double)(renderContext.VerticalOffset() + area.Y), (double)area.Width, (double)area.Height);
				RenderElements(bandRuns);
			}

			if (renderContext.DecorationRuns().Count() > 0)
			{
				DecorationRun[] decorationRuns = renderContext.DecorationRuns().GetRuns(renderContext.CurrentPage().PageNumber, (double)area.X, (double)(renderContext.VerticalOffset() + area.Y), (double)area.Width, (double)area.Height);
				RenderElements(decorationRuns);
			}

			SolidBrush brush = new SolidBrush(Color.White);
			// The finally frees the brush even if the fill throws.
			try
			{
				GetCanvas().FillRectangles(brush, new RectangleF[] { area });
			}
			finally
			{
				brush.Dispose();
			}

			if (clipEnabled)
			{
				RenderElements((ClipRegion[])null);
			}
			RenderElements((BandRun[])null);
			RenderElements((DecorationRun[])null);
		}
	}
}
