using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfPageLayoutingEndedParams
    {
        private PdfPage page;
        private int pageIndex = -1;
        private RectangleF layoutingBounds = RectangleF.Empty;
        private int pageCount = -1;

        internal PdfPageLayoutingEndedParams( PdfPage page,  int pageIndex,  RectangleF layoutingBounds,  int pageCount)
        {
            this.page = page;
            this.pageIndex = pageIndex;
            this.layoutingBounds = layoutingBounds;
            this.pageCount = pageCount;
        }

         public  PdfPage  PdfPage { 
            get {
                return page;
            }
        }

         public  int  PdfPageNumber { 
            get {
                return pageIndex + 1;
            }
        }

         public  int  PageCount { 
            get {
                return pageCount;
            }
        }

         public  RectangleF  LayoutingBounds { 
            get {
                return layoutingBounds;
            }
        }
    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfPath : PdfDrawableObject
    {
        private ArrayList segments = new ArrayList();
        private PointF startPoint = PointF.Empty;
        private bool autoClosePath;
        private float minX;
        private float minY;
        private float maxX;
        private float maxY;

        public PdfPath( PointF start)
        {
            startPoint = start;
            minX = start.X;
            minY = start.Y;
            maxX = start.X;
            maxY = start.Y;
        }

         public  bool  AutoClosePath { 
            get {
                return autoClosePath;
            }
            set {
                autoClosePath = value;
            }
        }

         public  void  AddBezierCurve( PointF start,  PointF direction,  PointF end)
        {
            segments.Add(new PathSegment(start, direction, end));

            if (end.X < minX)
                minX = end.X;
            if (end.X > maxX)
                maxX = end.X;

            if (end.Y < minY)
                minY = end.Y;
            if (end.Y > maxY)
                maxY = end.Y;

            if (start.Y < minY)
                minY = start.Y;
            if (start.Y > maxY)
                maxY = start.Y;
            if (direction.Y < minY)
                minY = direction.Y;
            if (direction.Y > maxY)
                maxY = direction.Y;

            if (start.X < minX)
                minX = start.X;
            if (start.X > maxX)
                maxX = start.X;
            if (direction.X < minX)
                minX = direction.X;
            if (direction.X > maxX)
                maxX = direction.X;
        }

         public  void  AddLine( PointF end)
        {
            segments.Add(new PathSegment(end));

            if (end.X < minX)
                minX = end.X;
            if (end.X > maxX)
                maxX = end.X;

            if (end.Y < minY)
                minY = end.Y;
            if (end.Y > maxY)
                maxY = end.Y;
        }

        internal override  PdfLayoutInfo  LayoutObject( PdfCanvas objectsContainer)
        {
            PdfPage parentPage = null;
            LanriVia.ICanvasLayout pdfCanvasImpl = objectsContainer.ᜁ;
            LanriVia.IRenderContext headerLayouter = Graphics;

            ApplyGraphicsState( pdfCanvasImpl );
            headerLayouter.ᤄ(LanriVia.DrawingOptions.Default2);


            headerLayouter.ra(AutoClosePath);
            int nextPage = -1;
            RectangleF nextCanvasBounds = RectangleF.Empty;

            try
            {
                PathSegment[] pars = new PathSegment[segments.Count];
                segments.CopyTo(pars);
                pdfCanvasImpl.ᠩ( startPoint,  pars,  headerLayouter,  ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 2)));
            }

            nextPage = headerLayouter.ᣑ();
            nextCanvasBounds = headerLayouter.ᣓ();

            parentPage = objectsContainer as PdfPage;
            if (parentPage != null)
                nextPage = parentPage.Index;
            nextCanvasBounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            int layoutedObjectIndex = nextPage;
            PdfPage nextPageObj;
            if (parentPage == null || nextPage < 0)
                nextPageObj = null;
            else
                nextPageObj = objectsContainer.ParentDocument.Pages[nextPage];                

            return (new PdfLayoutInfo(layoutedObjectIndex, nextPageObj, nextCanvasBounds));
        }

    }

    public class ExtractedPdfImage : IDisposable
    {
        private Image image;
        private int pageNumber;

        internal ExtractedPdfImage( Image image,  int pageNumber)
        {
            this.image = image;
            this.pageNumber = pageNumber;
        }

         public  Image  ImageObject { 
            get {
                return image;
            }
        }

         public  int  PdfPageNumber { 
            get {
                return pageNumber;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (image != null) 
                {
                    image.Dispose();
                    image = null;
                }
            }
        }

         public  void  Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
