using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Text;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using DradaVexPdf;

namespace LanriVia
{
    /// \~English
    /// <summary>
    /// The Pdf document exporter to pdf
    /// </summary>
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {

        #region Pdf page operations
        /// \~English
        /// <summary>
        /// Draw a Metafile on a new page
        /// </summary>
        /// <param name="emf">
        /// The EMF
        /// </param>
        /// <param name="size">
        /// The size
        /// </param>
        /// <returns>
        /// The result
        /// </returns>
        private PageCanvasElement CreatePage(Metafile emf, SizeF size)
        {
            if (emf == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            PageCanvasElement simpleTextResult = (PageCanvasElement)this.layoutContext.mg(size);
            using (MetafileCanvasRenderer pdfImage = new MetafileCanvasRenderer(new RepeatingCanvasRenderer2(this.layoutContext, simpleTextResult.Renderer()), emf))
            {
                pdfImage.TryRender();
                simpleTextResult.SetText(pdfImage.WriterOutput());
            }

            return simpleTextResult;
        }

        /// \~English
        /// <summary>
        /// Draw a Metafile on a new page
        /// </summary>
        /// <param name="emf">
        /// The EMF
        /// </param>
        /// <param name="size">
        /// The size
        /// </param>
        /// <param name="state">
        /// The state
        /// </param>
        /// <returns>
        /// The result
        /// </returns>
        private PageCanvasElement CreatePageWithElement(Metafile emf, SizeF size, RenderContext state)
        {
            if (emf == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }

            PageCanvasElement simpleTextResult = (PageCanvasElement)this.layoutContext.mg(size);
            simpleTextResult.Renderer().Visible(true);
            simpleTextResult.Renderer().Suspended(state.ᣛ());
            using (var pdfImage = new MetafileCanvasRenderer(new RepeatingCanvasRenderer2(this.layoutContext, simpleTextResult.Renderer(), state), emf, state))
            {
                pdfImage.TryRender();
                simpleTextResult.SetText(pdfImage.WriterOutput());
            }

            return simpleTextResult;
        }


        /// \~English
        /// <summary>
        /// Draw EMF
        /// </summary>
        /// <param name="emf">
        /// The EMF
        /// </param>
        /// <param name="state">
        /// The state
        /// </param>
        private void PaintMetafile(Metafile emf, RenderContext state)
        {
            if (emf == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            using (MetafileCanvasRenderer emfRenderer = new MetafileCanvasRenderer(new RepeatingCanvasRenderer2(this.layoutContext, null, state), emf, state))
            {
                emfRenderer.TryRender();
            }
        }


        /// \~English
        /// <summary>
        /// Draw Metafile with state
        /// </summary>
        /// <param name="emf">
        /// The EMF
        /// </param>
        /// <param name="state">
        /// The state
        /// </param>
        private void PaintMetafileChecked(Metafile emf, RenderContext state)
        {
            if (emf == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            using (MetafileCanvasRenderer emfRenderer = new MetafileCanvasRenderer(new RepeatingCanvasRenderer2(this.layoutContext, null, state), emf, state))
            {
                emfRenderer.TryRender();
            }
        }

        #endregion Pdf page operations

        #region Page resolution

        /// \~English
        /// <summary>
        /// Gets the current page
        /// </summary>
        private ElementContent GetCurrentPage()
        {
            return ResolveCurrentPage(this.context);
        }

        /// \~English
        /// <summary>
        /// Gets the pdf render target
        /// </summary>
        /// <param name="renderTarget">
        /// The render target
        /// </param>
        /// <returns>
        /// The result
        /// </returns>
        private ElementContent ResolveCurrentPage(ElementContent renderTarget)
        {
            return ResolvePage(renderTarget, false);
        }

        /// \~English
        /// <summary>
        /// Gets the pdf surface
        /// </summary>
        /// <param name="pdfSurface">
        /// The PDF surface
        /// </param>
        /// <param name="flag">
        /// The flag passed to the surface
        /// </param>
        /// <returns>
        /// The equivalent surface
        /// </returns>
        private ElementContent ResolvePage(ElementContent pdfSurface, bool flag)
        {
            if (pdfSurface == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }

            return pdfSurface.wl(flag);
        }

        #endregion Page resolution

        #region Properties
        /// \~English
        /// <summary>
        /// Determines if the object is an image element
        /// </summary>
        /// <param name="pdfElement">
        /// The pdf element
        /// </param>
        /// <returns>
        /// The result
        /// </returns>
        private bool IsImageElement(RenderContext pdfElement)
        {
            return pdfElement != null && pdfElement.ᤃ() == DrawFlags.ᜂ;
        }

        /// \~English
        /// <summary>
        /// Determines if the object is a shading element
        /// </summary>
        /// <param name="pdfElement">
        /// The pdf element
        /// </param>
        /// <returns>
        /// The result
        /// </returns>
        private bool IsShadingElement(RenderContext pdfElement)
        {
            return pdfElement != null && pdfElement.ᤃ() == DrawFlags.ᜃ;
        }

        /// \~English
        /// <summary>
        /// Determines if the object is a text element
        /// </summary>
        /// <param name="pdfElement">
        /// The pdf element
        /// </param>
        /// <returns>
        /// The result
        /// </returns>
        private bool IsTextElement(RenderContext pdfElement)
        {
            return pdfElement != null && pdfElement.ᤃ() == DrawFlags.ᜁ;
        }

        #endregion Properties

        #region Gradients
        /// \~English
        /// <summary>
        /// Gets the gradient function
        /// </summary>
        /// <param name="color2">
        /// Color two
        /// </param>
        /// <param name="color1">
        /// Color one
        /// </param>
        /// <returns>
        /// The equivalent gradient
        /// </returns>
        private PageElementCollection CreateTwoColorFunction(Color color2, Color color1)
        {
            PageElementCollection pdfGradientFunc;

            pdfGradientFunc = PageElementCollection.Create();
            pdfGradientFunc.wb(new[] { color2.R, color2.G, color2.B, color1.R, color1.G, color1.B });

            return pdfGradientFunc;
        }

        /// \~English
        /// <summary>
        /// Gets the axial shading
        /// </summary>
        /// <param name="pdfGradientFunc">
        /// The PDF gradient function
        /// </param>
        /// <param name="pdfGradient">
        /// The PDF gradient
        /// </param>
        /// <param name="boundsF">
        /// The bounds F
        /// </param>
        /// <param name="state">
        /// The state
        /// </param>
        /// <returns>
        /// The axial shading
        /// </returns>
        private CanvasPageContainer CreateShading(PageElementCollection pdfGradientFunc, GradientImpl pdfGradient, RectangleF boundsF, RenderContext state)
        {
            if (pdfGradientFunc == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }

            // obtain linear gradient values
            Point startPoint;
            Point endPoint;
            var bounds = Rectangle.Ceiling(boundsF);
            var pdfAxialShading = (layoutContext.mf(ShadingObjectKind.ᜀ) as CanvasPageContainer);
            pdfAxialShading.SetCurrentValue(ElementValue.DeviceRGB);
            pdfAxialShading.SetSource((RepeatingSection)pdfGradientFunc);
            startPoint = Point.Empty;
            endPoint = Point.Empty;

            switch (pdfGradient.ᢡ())
            {
                case LinearGradientMode.Horizontal:
                    startPoint = new Point(bounds.X, bounds.Y + bounds.Height / 2);
                    endPoint = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
                    break;
                case LinearGradientMode.Vertical:
                    startPoint = new Point(bounds.X + bounds.Width / 2, bounds.Y);
                    endPoint = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height);
                    break;
                case LinearGradientMode.ForwardDiagonal:
                    startPoint = new Point(bounds.X, bounds.Y);
                    endPoint = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    break;
                case LinearGradientMode.BackwardDiagonal:
                    startPoint = new Point(bounds.X + bounds.Width, bounds.Y);
                    endPoint = new Point(bounds.X, bounds.Y + bounds.Height);
                    break;
            }

            var canvas = state as Canvas;
            if (canvas != null && canvas.ᝑ() != null)
            {
                var borderPoints = new PointF[] { startPoint, endPoint };

                TransformPoints(canvas.ᝑ().ᜎ(), borderPoints);
                startPoint = Point.Ceiling(borderPoints[0]);
                endPoint = Point.Ceiling(borderPoints[1]);
            }

            startPoint = TransformPointInt(startPoint);
            endPoint = TransformPointInt(endPoint);

            pdfAxialShading.SetHeader(new ElementList(new int[] { startPoint.X, startPoint.Y, endPoint.X, endPoint.Y }));
            pdfAxialShading.SetFooter(new ElementList());

            // initial colors
            var pdfStreamFunction = state.ᤇ() as GradientElement;

            pdfAxialShading.GetFooter().Add(new RepeatingCanvas(pdfStreamFunction.ᢣ()));
            pdfAxialShading.GetFooter().Add(new RepeatingCanvas(pdfStreamFunction.ᢥ()));

            return pdfAxialShading;
        }

        /// \~English
        /// <summary>
        /// Gets the stream function
        /// </summary>
        /// <param name="gradientFunc">
        /// The gradient function
        /// </param>
        /// <returns>
        /// The PDF Stream function
        /// </returns>
        private LayerTextHolder AddPatternResource(PdfPatternResource gradientFunc)
        {
            if (gradientFunc == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }

            var pdfStreamFunction = new LayerTextHolder(gradientFunc);

            // initialize the stream function
            pdfStreamFunction.BindTo(this.layoutContext);

            // add the function to the objects queue
            var pdfObjectStreamRef = new PatternEntry();
            pdfObjectStreamRef.ᜮ(pdfStreamFunction);
            this.context.wf().ᜮ(pdfObjectStreamRef);

            return pdfStreamFunction;
        }

        /// \~English
        /// <summary>
        /// Writes the stream function
        /// </summary>
        /// <param name="streamFunction">
        /// The stream function
        /// </param>
        private void DumpPattern(LayerTextHolder streamFunction)
        {
            if (streamFunction == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            var sb = new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.AppendText(sb.ToString());
            this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.AppendText(streamFunction.GetOrCreateElement().ToString());
            this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
        }

        /// \~English
        /// <summary>
        /// Writes the function dictionary object
        /// </summary>
        /// <param name="funcDict">
        /// The func dictionary
        /// </param>
        private void DumpElement(IDumpable funcDict)
        {
            if (funcDict != null)
            {
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText((funcDict as PageOverlay).GetLabel());
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
                this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

                // add the function dictionary to the resources collection
                this.context.wf().ᜮ(funcDict as PageOverlay);
            }
        }

        /// \~English
        /// <summary>
        /// Writes the shading color
        /// </summary>
        /// <param name="state">
        /// The state
        /// </param>
        /// <param name="renderBounds">
        /// The render bounds
        /// </param>
        private void ApplyGradientFill(RenderContext state, RectangleF renderBounds)
        {
            if (state == null || state.ᤇ() == null)
            {
                return;
            }

            var pdfStreamFunc = state.ᤇ() as GradientElement;
            var pdfGradientFunc = this.CreateTwoColorFunction(pdfStreamFunc.ᢝ(), pdfStreamFunc.ᢟ());
            var pdfAxialShading = this.CreateShading(pdfGradientFunc, (GradientImpl)pdfStreamFunc, renderBounds, state);

            var shadingPatten = layoutContext.mf(PatternObjectKind.ᜀ) as PdfPatternResource;
            shadingPatten.ᜮ(pdfAxialShading);

            var functionDict = this.AddPatternResource(shadingPatten);
            DumpPattern(functionDict);
        }
        #endregion Gradients
    }
}
