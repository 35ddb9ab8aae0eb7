using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using LanriVia;

using System.Runtime.CompilerServices;


namespace LanriVia
{
	/// <summary>
	///  Used internally for drawing paths on a PDF canvas
	/// </summary>
	internal partial class PathRenderer : PageElementBase
	{
		#region Private Fields

		bool containerOpen = false;

		bool isClipEnabled = false;
        bool isOutlineOnly = false;

        bool hasClip = false;

        GraphicsPath clipPath = null;

        Region clipRegion = null;

		BorderSegment[] segments = null;

		BackgroundLayer[] bodyElements = null;

        Cell[] dashes = null;

		Image backgroundImage = null;

		PdfCanvas pdfCanvas = null;

		ICanvasLayout pageLayout = null;

		IRenderContext canvasState = null;

		Graphics graphics = null;

		Region boundsRegion = null;

        LayoutState layoutState;

        bool hasOutline = true;
		
		#endregion


		#region Public Accessors

		public PdfCanvas Canvas()
		{
			return pdfCanvas;
		}

		public CanvasPageRenderer CurrentSection()
		{
			return pageLayout as CanvasPageRenderer;
		}

		public Graphics TargetGraphics()
		{
			return graphics;
		}

		public void SetHeaderElements(BorderSegment[] value)
		{
			this.segments = value;
		}

		public void SetBodyElements(BackgroundLayer[] value)
		{
			this.bodyElements = value;
		}

		public void SetFooterElements(Cell[] value)
		{
			this.dashes = value;
		}

		RectangleF ElementBounds()
		{
			return RectangleF.Empty;
		}

		public Matrix TransformMatrix()
		{
			return TargetGraphics().Transform;
		}

		public void SetTransformMatrix(Matrix value)
		{
			TargetGraphics().Transform = value;
			this.ResetLayoutState();
		}

		public float PageScale()
		{
			return TargetGraphics().PageScale;
		}

		public void SetPageScale(float value)
		{
			TargetGraphics().PageScale = value;

			if (TargetGraphics().PageScale != 1f)
			{
				Matrix savedTransform = TransformMatrix();
				try
				{
					Matrix scaleTransform = new Matrix();
					scaleTransform.Scale(TargetGraphics().PageScale, TargetGraphics().PageScale);
					TargetGraphics().Transform = scaleTransform;
					this.ResetLayoutState();
				}
				finally
				{
					TargetGraphics().Transform = savedTransform;
				}
			}
		}

		public GraphicsUnit PageUnit()
		{
			return TargetGraphics().PageUnit;
		}

		public void SetPageUnit(GraphicsUnit value)
		{
			TargetGraphics().PageUnit = value;
		}

		#endregion


		#region Public Constructor

		/// <summary>
		/// Create a PathRenderer object
		/// </summary>
		/// <param name="pdfCanvas"></param>
		/// <param name="pageLayout"></param>
		public PathRenderer(PdfCanvas pdfCanvas, ICanvasLayout pageLayout) :
			this(pdfCanvas, pageLayout, null)
		{
			
		}

