/*
 * Draws box borders and closed polygons into the page output. DrawBox takes one of two paths. A
 * border with uniform widths and matching colors becomes a single stroked rectangle. Any other
 * border becomes one filled quadrilateral per side of nonzero width, built from octagon points.
 * DrawQuad passes its four points to DrawPathSegments, which writes the context settings, converts
 * each point to page coordinates, closes the path and paints it. The nested BoxInfo, PlacedBlock
 * and ElementState records carry the per-line placement data that ArrangeLines fills and
 * EmitPlacedItems draws.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		private static readonly PdfColor2 blackBrush = PdfColor2.FromColor(Color.FromArgb(0, 0, 0));


		internal void DrawBox(RectangleF A_0, RenderContext A_1)
		{
			Thickness widths = A_1.GetTint();
			BorderColors colors = A_1.GetShape();
			float lineWidth;
			PointF[] corners;
			// Mixed widths or mixed colors take the per-side path. Each side with width 0 is
			// skipped, and each drawn side carries its own color as the shadow with an empty glow.
			if (!widths.IsUniform || !colors.AreAllSame())
			{
				corners = PdfHelper.GetOctagonPoints(A_0, A_1.GetTint().Left, A_1.GetTint().Bottom, A_1.GetTint().Top, A_1.GetTint().Right);
				RenderContext sideContext = CreateDefaultOptions();
				sideContext.SetGlow(PdfColor2.Empty);
				sideContext.SetZoom(0f);
				if (A_1.GetTint().Left > 0f)
				{
					sideContext.SetShadow(PdfColor2.FromColor(A_1.GetShape().Left()));
					DrawQuad(sideContext, corners[3], corners[0], corners[4], corners[7]);
				}
				if (A_1.GetTint().Bottom > 0f)
				{
					sideContext.SetShadow(PdfColor2.FromColor(A_1.GetShape().Bottom()));
					DrawQuad(sideContext, corners[0], corners[1], corners[5], corners[4]);
				}
				if (A_1.GetTint().Top > 0f)
				{
					sideContext.SetShadow(PdfColor2.FromColor(A_1.GetShape().Top()));
					DrawQuad(sideContext, corners[1], corners[2], corners[6], corners[5]);
				}
				if (A_1.GetTint().Right > 0f)
				{
					sideContext.SetShadow(PdfColor2.FromColor(A_1.GetShape().Right()));
					DrawQuad(sideContext, corners[2], corners[6], corners[7], corners[3]);
				}
				return;
			}
			lineWidth = widths.UniformValue;
			// The rectangle is inset by half the line width so that a stroke centered on the path
			// stays inside the original box. For example, box 0,0,100,50 with width 4 becomes
			// 2,2,96,46.
			A_0.X += lineWidth / 2f;
			A_0.Y += lineWidth / 2f;
			A_0.Width -= lineWidth;
			A_0.Height -= lineWidth;
			A_1.GetHeader();
			RenderContext outlineContext = CreateDefaultOptions();
			// The outline gets the caller's current matrix, so it is drawn under the same
			// transform as the box.
			outlineContext.GetTransform().SetCurrentMatrix(A_1.GetTransform().CurrentMatrix());
			outlineContext.SetZoom(lineWidth);
			outlineContext.SetGlow(PdfColor2.FromColor(colors.Left()));
			outlineContext.SetShadow(PdfColor2.Empty);
			DrawRectWithWriter(A_0, outlineContext);
		}

		public void DrawQuad(RenderContext A_0, PointF A_1, PointF A_2, PointF A_3, PointF A_4)
		{
			if (A_0 == null)
			{
				throw new Exception("Argument aCanvas is null!");
			}
			PointF[] pts = new PointF[]
			{
			    A_1,
			    A_2,
			    A_3,
			    A_4
			};
			DrawPathSegments(pts, A_0, RectangleF.Empty);
		}

		private void DrawPathSegments(PointF[] A_0, RenderContext A_1, RectangleF A_2)
		{
			if (A_0 == null)
			{
				throw new Exception("Argument APoints is null!");
			}
			// When TryDrawRepeating succeeds, nothing else is written for this path.
			if (TryDrawRepeating(A_0, A_1, A_2))
			{
				return;
			}
			RenderRectangleElement(A_1, A_2);
			RenderCell(A_1, A_2);
			RenderBorder(A_1, A_1.GetGlow());
			RenderElement(A_1, A_1.GetShadow());
			// The first point is emitted through EmitPoint, and each later point through
			// WritePathPoint. Every point is converted to page units and then to a page point
			// first.
			PointF point = A_0[0];
			point.X = ToPageUnit(point.X);
			point.Y = ToPageUnit(point.Y);
			point = ToPagePoint(point);
			EmitPoint(point);
			for (int i = 1; i < A_0.Length; i++)
			{
				point = A_0[i];
				point.X = ToPageUnit(point.X);
				point.Y = ToPageUnit(point.Y);
				point = ToPagePoint(point);
				WritePathPoint(point);
			}
			this.ClosePath();
			PaintPath(A_1.GetShadow(), A_1.GetGlow(), A_1);
			ProcessElement(A_1);
			CommitRepeatingPage();
		}

		private double ComputeAvailableWidth(float A_0, FontHandle A_1, RenderContext A_2)
		{
			Thickness style = ResolveStyle(A_2);
			Thickness parentInsets = FindParent(A_2);
			A_0 = ToPageUnit(A_0);
			// Subtracts the right and bottom insets of both the context style and the parent, each
			// converted to page units, from the width converted the same way.
			return A_0 - (ToPageUnit(style.Right) + ToPageUnit(style.Bottom) + ToPageUnit(parentInsets.Bottom) + ToPageUnit(parentInsets.Right));
		}

		private RectangleF GetPathBounds(PointF[] A_0)
		{
			// Point types follow GraphicsPath: 0 starts the figure and 1 adds a line. With 3
			// points the path gets 4 points typed 0,1,1,1, the last one repeating the first to
			// close the figure.
			byte[] array = new byte[A_0.Length + 1];
			array[0] = 0;
			int num = 1;
			int num2 = array.Length;
			while (num < num2)
			{
				array[num] = 1;
				num++;
			}
			PointF[] array2 = new PointF[A_0.Length + 1];
			A_0.CopyTo(array2, 0);
			array2[array2.Length - 1] = array2[0];
			GraphicsPath path = new GraphicsPath(array2, array);
			path.CloseFigure();
			return path.GetBounds();
		}

		internal void RaiseChanged(ArgumentSet A_0)
		{
			// Raising with no handler attached does nothing.
			if (this.changeHandler == null)
			{
				return;
			}
			this.changeHandler(this, A_0);
		}

		/// <summary>
		/// Queued by ArrangeLines for a cell and drawn by EmitPlacedItems, which casts Appearance
		/// to ElementGroup. PlacedBlock plays the same role for column pieces.
		/// </summary>
		internal class BoxInfo
		{
			public PointF Location;

			public SizeF Size;

			public RepeatingCanvas Appearance;

			public RectangleF Bounds;
		}

		internal class PlacedBlock
		{
			public PointF Origin;

			public SizeF Extent;

			public RepeatingCanvas Appearance;

			public RectangleF Bounds;
		}

		/// <summary>
		/// One layout line. IsSelected and IsLocked record that its cell pass or column pass has
		/// run. Scale and Offset hold the resulting heights in page units. Children, StartMarker
		/// and EndMarker are the keys looked up in the cell and column group tables.
		/// </summary>
		private class ElementState
		{
			public int Id;

			public double Start;

			public double End;

			public bool isSelected;

			public bool isLocked;

			public double scale;

			public double offset;

			public System.Collections.Generic.List<FlowItem> Children = new System.Collections.Generic.List<FlowItem>();

			public System.Collections.Generic.List<Cell2> StartMarker = new System.Collections.Generic.List<Cell2>();

			public System.Collections.Generic.List<Cell2> EndMarker = new System.Collections.Generic.List<Cell2>();

			public int level = -1;

			public Hashtable Properties = new Hashtable();

			public ElementState(int A_0, double A_1, double A_2)
			{
				this.Id = A_0;
				this.Start = A_1;
				this.End = A_2;
			}

			public bool IsSelected
			{
				get { return this.isSelected; }
				set { this.isSelected = value; }
			}

			public bool IsLocked
			{
				get { return this.isLocked; }
				set { this.isLocked = value; }
			}

			public double Scale
			{
				get { return this.scale; }
				set { this.scale = value; }
			}

			public double Offset
			{
				get { return this.offset; }
				set { this.offset = value; }
			}

			public int Level
			{
				get { return this.level; }
				set { this.level = value; }
			}
		}
	}
}
