using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal class RepeatingCanvasPage : ContentItem
    {

        internal RepeatingCanvasPage(PageEventBase container, IObjectResolver objectResolver)
            : base(container)
        {
            if (objectResolver == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));

            this.resolver = objectResolver;
        }

        // the pages are built on first access
        protected internal override ContentItem ParentCanvas()
        {
            if (!this.rendered)
                RenderPage();

            return base.ParentCanvas();
        }

        protected internal override void SetParentCanvas(ContentItem item)
        {
            base.SetParentCanvas(item);
        }

        // the pages are built on first access
        protected internal override ContentItem ChildCanvas()
        {
            if (!this.rendered)
                RenderPage();

            return base.ChildCanvas();
        }

        protected internal override void SetChildCanvas(ContentItem item)
        {
            base.SetChildCanvas(item);
        }
        
        // the pages are built on first access
        public override IRepeatingCanvas Canvas()
        {
            if (!this.rendered)
                RenderPage();

            return base.Canvas();
        }

        public override void SetCanvas(IRepeatingCanvas canvas)
        {
            base.SetCanvas(canvas);
        }

        private string ReadName()
        {
            string name = string.Empty;

            if (this.ajs().jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16)))
                name = (this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 16))) as PdfString).Text();

            return name;
        }

        private PdfColor ReadColor()
        {
            ElementList values = null;
            float red = 0f, green = 0f, blue = 0f;
            ScaleOption NR = null;
            IntegerElement ent = null;
            ScaleOption NG = null;
            IntegerElement eng = null;
            ScaleOption NB = null;
            IntegerElement enb = null;

            if (this.ajs().jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 7)))
            {
                values = this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 7))) as ElementList;
                if (values != null && values.Count == 3)
                {
                    NR = values.ItemAt(0) as ScaleOption;
                    ent = values.ItemAt(0) as IntegerElement;

                    NG = values.ItemAt(1) as ScaleOption;
                    eng = values.ItemAt(1) as IntegerElement;

                    NB = values.ItemAt(2) as ScaleOption;
                    enb = values.ItemAt(2) as IntegerElement;

                    if (NR != null)
                        red = (float)NR.GetScale();
                    else if (ent != null)
                        red = ent.ᜄ();
                    else
                        return PdfColor.ᜀ();

                    if (NG != null)
                        green = (float)NG.GetScale();
                    else if (eng != null)
                        green = eng.ᜄ();
                    else
                        return PdfColor.ᜀ();

                    if (NB != null)
                        blue = (float)NB.GetScale();
                    else if (enb != null)
                        blue = enb.ᜄ();
                    else
                        return PdfColor.ᜀ();

                    return new PdfColor((byte)(red * 255f), (byte)(green * 255f), (byte)(blue * 255f));
                }
            }

            return PdfColor.ᜀ();
        }

        private RenderFlags ReadFlags()
        {
            int operationFlags = 0;
            ScaleOption NFlags = null;
            IntegerElement entFlags = null;

            if (this.ajs().jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6)))
            {
                NFlags = this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6))) as ScaleOption;
                entFlags = this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6))) as IntegerElement;
                if (NFlags != null)
                    operationFlags = (int)NFlags.GetScale();
                else if (entFlags != null)
                    operationFlags = (int)entFlags.ᜄ();

                return (RenderFlags)((int)RenderFlags.ᜀ | operationFlags);
            }

            return RenderFlags.ᜀ;
        }

        private PdfPage2 ReadLayout()
        {
            ElementList controlValues = null;
            IElement value = null;

            ContentTemplate NnewState = null;
            PdfString entNewState = null;
            PdfCanvas objList = null;
            ArrayElement entCurrentState = null;
            RenderBox entCanvas = null;

            ContentTemplate NTransform = null;
            ScaleOption NTx = null;
            IntegerElement entTx = null;
            ScaleOption NTy = null;
            IntegerElement entTy = null;
            ScaleOption NAngle = null;
            IntegerElement entAngle = null;
            float dx = 0, dy = 0, angle = 0;

            SizeF pageSizePt;

            if (this.ajs().jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2)) && base.kz() == null)
            {
                value = this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2)));
                controlValues = value as ElementList;
                NnewState = value as ContentTemplate;
                entNewState = value as PdfString;
                objList = this.resolver.ᜅ();
                if (objList != null)
                {
                    if (ContentTemplate.ᜄ(NnewState, (ContentTemplate)null))
                        controlValues = objList.mf(NnewState);
                    else if (entNewState != null)
                        controlValues = objList.mf(entNewState);
                }

                if (controlValues == null)
                    return null;

                // get the valid pdf page canvas if any
                entCurrentState = controlValues.ItemAt(0) as ArrayElement;
                if (ArrayElement.ᜄ(entCurrentState, (ArrayElement)null) || entCurrentState.ᜃ() == null)
                    return null;

                entCanvas = entCurrentState.ᜃ() as RenderBox;
                if (entCanvas == null)
                    return null;

                base.la(new PdfPage2(entCanvas));

                // get the translation and rotation set into the params object if any
                NTransform = controlValues.ItemAt(1) as ContentTemplate;
                if (ContentTemplate.ᜄ(NTransform, (ContentTemplate)null) && NTransform.ᜄ() == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2))
                {
                    NTx = controlValues.ItemAt(2) as ScaleOption;
                    NTy = controlValues.ItemAt(3) as ScaleOption;
                    NAngle = controlValues.ItemAt(4) as ScaleOption;
                    entTx = controlValues.ItemAt(2) as IntegerElement;
                    entTy = controlValues.ItemAt(3) as IntegerElement;
                    entAngle = controlValues.ItemAt(4) as IntegerElement;

                    if (NTy != null)
                    {
                        pageSizePt = entCanvas.oe();
                        dy = (float)(pageSizePt.Height - NTy.GetScale());
                    }
                    else if (entTy != null)
                    {
                        pageSizePt = entCanvas.oe();
                        dy = (float)((double)pageSizePt.Height - (double)entTy.ᜄ());
                    }

                    if (NTx != null)
                        dx = (float)NTx.GetScale();
                    else if (entTx != null)
                        dx = entTx.ᜄ();

                    base.kz().ko(new PointF(dx, dy));

                    if (NAngle != null)
                        angle = (float)NAngle.GetScale();
                    else if (entAngle != null)
                        angle = entAngle.ᜄ();
                    else
                        return base.kz() as PdfPage2;

                    base.kz().ឱ(angle);
                }

                return base.kz() as PdfPage2;
            }

            if (this.ajs().jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2)) && base.kz() == null)
            {
                value = (this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2))) as PageEventBase).jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2));
                controlValues = value as ElementList;
                NnewState = value as ContentTemplate;
                entNewState = value as PdfString;
                objList = this.resolver.ᜅ();
                if (objList != null)
                {
                    if (ContentTemplate.ᜄ(NnewState, (ContentTemplate)null))
                        controlValues = objList.mf(NnewState);
                    else if (entNewState != null)
                        controlValues = objList.mf(entNewState);
                }

                if (controlValues == null)
                    return null;

                // get the valid pdf page canvas if any
                entCurrentState = controlValues.ItemAt(0) as ArrayElement;
                if (ArrayElement.ᜄ(entCurrentState, (ArrayElement)null) || entCurrentState.ᜃ() == null)
                    return null;

                entCanvas = entCurrentState.ᜃ() as RenderBox;
                if (entCanvas == null)
                    return null;

                base.la(new PdfPage2(entCanvas));

                NTransform = controlValues.ItemAt(1) as ContentTemplate;
                if (ContentTemplate.ᜄ(NTransform, (ContentTemplate)null))
                {
                    // vertical offset only
                    if (NTransform.ᜄ() == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2))
                    {
                        NTy = controlValues.ItemAt(2) as ScaleOption;
                        entTy = controlValues.ItemAt(2) as IntegerElement;

                        if (NTy != null)
                        {
                            pageSizePt = entCanvas.oe();
                            dy = (float)(pageSizePt.Height - NTy.GetScale());
                        }
                        else if (entTy != null)
                        {
                            pageSizePt = entCanvas.oe();
                            dy = (float)((double)pageSizePt.Height - (double)entTy.ᜄ());
                        }

                        base.kz().ko(new PointF(0f, dy));
                    }
                    // translation and rotation
                    else if (NTransform.ᜄ() == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2))
                    {
                        NTx = controlValues.ItemAt(2) as ScaleOption;
                        NTy = controlValues.ItemAt(3) as ScaleOption;
                        NAngle = controlValues.ItemAt(4) as ScaleOption;
                        entTx = controlValues.ItemAt(2) as IntegerElement;
                        entTy = controlValues.ItemAt(3) as IntegerElement;
                        entAngle = controlValues.ItemAt(4) as IntegerElement;

                        if (NTy != null)
                        {
                            pageSizePt = entCanvas.oe();
                            dy = (float)(pageSizePt.Height - NTy.GetScale());
                        }
                        else if (entTy != null)
                        {
                            pageSizePt = entCanvas.oe();
                            dy = (float)((double)pageSizePt.Height - (double)entTy.ᜄ());
                        }

                        if (NTx != null)
                            dx = (float)NTx.GetScale();
                        else if (entTx != null)
                            dx = entTx.ᜄ();

                        base.kz().ko(new PointF(dx, dy));

                        if (NAngle != null)
                            angle = (float)NAngle.GetScale();
                        else if (entAngle != null)
                            angle = entAngle.ᜄ();
                        else
                            return base.kz() as PdfPage2;

                        base.kz().ឱ(angle);
                    }
                }
            }

            return base.kz() as PdfPage2;
        }

        internal void RenderPage()
        {
            IDisposable disposable = null;
            ElementEnumerator objList = null;
            RepeatingCanvasPage kid = null;
            RepeatingCanvasPage page = null;

            this.rendered = true;

            try
            {
                page = this.CreateFromContainer(this);
            }
            catch
            {
                return;
            }

            while (page != null)
            {
                page.ᜮ((CanvasOwner)this);

                try
                {
                    page.kv(page.ReadColor());
                }
                catch
                {
                }

                try
                {
                    page.kx(page.ReadFlags());
                }
                catch
                {
                }

                try
                {
                    page.la(page.ReadLayout());
                }
                catch
                {
                }

                try
                {
                    page.kt(page.ReadName());
                }
                catch
                {
                }

                try
                {
                    if (page.ks() != null)
                        base.Canvas().ᨋ(page);
                }
                catch
                {
                }

                try
                {
                    page = page.CreateNext() as RepeatingCanvasPage;
                }
                catch
                {
                    return;
                }
            }

            objList = base.Canvas().ᨐ();
            try
            {
                while (objList.MoveNext())
                {
                    kid = (RepeatingCanvasPage)objList.ᨅ();
                    try
                    {
                        kid.RenderPage();
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                disposable = objList as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        private RepeatingCanvasPage CreateFromContainer(RepeatingCanvasPage source)
        {
            RepeatingCanvasPage stbp = null;
            PageEventBase fnvPrevOpContainerVal = source.ajs();

            if (fnvPrevOpContainerVal.jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4)))
                stbp = new RepeatingCanvasPage(this.resolver.ᜂ(fnvPrevOpContainerVal.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4))) as PageEventBase, this.resolver);

            return stbp;
        }

        private ContentItem CreateNext()
        {
            ContentItem nopCopy = null;
            PageEventBase fnvOpContainer = null;

            if (this.ajs().jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10)))
            {
                fnvOpContainer = this.resolver.ᜂ(this.ajs().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10))) as PageEventBase;
                nopCopy = new RepeatingCanvasPage(fnvOpContainer, this.resolver);
                this.resolver.ᜁ(fnvOpContainer, nopCopy);
            }

            return nopCopy;
        }

        private IObjectResolver resolver = null;
        
        private bool rendered = false;
    }
}
