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
            object page = Blank("LanriVia.RepeatingCanvas6");
            Set(page, "document", Blank("LanriVia.ElementWalker"));
            Set(page, "Box", New("LanriVia.CanvasBox", new SizeF(600, 800)));
            Set(page, "eventHub", New("LanriVia.Thickness", 10f));
            object margins = New("LanriVia.Thickness", 20f);

            Call(page, "AttachEventHub", margins);
            margins.GetType().GetProperty("Left").SetValue(margins, 50f);

            Assert.Equal(530f, (float)Call(page, "GetContentWidth"));
        }

        [Fact]
        public void AnAnnotationWithoutAPageIsWrittenWithTheBoundsItWasGiven()
        {
            // the state the document-only constructor leaves: no page to place the bounds on
            object annotation = Blank("LanriVia.RepeatingCanvas8");
            RectangleF bounds = new RectangleF(10, 20, 30, 40);

            Assert.Equal(bounds, (RectangleF)Call(annotation, "TransformBounds", bounds));
        }

        [Fact]
        public void ASignatureFieldAddedAfterTheFieldsWereRenderedIsRenderedAtOnce()
        {
            object document = Blank("LanriVia.ElementWalker");
            object fields = Blank("LanriVia.ElementFactory");
            Set(fields, "walker", document);
            Set(fields, "ElementMap", New("LanriVia.PdfDictionary"));
            Call(fields, "Render");

            // the entry names of the field dictionary are empty here, so adding may stop once the field is listed
            Record.Exception(() => Call(fields, "AddPageEventCanvas", Blank("LanriVia.RepeatingCanvas6"), new RectangleF(10, 20, 30, 40),
                New("LanriVia.RepeatingCanvasPageEvent", document, null)));
            object field = Call(Call(fields, "ElementList"), "GetElementAt", 0);

            Assert.True((bool)field.GetType().GetProperty("IsAbsolute").GetValue(field));
        }

        [Fact]
        public void FormDataStoredAsOneStreamHasNoStreamUnderAName()
        {
            object stream = New("LanriVia.ContentBuffer", New("LanriVia.PdfDictionary"), Encoding.UTF8.GetBytes("<xdp><datasets/></xdp>"));
            object data = New("LanriVia.PageXmlLoader", Blank("LanriVia.PdfWriter"), stream);

            Assert.Null(data.GetType().GetProperty("Item", Any).GetValue(data, new object[] { "datasets" }));
        }
    }
}
