/*
 * Draws a box border into a PDF path stream. When all four sides share one width and one colour,
 * it strokes a single rectangle. Otherwise each side with a positive width becomes a filled
 * quadrilateral built from eight chamfered corner points. DrawQuad passes its four points to
 * DrawPath, which lets PaintPolyline handle them if it can; if not, it sets up the path state,
 * writes the first point and then the rest, and finishes the page. The file also holds a helper
 * that subtracts vertical margins, a bounds helper, an event raise, and plain data holders for
 * child entries and layout rows.
 */
using System;
using System.Drawing;
using DradaVexPdf;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Resources;

//*** This file contains internal code implementation and can be changed without notice ***
namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		/// <summary>
		/// Sets the shared blackFill colour once per type; the three-argument FromArgb gives RGB
		/// 0,0,0 at full alpha.
		/// </summary>
		static RepeatingCanvasRenderer()
		{
			blackFill = PdfColor2.FromColor(System.Drawing.Color.FromArgb(0, 0, 0));
		}

		internal void DrawBorder(System.Drawing.RectangleF A_0, RenderContext A_1)
		{
			PointF[] hh1 = null;
			RenderContext rec1 = null;

			ElementStyle b = A_1.GetBorderWidths();
			PageSection lvb = A_1.GetBorderColors();
			if (b.IsUniform() && lvb.IsUniformColor())
			{
				float lw1 = b.GetWidth();
				// A stroke is centred on its path, so the rectangle is inset by half the width.
				// With width 2, (10,10,100,50) becomes (11,11,98,48), and the outer edge of the
				// stroke lands on the original bounds.
				A_0.X += (float)lw1 / 2; A_0.Y += (float)lw1 / 2;
				A_0.Width -= (float)lw1;
				A_0.Height -= (float)lw1;

				A_1.BeginBorder();

				RenderContext rec2 = this.CreatePageOptions();
				rec2.SetTransform(A_1.GetTransform());
				rec2.SetLineWidth(lw1);
				// All sides share one colour here, so the left colour stands for all of them.
				rec2.SetStrokeColor(PdfColor2.FromColor(lvb.GetLeftColor()));
				rec2.SetFillColor(PdfColor2.Empty());

				this.DrawStyledRectangle(A_0, rec2);
			}
			else
			{
				// The indexing below shows two rings of four points each, at 0–3 and 4–7. Each
				// side's quad joins two adjacent points of the first ring with the matching pair
				// of the second.
				hh1 = LanriVia.PdfUtilities.GetChamferedPoints(A_0, A_1.GetBorderWidths().GetLeft(), A_1.GetBorderWidths().GetTop(), A_1.GetBorderWidths().GetRight(), A_1.GetBorderWidths().GetBottom());
				rec1 = this.CreatePageOptions();
				// Sides are filled rather than stroked, so each one is a solid shape whose slanted
				// ends meet its neighbours at the corners.
				rec1.SetStrokeColor(PdfColor2.Empty());
				rec1.SetLineWidth(0);

				// A side with zero width is skipped. The same context object is reused for every
				// side, and only its fill colour changes.
				if (A_1.GetBorderWidths().GetLeft() > 0)
				{
					rec1.SetFillColor(PdfColor2.FromColor(A_1.GetBorderColors().GetLeftColor()));
					this.DrawQuad(rec1, hh1[3], hh1[0], hh1[4], hh1[7]);

				}

                if (A_1.GetBorderWidths().GetTop() > 0)
                {
                    rec1.SetFillColor(PdfColor2.FromColor(A_1.GetBorderColors().GetTopColor()));
                    this.DrawQuad(rec1, hh1[0], hh1[1], hh1[5], hh1[4]);

                }

                if (A_1.GetBorderWidths().GetRight() > 0)
                {
                    rec1.SetFillColor(PdfColor2.FromColor(A_1.GetBorderColors().GetRightColor()));
                    this.DrawQuad(rec1, hh1[1], hh1[2], hh1[6], hh1[5]);

                }

                if (A_1.GetBorderWidths().GetBottom() > 0)
                {
                    rec1.SetFillColor(PdfColor2.FromColor(A_1.GetBorderColors().GetBottomColor()));
                    this.DrawQuad(rec1, hh1[2], hh1[6], hh1[7], hh1[3]);

                }
            }
		}

		public void DrawQuad(RenderContext A_0, PointF A_1, PointF A_2, PointF A_3, PointF A_4)
		{
			// A null context throws before anything is written.
			if (A_0 == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\t$zyr<x{p=x:{", 18));

			PointF[] hh1 = { A_1, A_2, A_3, A_4 };

			this.DrawPath(hh1, A_0, RectangleF.Empty);
		}

		private void DrawPath(PointF[] A_0, RenderContext A_1, RectangleF A_2)
		{	
			if (A_0 == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			// A true result from PaintPolyline means the path is fully handled, so none of the
			// writes below happen.
			if (!this.PaintPolyline(A_0, A_1, A_2))
			{
				this.RenderCanvasRect(A_1, A_2);
				this.DrawBorders(A_1, A_2);
				this.RenderFooterElements(A_1, A_1.GetFillColor());
				this.RenderHeaderElements(A_1, A_1.GetStrokeColor());

				// Every point is converted the same way: TransformUnit on each coordinate, then
				// TransformPoint. The first point goes through WritePoint and the rest through
				// WritePoint2. An empty array fails at index 0.
				PointF h1 = A_0[0];
				h1.X = this.TransformUnit(h1.X);
				h1.Y = this.TransformUnit(h1.Y);
				h1 = this.TransformPoint(h1);
				this.WritePoint(h1);

				int lw1 = 1;
				int lw2 = A_0.Length;
				while (lw1 < lw2)
				{
					PointF h2 = A_0[lw1];
					h2.X = this.TransformUnit(h2.X);
					h2.Y = this.TransformUnit(h2.Y);
					h2 = this.TransformPoint(h2);
					this.WritePoint2(h2);

					lw1++;
				}

				this.WriteSpacing();
				this.WriteFooter(A_1);
				this.ApplyPageState(A_1);
				this.FinishPage();
			}
		}

		private double ComputeOffset(float A_0, TextFont A_1, RenderContext A_2)
		{
			ElementStyle pdfOutlineParams1 = ResolveMargin(A_2);
			ElementStyle pdfOutlineParams2 = ResolveLength(A_2);
			A_0 = this.TransformUnit(A_0);

			// The result is the converted A_0 minus the converted top and bottom of both styles.
			// If those convert to 5, 5, 2 and 3, a converted 100 yields 85.
			return A_0 - (this.TransformUnit(pdfOutlineParams1.GetBottom()) + this.TransformUnit(pdfOutlineParams1.GetTop()) + this.TransformUnit(pdfOutlineParams2.GetTop()) + this.TransformUnit(pdfOutlineParams2.GetBottom()));
		}

		private System.Drawing.RectangleF GetBounds(PointF[] A_0)
		{

			// There is one type byte per point, plus one for a closing point that repeats the
			// first. Four points give five entries: Start, then four Line entries.
			byte[] hh1 = new byte[A_0.Length + 1];
			hh1[0] = (byte)System.Drawing.Drawing2D.PathPointType.Start;

			int lw1 = 1;
			int lw2 = hh1.Length;

			while (lw1 < lw2)
			{
				hh1[lw1] = (byte)System.Drawing.Drawing2D.PathPointType.Line;
				lw1++;
			}

			PointF[] hh2 = new PointF[A_0.Length + 1];
			A_0.CopyTo(hh2, 0);
			hh2[hh2.Length - 1] = hh2[0];

			System.Drawing.Drawing2D.GraphicsPath graphicsPath1 = new System.Drawing.Drawing2D.GraphicsPath(hh2, hh1);
			graphicsPath1.CloseFigure();

			// Returns the smallest axis-aligned rectangle enclosing the closed polygon.
			return graphicsPath1.GetBounds();
		}

		internal void OnRender(ParameterSet A_0)
		{
			// The delegate is invoked only when something is subscribed.
			if (this.documentContext != null)
				this.documentContext(this, A_0);
		}

		internal class ChildEntry
		{
			public PointF Location;
			public SizeF Size;
			public PageCanvasElement Style;
			public RectangleF Bounds;
		}

		internal class ChildRecord
		{
			public PointF Location;
			public SizeF Size;
			public PageCanvasElement Style;
			public RectangleF Bounds;
		}

		class LayoutRow
		{
			public int Index;
			public double Scale;
			public double Offset;
			public BorderStyle Layout = new BorderStyle();
			public TransformState StartTransform = new TransformState();
			public TransformState EndTransform = new TransformState();
			public bool VisibleFlag;
			public bool LockedFlag;
			public double OpacityValue;
			public double DepthValue;
			/// <summary>
			/// Starts at -1 rather than 0.
			/// </summary>
			public int LevelValue = -1;
			public Hashtable Properties = new Hashtable();


			/// <summary>
			/// Only index, scale and offset are set here. Each row gets its own Layout, transforms
			/// and property table, so rows never share them.
			/// </summary>
			public LayoutRow(int A_0, double A_1, double A_2)
			{
				this.Index = A_0;
				this.Scale = A_1;
				this.Offset = A_2;
			}


			public bool Visible
			{
				get	{ return this.VisibleFlag; }
				set { this.VisibleFlag = value; }
			}


			public bool Locked
			{
				get { return this.LockedFlag; }
				set { this.LockedFlag = value; }
			}

			public double Opacity
			{
				get { return this.OpacityValue; }
				set { this.OpacityValue = value; }
			}

			public double Depth
			{
				get { return this.DepthValue; }
				set { this.DepthValue = value; }
			}
			public int Level
			{
				get { return this.LevelValue; }
				set { this.LevelValue = value; }
			}

		}
	}
}
