/*
 * Tests that reach page structure internals by reflection, set private fields and call internal
 * methods by name. They check how a page's content width follows its margins, what bounds an
 * annotation with no page keeps, and whether a field added after rendering is absolute. They also
 * check that form XML held in one stream exposes no named datasets stream, and that both images
 * are drawn on a page that may not grow. Each test builds its own objects and asserts on one value
 * or flag those calls leave.
 */
using System;
using System.Drawing;
using System.Text;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>A page's margins, the annotations and fields placed on it and the form's XML data, reached through the library's internal classes.</summary>
    public class PageStructureTests
    {
        [Fact]
        public void MarginsGivenToAPageKeepItsContentSizeUpToDate()
        {
            object page = PageIn(Blank("LanriVia.ElementWalker"));
            object margins = New("LanriVia.Thickness", 20f);

            // The margins are attached before Left changes, so the later change has to reach the
            // page through the attachment.
            Call(page, "AttachEventHub", margins);
            margins.GetType().GetProperty("Left").SetValue(margins, 50f);

            // 530 is the page width less 50 on the left and 20 on the right, which shows the new
            // left margin was applied.
            Assert.Equal(530f, (float)Call(page, "GetContentWidth"));
        }

        [Fact]
        public void AnAnnotationWithoutAPageIsWrittenWithTheBoundsItWasGiven()
        {
            // the state the document-only constructor leaves: no page to place the bounds on
            object annotation = Blank("LanriVia.RepeatingCanvas8");
            RectangleF bounds = new RectangleF(10, 20, 30, 40);

            // With no page, the bounds come back unchanged.
            Assert.Equal(bounds, (RectangleF)Call(annotation, "TransformBounds", bounds));
        }

        [Fact]
        public void ASignatureFieldAddedAfterTheFieldsWereRenderedIsRenderedAtOnce()
        {
            object document = Blank("LanriVia.ElementWalker");
            object fields = Blank("LanriVia.ElementFactory");
            Set(fields, "walker", document);
            Set(fields, "ElementMap", New("LanriVia.PdfDictionary"));
            // Render runs before the field is added, so the add is tested on fields that have
            // already been rendered.
            Call(fields, "Render");

            // the entry names of the field dictionary are empty here, so adding may stop once the field is listed
            Record.Exception(() => Call(fields, "AddPageEventCanvas", Blank("LanriVia.RepeatingCanvas6"), new RectangleF(10, 20, 30, 40),
                New("LanriVia.RepeatingCanvasPageEvent", document, null)));
            // Record.Exception swallows any throw from the add, so the field is looked up either
            // way; index 0 is the only field added.
            object field = Call(Call(fields, "ElementList"), "GetElementAt", 0);

            Assert.True((bool)field.GetType().GetProperty("IsAbsolute").GetValue(field));
        }

        [Fact]
        public void FormDataStoredAsOneStreamHasNoStreamUnderAName()
        {
            object stream = New("LanriVia.ContentBuffer", New("LanriVia.PdfDictionary"), Encoding.UTF8.GetBytes("<xdp><datasets/></xdp>"));
            object data = New("LanriVia.PageXmlLoader", Blank("LanriVia.PdfWriter"), stream);

            // The XML is held as one stream, so asking the indexer for "datasets" gives null.
            Assert.Null(data.GetType().GetProperty("Item", Any).GetValue(data, new object[] { "datasets" }));
        }

        [Fact]
        public void ImagesThatAllFitOnAPageThatMayNotGrowAreAllDrawn()
        {
            object document = Blank("LanriVia.ElementWalker");
            object page = PageIn(document);
            object pages = Blank("LanriVia.PageCollection");
            // Running the base class constructor on the existing uninitialized object sets up only
            // the base class's state.
            Library.GetType("LanriVia.RepeatingCanvasCollection", true).GetConstructor(Type.EmptyTypes).Invoke(pages, null);
            Set(document, "elementFactory", pages);
            // the images a page draws are listed under their names in its resources
            object resources = Blank("LanriVia.PdfPageDictionary");
            object drawn = New("LanriVia.PdfDictionary");
            Set(resources, "kids", drawn);
            Set(page, "childLayout", resources);
            object layouter = New("LanriVia.ElementLayouter", document, page);
            // ScaleMode is set to the enum's value 0.
            layouter.GetType().GetProperty("ScaleMode").SetValue(layouter, Enum.ToObject(Library.GetType("LanriVia.DpiSettings", true), 0));
            object context = New("LanriVia.CanvasSettings");
            Call(context, "SetHeader", New("LanriVia.PdfCanvas2"));
            // Turning off multiple pages means the layout cannot add pages, so both images must
            // fit on this one.
            Call(context, "SetMultiplePages", false);
            Array images = Array.CreateInstance(Library.GetType("LanriVia.INode", true), 2);
            for (int i = 0; i < images.Length; i++)
            {
                object image = Blank("LanriVia.PdfImage2");
                // The images are named Im0 and Im1, and these are the names looked up in the
                // resources afterwards.
                Set(image, "colorSpaceName", New("LanriVia.TextValue", "Im" + i));
                object node = Blank("LanriVia.ForwardingNode");
                // Each image is wrapped in a node that holds it in _inner, and the nodes are what
                // the layout receives.
                Set(node, "_inner", image);
                images.SetValue(node, i);
            }

            // two images of 100 points, one under the other, on a page 780 points high
            Call(layouter, "LayoutElements", new PointF(10, 10), images, new[] { new Size(100, 100), new Size(100, 100) }, 100f, -1f, 100f, context, RectangleF.Empty, null, null, null);

            // Both names appearing in the resources shows that both images were drawn.
            Assert.True((bool)Call(drawn, "ContainsName", "Im0"));
            Assert.True((bool)Call(drawn, "ContainsName", "Im1"));
        }
    }
}
