using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Bookmark item loaded from an existing document
    /// </summary>
    internal class RepeatingElement3 : ElementBlock
    {
        // resolves the indirect objects of the document
        PdfWriter writer;
        // the child items were already loaded
        bool isParsed;

        internal RepeatingElement3(PdfDictionary dictionary, PdfWriter writer) : base(dictionary)
        {
            if (writer == null) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("RepeatingCanvasInPdfPageEventParams_1", 6));
            }
            this.writer = writer;
        }

        protected internal override ElementBlock get_Previous()
        {
            if (!isParsed) {
                Parse();
            }
            return base.get_Previous();
        }

        protected internal override void set_Previous(ElementBlock value)
        {
            base.set_Previous(value);
        }

        protected internal override ElementBlock get_Next()
        {
            if (!isParsed) {
                Parse();
            }
            return base.get_Next();
        }

        protected internal override void set_Next(ElementBlock value)
        {
            base.set_Next(value);
        }

        public override CanvasContainer Content()
        {
            if (!isParsed) {
                Parse();
            }
            return base.Content();
        }

        public override void SetContent(CanvasContainer value)
        {
            base.SetContent(value);
        }

        // get the title of the item
        private string GetTitle()
        {
            string title = string.Empty;
            if (ToElement().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18))) {
                title = (writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)])
                        as PdfString).GetText();
            }
            return title;
        }

        // get the color of the item
        private PdfColor2 GetColor()
        {
            PdfColor2 color = PdfColor2.Empty;
            if (!ToElement().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11))) {
                return color;
            }
            ElementList components = writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)])
                    as ElementList;
            if (components == null || components.Count != 3) {
                return color;
            }

            float red = 0;
            float green = 0;
            float blue = 0;

            PdfNumber redNumber = components.GetItem(0) as PdfNumber;
            LongItem redLong = components.GetItem(0) as LongItem;
            if (redNumber != null) {
                red = (float)redNumber.GetValue();
            }
            else if (redLong != null) {
                red = redLong.GetValue();
            }
            else {
                return color;
            }

            PdfNumber greenNumber = components.GetItem(1) as PdfNumber;
            LongItem greenLong = components.GetItem(1) as LongItem;
            if (greenNumber != null) {
                green = (float)greenNumber.GetValue();
            }
            else if (greenLong != null) {
                green = greenLong.GetValue();
            }
            else {
                return color;
            }

            PdfNumber blueNumber = components.GetItem(2) as PdfNumber;
            LongItem blueLong = components.GetItem(2) as LongItem;
            if (blueNumber != null) {
                blue = (float)blueNumber.GetValue();
            }
            else if (blueLong != null) {
                blue = blueLong.GetValue();
            }
            else {
                return color;
            }

            color = new PdfColor2((byte)(red * 255f), (byte)(green * 255f), (byte)(blue * 255f));
            return color;
        }

        // get the style flags of the item
        private OutlineStyleValue GetStyle()
        {
            OutlineStyleValue style = OutlineStyleValue.Normal;
            if (ToElement().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12))) {
                int flags = 0;
                PdfNumber flagsNumber = writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)])
                        as PdfNumber;
                LongItem flagsLong = writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)])
                        as LongItem;
                if (flagsNumber != null) {
                    flags = (int)flagsNumber.GetValue();
                }
                else if (flagsLong != null) {
                    flags = (int)flagsLong.GetValue();
                }
                else {
                    return style;
                }
                style = (OutlineStyleValue)((int)style | flags);
            }
            return style;
        }

        // get the destination of the item in the document pages
        private PageDestination GetDestination()
        {
            if (ToElement().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)) && base.Content == null) {
                IPdfElement destinationObject = writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
                ElementList destination = destinationObject as ElementList;
                TextValue destinationName = destinationObject as TextValue;
                PdfString destinationString = destinationObject as PdfString;
                ElementWalker pages = writer.GetCurrentPage();
                if (pages != null) {
                    if (TextValue.NotSameValue(destinationName, null)) {
                        destination = pages.ConvertSource(destinationName);
                    }
                    else if (destinationString != null) {
                        destination = pages.ResolveItems(destinationString);
                    }
                }
                if (destination == null) {
                    return null;
                }

                PageWrapper pageReference = destination.GetItem(0) as PageWrapper;
                if (pageReference == null) {
                    return null;
                }
                if (pageReference.Inner == null) {
                    return null;
                }
                RepeatingCanvasElement3 page = pageReference.Inner as RepeatingCanvasElement3;
                if (page == null) {
                    return null;
                }

                base.set_Content(new PageDestination(page));

                TextValue mode = destination.GetItem(1) as TextValue;
                if (TextValue.NotSameValue(mode, null) && mode.Text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)) {
                    SetLocationAndZoom(destination, page);
                }
                return base.get_Content() as PageDestination;
            }

            if (!ToElement().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)) || base.get_Content() != null) {
                return base.get_Content() as PageDestination;
            }

            IPdfElement actionObject = (writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)])
                    as PdfDictionary)[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)];
            ElementList actionDestination = actionObject as ElementList;
            TextValue actionName = actionObject as TextValue;
            PdfString actionString = actionObject as PdfString;
            ElementWalker actionPages = writer.GetCurrentPage();
            if (actionPages != null) {
                if (TextValue.NotSameValue(actionName, null)) {
                    actionDestination = actionPages.ConvertSource(actionName);
                }
                else if (actionString != null) {
                    actionDestination = actionPages.ResolveItems(actionString);
                }
            }
            if (actionDestination == null) {
                return null;
            }

            PageWrapper actionPageReference = actionDestination.GetItem(0) as PageWrapper;
            if (actionPageReference == null) {
                return null;
            }
            if (actionPageReference.Inner == null) {
                return null;
            }
            RepeatingCanvasElement3 actionPage = actionPageReference.Inner as RepeatingCanvasElement3;
            if (actionPage == null) {
                return null;
            }

            base.set_Content(new PageDestination(actionPage));

            TextValue actionMode = actionDestination.GetItem(1) as TextValue;
            if (!TextValue.NotSameValue(actionMode, null)) {
                return base.get_Content() as PageDestination;
            }
            if (actionMode.Text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)) {
                // only the top position is given
                float top = 0;
                PdfNumber topNumber = actionDestination.GetItem(2) as PdfNumber;
                LongItem topLong = actionDestination.GetItem(2) as LongItem;
                if (topNumber != null) {
                    top = (float)(actionPage.GetBoxSize().Height - topNumber.GetValue());
                }
                else if (topLong != null) {
                    top = (float)(actionPage.GetBoxSize().Height - topLong.GetValue());
                }
                base.get_Content().SetLocation(new PointF(0f, top));
            }
            else if (actionMode.Text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)) {
                SetLocationAndZoom(actionDestination, actionPage);
            }
            return base.get_Content() as PageDestination;
        }

        // set the left and top position and the zoom given in the destination
        private void SetLocationAndZoom(ElementList destination, RepeatingCanvasElement3 page)
        {
            PdfNumber leftNumber = destination.GetItem(2) as PdfNumber;
            PdfNumber topNumber = destination.GetItem(3) as PdfNumber;
            PdfNumber zoomNumber = destination.GetItem(4) as PdfNumber;
            LongItem leftLong = destination.GetItem(2) as LongItem;
            LongItem topLong = destination.GetItem(3) as LongItem;
            LongItem zoomLong = destination.GetItem(4) as LongItem;
            float top = 0;
            float left = 0;
            float zoom = 0;

            if (topNumber != null) {
                top = (float)(page.GetBoxSize().Height - topNumber.GetValue());
            }
            else if (topLong != null) {
                top = (float)(page.GetBoxSize().Height - topLong.GetValue());
            }

            if (leftNumber != null) {
                left = (float)leftNumber.GetValue();
            }
            else if (leftLong != null) {
                left = leftLong.GetValue();
            }

            base.get_Content().SetLocation(new PointF(left, top));

            if (zoomNumber != null) {
                zoom = (float)zoomNumber.GetValue();
                base.get_Content().SetZoom(zoom);
            }
            else if (zoomLong != null) {
                zoom = zoomLong.GetValue();
                base.get_Content().SetZoom(zoom);
            }
        }

        // load the child items
        internal void Parse()
        {
            Parse(new HashSet<PdfDictionary>());
        }

        // load the child items, skipping dictionaries already reached in this tree
        private void Parse(HashSet<PdfDictionary> visited)
        {
            isParsed = true;
            if (ToElement() != null) {
                visited.Add(ToElement());
            }
            RepeatingElement3 item = null;
            try {
                item = GetFirstChild(this);
            }
            catch {
                return;
            }

            while (item != null) {
                PdfDictionary itemDictionary = item.ToElement();
                if (itemDictionary != null && !visited.Add(itemDictionary)) {
                    break;
                }
                item.SetCanvas(this);
                try {
                    item.set_Style(item.GetColor());
                }
                catch {
                }
                try {
                    item.set_Metadata(item.GetStyle());
                }
                catch {
                }
                try {
                    item.set_Content(item.GetDestination());
                }
                catch {
                }
                try {
                    item.set_Label(item.GetTitle());
                }
                catch {
                }
                try {
                    if (item.get_Label() != null) {
                        base.Content().Add(item);
                    }
                }
                catch {
                }
                try {
                    item = item.GetNextSibling() as RepeatingElement3;
                }
                catch {
                    return;
                }
            }

            IItemCursor cursor = base.Content().GetEnumerator3();
            try {
                while (cursor.MoveNext()) {
                    RepeatingElement3 child = (RepeatingElement3)cursor.Current();
                    try {
                        child.Parse(visited);
                    }
                    catch {
                    }
                }
            }
            finally {
                IDisposable disposable = cursor as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        // get the first child item of the given item
        private RepeatingElement3 GetFirstChild(RepeatingElement3 parent)
        {
            RepeatingElement3 first = null;
            PdfDictionary dictionary = parent.ToElement();
            if (dictionary.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11))) {
                first = new RepeatingElement3(writer.ResolveObject(dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)])
                        as PdfDictionary, writer);
            }
            return first;
        }

        // get the next item on the same level
        private ElementBlock GetNextSibling()
        {
            ElementBlock next = null;
            if (ToElement().ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12))) {
                PdfDictionary dictionary = writer.ResolveObject(ToElement()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)])
                        as PdfDictionary;
                next = new RepeatingElement3(dictionary, writer);
                writer.MapReference(dictionary, next);
            }
            return next;
        }
    }
}