		/// <summary>
		/// Create a PathRenderer object
		/// </summary>
		/// <param name="pdfCanvas"></param>
		/// <param name="pageLayout"></param>
		/// <param name="canvasState"></param>
		public PathRenderer(PdfCanvas pdfCanvas, ICanvasLayout pageLayout, 
            IRenderContext canvasState)
		{
			if (canvasState != null && canvasState.PageTemplate() != null)
			{
                isClipEnabled = canvasState.PageTemplate().ClipEnabled;
                isOutlineOnly = canvasState.PageTemplate().OutlineOnly;
			}
			
			if (pdfCanvas == null)
			{
				throw new Exception(StringResources.ResourceManager.GetString(
					Constants.ResourceNamesRepeatingCanvasParamNull));
			}
			if (!isClipEnabled && !isOutlineOnly && pageLayout == null)
			{
				throw new Exception(StringResources.ResourceManager.GetString(
					Constants.ResourceNamesRepeatingCanvasParamNull));
			}

			this.pdfCanvas = pdfCanvas;
            this.pageLayout = pageLayout;
			this.canvasState = canvasState;
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Save the graphics state so that the process can be undone
		/// </summary>
		public GraphicsContainer OpenContainer()
		{
			this.StartOriginalResolutionAndRotation();
			containerOpen = true;

            return TargetGraphics().BeginContainer();
		}

		/// <summary>
		/// Save the graphics state into the container
		/// </summary>
		public GraphicsContainer OpenClippedContainer(RectangleF destRect, RectangleF srcRect, GraphicsUnit unit)
		{
			this.StartOriginalResolutionAndRotation();

            return TargetGraphics().BeginContainer(destRect, srcRect, unit);
		}

        /// <summary>
        /// Clear the entire drawing surface and fills it with the specified solid color
        /// </summary>
        /// <param name="color"></param>
        public void FillBackground(Color color)
        {
            TargetGraphics().Clip = boundsRegion;

            TargetGraphics().Clear(color);

            // fill the clip rect
            using (Brush clipRectBrush = new SolidBrush(color))
            {
                RectangleF[] enclosingRect = new RectangleF[] { TargetGraphics().ClipBounds };
                FillRectangles(clipRectBrush, enclosingRect);
            }
        }

		/// <summary>
		/// Draws a rectangle specified by a System.Drawing.RectangleF structure.
		/// </summary>
		/// <param name="pen"></param>
		/// <param name="rect"></param>
		public void DrawAllElements(Pen pen, RectangleF rect, float virtualWidth, float virtualHeight)
		{
			if (pen == null)
			{
				throw new Exception(StringResources.ResourceManager.GetString(
					Constants.ResourceNamesTextFormattingParamNull));
			}

			virtualWidth *= -1f;
			virtualHeight *= -1f;

			if (PdfElementFactory.IsPenVisible(this, pen))
			{
				return;
			}

			IRenderContext penContext = PdfElementFactory.CreatePenElement(this, pen);
			if (penContext != null && penContext.StrokeInfo() != null && penContext.StrokeInfo().LineWidth() == 0)
			{
				return;
			}

			this.RenderElements();

			if (!isOutlineOnly)
			{
				this.CurrentSection().StrokeRectangle(rect, virtualWidth, virtualHeight, penContext, this.ElementBounds());
			}
			else if (segments != null && segments.Length != 0)
			{
				foreach (BorderSegment segment in segments)
					segment.Renderer().StrokeRectangle(rect, virtualWidth, virtualHeight, penContext, this.ElementBounds());
			}

			if (bodyElements != null)
			{
				foreach (BackgroundLayer layer in bodyElements)
					layer.Renderer().StrokeRectangle(rect, virtualWidth, virtualHeight, penContext, this.ElementBounds());
			}

			if (dashes != null)
			{
				foreach (Cell cell in dashes)
					cell.Renderer().StrokeRectangle(rect, virtualWidth, virtualHeight, penContext, this.ElementBounds());
			}
		}
		
		/// <summary>
		/// Draws a sequence of connected curve segments specified by System.Drawing.PointF structures.
		/// </summary>
		/// <param name="pen"></param>
		/// <param name="points"></param>
		public void DrawPolyline(Pen pen, PointF[] points)
		{
			if (pen == null)
			{
				throw new Exception(StringResources.ResourceManager.GetString(
					Constants.ResourceNamesTextFormattingParamNull));
			}
            if (points == null)
            {
                throw new Exception(StringResources.ResourceManager.GetString(
                    Constants.ResourceNamesTextFormattingParamNull));
            }
            if (points.Length < 4)
            {
                throw new Exception(StringResources.ResourceManager.GetString(
                    Constants.ResourceNamesStrokedLinesCallParamException));
            }

            if (PdfElementFactory.IsPenVisible(this, pen))
                return;

            IRenderContext penContext = PdfElementFactory.CreatePenElement(this, pen);
            if (penContext != null && penContext.StrokeInfo() != null && penContext.StrokeInfo().LineWidth() == 0)
                return;

            int pointsPerSegment = 3;
            int index = 0;
            PointF startPoint = points[index];
            index++;

            this.RenderElements();

            while (index + pointsPerSegment <= points.Length)
            {
                PointF firstControlPoint = points[index];
                index++;
                PointF secondControlPoint = points[index];
                index++;
                PointF endPoint = points[index];
                index++;

                if (!isOutlineOnly)
                {
                    this.CurrentSection().DrawQuadInBounds(startPoint, firstControlPoint, secondControlPoint, endPoint,
                        penContext, this.ElementBounds());
                }
                else if (segments != null && segments.Length != 0)
                {
                    foreach (BorderSegment segment in segments)
                        segment.Renderer().DrawQuadInBounds(startPoint, firstControlPoint, secondControlPoint, endPoint,
                            penContext, this.ElementBounds());
                }

                if (bodyElements != null)
                {
                    foreach (BackgroundLayer layer in bodyElements)
                        layer.Renderer().DrawQuadInBounds(startPoint, firstControlPoint, secondControlPoint, endPoint,
                            penContext, this.ElementBounds());
                }

                if (dashes != null)
                {
                    foreach (Cell cell in dashes)
                        cell.Renderer().DrawQuadInBounds(startPoint, firstControlPoint, secondControlPoint, endPoint,
                            penContext, this.ElementBounds());
                }

                startPoint = endPoint;
            }
		}

		#endregion
			
	}
}
