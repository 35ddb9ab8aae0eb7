using System;
using System.Drawing;
using System.Runtime.Serialization;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>The annotations placed on a page, reached through the library's internal classes.</summary>
    public class PageStructureTests
    {
        static object Blank(string type)
        {
            return FormatterServices.GetUninitializedObject(Library.GetType(type, true));
        }

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        [Fact]
        public void AnAnnotationWithoutAPageIsWrittenWithTheBoundsItWasGiven()
        {
            // the state the document-only constructor leaves: no page to place the bounds on
            object annotation = Blank("LanriVia.RepeatingCanvas8");
            RectangleF bounds = new RectangleF(10, 20, 30, 40);

            Assert.Equal(bounds, (RectangleF)Call(annotation, "TransformBounds", bounds));
        }
    }
}
