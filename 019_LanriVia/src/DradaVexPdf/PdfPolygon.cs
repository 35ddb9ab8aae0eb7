using System;
using System.Drawing;

using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Polygon object draw in a PDF document
	/// </summary>
	public class PdfPolygon : PdfDrawableObject
	{
		#region Members
        private PointF[] polygonPoints = null;
		#endregion


		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public PdfPolygon()
		{
			polygonPoints = new PointF[0];
		}

		/// <summary>
		/// Constructor providing the polygon points
		/// </summary>
		/// <param name="points">Points of polygon. The polygon edges will be created in order of point series.</param>
		public PdfPolygon(PointF[] points)
		{
			polygonPoints = points;
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Sets the polygon points
		/// </summary>
		/// <param name="points">Points of polygon</param>
		public void SetPolygonPoints(PointF[] points)
		{
			polygonPoints = points;
		}

		#endregion


		#region Internal methods

		/// <summary>
		/// Do a layout of this object
		/// </summary>
		/// <param name="objectsContainer">The parent container of this object</param>
		/// <returns>Layout info</returns>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			// create canvas writer
			CanvasContent objectsContainerCanvas = objectsContainer.nativeCanvas;
			RenderContext objectsContainerCanvasWriter = graphicsState;
			ApplyStyle(objectsContainerCanvas);
			objectsContainerCanvasWriter.SetStroke(RenderMode.Shape);

			// layout output variables
			int pageIndex = -1;
			System.Drawing.RectangleF boundingBoxOut = RectangleF.Empty;

			try
			{
				objectsContainerCanvas.DrawPolygonInBounds(this.polygonPoints, objectsContainerCanvasWriter, this.ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("㰬ຫᄮ壨䒪幬狮焰偲র摴ᖶ쬸뮺톼坾ཀྂᡄ缆ꖈ鶊ᾌᵎᅐ᭒䱔إ輖禘步চ", 19)));
			}

			// get the current page end page id
			pageIndex = objectsContainerCanvasWriter.GetCurrentPage();
			boundingBoxOut = objectsContainerCanvasWriter.GetPageBounds();

			PdfPage containerPage = objectsContainer as PdfPage;
			if (containerPage != null)
				pageIndex = containerPage.Index;

			// the bounding box of the polygon points
			if (this.polygonPoints.Length != 0)
			{
				float minX = float.MaxValue;
				float minY = float.MaxValue;
				float maxX = float.MinValue;
				float maxY = float.MinValue;

				for (int i = 0; i < this.polygonPoints.Length; i++)
				{
					PointF point = this.polygonPoints[i];
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}

				boundingBoxOut = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			}

			// layout ending
			PdfPage pageOut = null;
			if ((objectsContainer is PdfPage) && (pageIndex >= 0))
				pageOut = objectsContainer.ParentDocument.Pages[pageIndex];

			return new PdfLayoutInfo(pageIndex, pageOut, boundingBoxOut);
		}
		
		#endregion

	}
}
