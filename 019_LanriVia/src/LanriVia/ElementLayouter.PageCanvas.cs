/*
 * Feeds a node's metafile into the metafile helpers in four ways. DrawPageElement creates a
 * context-bound canvas once per image and records it as the image's owner. RenderCanvasLayer and
 * RenderCanvasBackground draw the metafile directly. RenderCanvasLayer raises the validation
 * state's IsLayer flag while it draws. FitPageCanvas defers to RenderPicture, fills in any missing
 * target dimension, reuses or creates the owner canvas, and lays out its children at the location.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        private void DrawPageElement( INode element, Size size, RenderContext context, RectangleF pageBounds )
        {
            // A null element is ignored here, while an element without a metafile throws.
            if (element == null)
                return;

            Metafile metafile = element.GetMetafile();
            if (metafile == null)
                throw new Exception( RepeatingCanvasInPdfPageEventParams.DecodeString( "", 7 ) );

            PdfImage2 image = (element as ForwardingNode).GetImage();
            SizeF imageSize = new SizeF( size.Width, size.Height );
            RepeatingCanvas canvas = null;

            // the canvas is created only once for an image
            if (image.HasOwner())
                return;

            // Reaching this point means the image had no owner; the new canvas becomes the owner,
            // so later calls for the same image return early.
            canvas = CreateMetafileImageInContext( metafile, imageSize, context );
            image.SetOwner( canvas );
        }

        private void RenderCanvasLayer( INode element, RenderContext context, RectangleF pageBounds )
        {
            if (element == null)
                return;

            Metafile metafile = element.GetMetafile();
            if (metafile == null)
                throw new Exception( RepeatingCanvasInPdfPageEventParams.DecodeString( "", 17 ) );

            // IsLayer is true only for the duration of DrawMetafile.
            context.GetValidationState().IsLayer = true;
            DrawMetafile( metafile, context );
            context.GetValidationState().IsLayer = false;
        }

        private void RenderCanvasBackground( INode element, RenderContext context, RectangleF pageBounds )
        {
            if (element == null)
                return;

            Metafile metafile = element.GetMetafile();
            if (metafile == null)
                throw new Exception( RepeatingCanvasInPdfPageEventParams.DecodeString( "", 18 ) );

            DrawMetafileInContext( metafile, context );
        }

        private INode FitPageCanvas( PointF location, INode element, Size size, SizeF destSize, RenderContext context, RectangleF pageBounds )
        {
            if (element == null)
                throw new Exception( RepeatingCanvasInPdfPageEventParams.DecodeString( "", 4 ) );
            if (element == null)
                throw new Exception( RepeatingCanvasInPdfPageEventParams.DecodeString( "", 4 ) );

            Metafile metafile = element.GetMetafile();
            if (metafile == null)
                throw new Exception( RepeatingCanvasInPdfPageEventParams.DecodeString( "", 4 ) );

            if (RenderPicture( location, element, destSize, context, pageBounds ))
                return null;

            PdfImage2 image = (element as ForwardingNode).GetImage();
            SizeF imageSize = new SizeF( size.Width, size.Height );
            float width = destSize.Width;
            float height = destSize.Height;
            // The aspect ratio comes from the source size. For 200 by 100 it is 2, so a height of
            // 50 with no width gives a width of 100, and a width of 300 with no height gives a
            // height of 150.
            float aspectRatio = imageSize.Width / imageSize.Height;

            // keep the aspect ratio when only one dimension is given
            if (width <= 0f && height <= 0f)
            {
                // With neither dimension given, both come from the source size through FromPoints
                // with the pixel setting.
                destSize.Width = PdfHelper.FromPoints( imageSize.Width, DpiSettings.Pixel );
                destSize.Height = PdfHelper.FromPoints( imageSize.Height, DpiSettings.Pixel );
            }
            else if (width <= 0f)
            {
                destSize.Width = destSize.Height * aspectRatio;
            }
            else if (height <= 0f)
            {
                destSize.Height = destSize.Width / aspectRatio;
            }

            RepeatingCanvas canvas = null;
            // The metafile is rendered only when the image has no owner; later calls lay out the
            // cached canvas again.
            if (image.HasOwner())
            {
                canvas = image.GetOwner();
            }
            else
            {
                canvas = CreateMetafileImage( metafile, imageSize );
                image.SetOwner( canvas );
            }

            // Returns the element, whereas RenderElement returns the image.
            LayoutChildElements( location, destSize, (ElementGroup)canvas, context, pageBounds );
            return element;
        }
    }
}
