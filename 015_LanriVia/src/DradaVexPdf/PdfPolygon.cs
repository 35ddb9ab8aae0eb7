namespace DradaVexPdf
{
    using LanriVia;
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfPolygon : PdfDrawableObject
    {
        private PointF[] polygonPoints;

        public PdfPolygon()
        {
            this.polygonPoints = new PointF[0];
        }

        public PdfPolygon(PointF[] points)
        {
            this.polygonPoints = points;
        }

        public void SetPolygonPoints(PointF[] points)
        {
            this.polygonPoints = points;
        }

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            ICanvasLayout canvasLayout = objectsContainer.ᜁ;
            IRenderContext graphics = base.Graphics;
            this.ApplyGraphicsState(canvasLayout);
            graphics.ᤄ(DrawingOptions.Default2);
            try
            {
                canvasLayout.ᠥ(this.polygonPoints, graphics, this.ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("^AU>>O809:7U788L159X_6:<[51526X625a403;[;9=O5<:ၜ:8?8:Ⴅ9\x1714=6<;;3^6:4:ᄅ>>\x171a8344: ᄅ;54>2\x170f;>50\x1707207<5=89ᠰᄨ3^009Y0\x1707289ᄒ5?16\x170f3;2<ᄎ81438;9=1Y\x1709<ᄽ2=2;6Y1;7{1_01Zᄃ<255:^ᄹ9469>^ᅜ;:<<;ᅜ7<3;0;[\x170b;3:^ᅜ99ᄽ9273^ᅜ9 ᄽ37<^ᄀ2\x170f9;6\x1709ᠰᅜ7{170=ᄽ7374]ᅜ775{17088^>6:1Ⴍ4 0؀[2\x170fၜ \x172065ᅜ:Y1Ⴍᄽ41Ⴊ3155Ⴊ<=9Yᄹ;330ᄹᄅ;6343<", 9), new object[0]));
            }
            int index = graphics.ᣑ();
            RectangleF empty = graphics.ᣓ();
            PdfPage page = objectsContainer as PdfPage;
            if (page != null)
            {
                index = page.Index;
            }
            if (this.polygonPoints.Length != 0)
            {
                float num = float.MaxValue;
                float num2 = float.MaxValue;
                float num3 = float.MinValue;
                float num4 = float.MinValue;
                for (int num5 = 0; num5 < this.polygonPoints.Length; num5++)
                {
                    PointF point = this.polygonPoints[num5];
                    num = Math.Min(num, point.X);
                    num2 = Math.Min(num2, point.Y);
                    num3 = Math.Max(num3, point.X);
                    num4 = Math.Max(num4, point.Y);
                }
                empty = new RectangleF(num, num2, num3 - num, num4 - num2);
            }
            int lastPageIndex = index;
            PdfPage lastPage = null;
            if ((objectsContainer is PdfPage) && (index >= 0))
            {
                lastPage = objectsContainer.ParentDocument.Pages[index];
            }
            return new PdfLayoutInfo(lastPageIndex, lastPage, empty);
        }
    }
}
