/*
 * Tests that reach the layout engine's internal types by reflection, build each object by hand,
 * invoke non-public methods and then read back the state those calls leave. Lay builds a header
 * that holds one text region and one link region, runs two layout passes over a clipped page
 * slice, and returns the fragment lists the regions collected. The first test compares those lists
 * for a region below the slice and one inside it. Every other test builds its own objects: margin
 * operators, an angle-arc record read from unmanaged memory into a clip path, anchor ordering in a
 * sorted list, glyph rendering with no context, and the font a choice field swaps in when bound.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>The layout engine's page regions, margins and metafile drawing, reached through its internal classes.</summary>
    public class LayoutEngineTests
    {
        /// <summary>
        /// Lays one text region (Forms) and one link region (Annotations) with the given bounds out on a page
        /// slice 0..800 high and 100..500 wide, and returns the rectangles recorded for each.
        /// </summary>
        static ArrayList[] Lay(RectangleF bounds)
        {
            // The header's Forms and Annotations lists each get one region with the same bounds,
            // so any difference in the results comes from which list a region sits in.
            object header = New("LanriVia.PdfCanvas2");
            object text = New("LanriVia.LayoutElement", "span", "text", bounds, null, null, null, null, null, null);
            object link = New("LanriVia.LayoutElement", "a", "link", bounds, null, null, null, null, null, null);
            ((SortedList)header.GetType().GetProperty("Forms").GetValue(header)).Add(text, text);
            ((SortedList)header.GetType().GetProperty("Annotations").GetValue(header)).Add(link, link);
            // The header is given to the layout passes only through these settings, which are
            // passed to both passes below.
            object context = New("LanriVia.CanvasSettings");
            Call(context, "SetHeader", header);

            Type layouterType = Library.GetType("LanriVia.ElementLayouter", true);
            // No constructor runs for the layouter, so its fields keep their defaults; the page is
            // tied to it through its layout field.
            object layouter = FormatterServices.GetUninitializedObject(layouterType);
            object page = Blank("LanriVia.RepeatingCanvas");
            page.GetType().GetField("layout", Any).SetValue(page, layouter);
            RectangleF clip = new RectangleF(100, 0, 400, 800);
            // Both passes run in turn with identical arguments, so the Fragments lists returned
            // hold whatever either pass recorded.
            foreach (string method in new[] { "LayoutWrappedRuns", "LayoutSimpleRuns" })
                layouterType.GetMethod(method, Any).Invoke(layouter, new object[] { page, context, PointF.Empty, 1d, 1d, 0d, clip });

            // Index 0 holds the text region's fragments and index 1 the link region's, which is
            // the order the test reads them in.
            return new[] { (ArrayList)text.GetType().GetProperty("Fragments").GetValue(text), (ArrayList)link.GetType().GetProperty("Fragments").GetValue(link) };
        }

        [Fact]
        public void ARegionWiderThanThePageSliceIsKeptOnlyWhereItMeetsTheSliceVertically()
        {
            // The first bounds span y 900 to 920, wholly below the slice's 0 to 800; the second
            // span y 300 to 320, inside it.
            ArrayList[] below = Lay(new RectangleF(0, 900, 600, 20));
            ArrayList[] inside = Lay(new RectangleF(0, 300, 600, 20));

            Assert.Empty(below[0]);
            Assert.Empty(below[1]);
            // The text rectangle is cut to the slice's width, from x 0..600 to 100..500, giving
            // 100,300,400,20, while the link keeps its full width and is tested only against the
            // slice's height.
            Assert.Equal(new RectangleF(100, 300, 400, 20), (RectangleF)Assert.Single(inside[0]));
            Assert.Equal(new RectangleF(0, 300, 600, 20), (RectangleF)Assert.Single(inside[1]));
        }

        [Fact]
        public void MarginsCompareByValueAndANullMarginIsUnequalToAValue()
        {
            // The operators are found by their metadata names and called as static methods, so the
            // first argument is the left operand.
            Type thickness = Library.GetType("LanriVia.Thickness", true);
            MethodInfo equal = thickness.GetMethod("op_Equality", Any);
            object one = New("LanriVia.Thickness", 1f);

            // Two separate instances built with 1 compare equal, so equality is by value and not
            // by reference; a null left operand gives false for equality and true for inequality.
            Assert.True((bool)equal.Invoke(null, new[] { one, New("LanriVia.Thickness", 1f) }));
            Assert.False((bool)equal.Invoke(null, new[] { null, one }));
            Assert.True((bool)thickness.GetMethod("op_Inequality", Any).Invoke(null, new[] { null, one }));
        }

        [Fact]
        public void AnAngleArcLeadsItsLineFromTheCurrentPointToWhereTheArcStarts()
        {
            // The renderer's canvas state gets a non-zero device handle and an active clip path;
            // the arc's points are read back from that path.
            object player = New("LanriVia.PathRenderer", MetafileType.Emf, null);
            object state = player.GetType().GetField("canvasState", Any).GetValue(player);
            state.GetType().GetField("hdc", Any).SetValue(state, new IntPtr(0x7A11));
            GraphicsPath path = new GraphicsPath();
            Call(state, "SetClipPath", path);
            Call(state, "SetClipActive", true);
            // This current position is where the arc's leading line must begin.
            Call(state, "SetPosition", new PointF(0, 100));
            // Centre 100,100, radius 50, starting at 90 degrees (straight up) and sweeping 90 degrees.
            IntPtr record = Marshal.AllocHGlobal(20);
            try
            {
                // The 20-byte record holds three ints at offsets 0, 4 and 8, then two floats at 12
                // and 16.
                Marshal.Copy(new[] { 100, 100, 50 }, 0, record, 3);
                Marshal.Copy(new[] { 90f, 90f }, 0, record + 12, 2);

                Call(player, "DrawPathRecord", record);
            }
            finally
            {
                // Freeing the buffer in finally releases it even when the reflected call throws.
                Marshal.FreeHGlobal(record);
            }

            PointF[] points = path.PathPoints;
            Assert.Equal(new PointF(0, 100), points[0]);
            // With centre 100,100 and radius 50, a start straight up lies at 100,50 in y-down
            // coordinates, so the first segment runs from 0,100 to 100,50.
            Assert.Equal(new PointF(100, 50), points[1]);
        }

        [Fact]
        public void AnAnchorComparesEqualToItselfSoItsPageCanFindItAgain()
        {
            object header = New("LanriVia.PdfCanvas2");
            SortedList anchors = (SortedList)header.GetType().GetProperty("Anchors").GetValue(header);
            // The two items differ only in their second argument, "a" against "b".
            object anchor = New("LanriVia.CanvasItem", new RectangleF(10, 20, 30, 40), "a", "top", null);
            object twin = New("LanriVia.CanvasItem", new RectangleF(10, 20, 30, 40), "b", "top", null);
            anchors.Add(anchor, anchor);
            // SortedList.Add throws on a key that compares equal to one already present, so both
            // adds succeeding shows the two items are ordered apart.
            anchors.Add(twin, twin);

            Assert.Equal(0, Call(New("LanriVia.CanvasItemComparer"), "Compare", anchor, anchor));
            Assert.Equal(2, anchors.Count);
            // The sorted list locates a key by comparison, so an item has to compare as 0 to
            // itself to be found again.
            Assert.True(anchors.ContainsKey(anchor));
        }

        [Fact]
        public void GlyphsAreDrawnOnAPageWithoutARenderContext()
        {
            object document = Blank("LanriVia.ElementWalker");
            object page = PageIn(document);
            object layouter = New("LanriVia.ElementLayouter", document, page);
            object font = New("LanriVia.CanvasProxy", Blank("LanriVia.TextElement"));

            // The glyph array is empty, and null is passed for the other object arguments.
            object drawn = layouter.GetType().GetMethod("RenderContent", Any).Invoke(layouter, new object[]
                { new RectangleF(10, 20, 300, 40), null, new ushort[0], true, font, null, RectangleF.Empty, true });

            // With no glyphs the call returns the empty string instead of throwing.
            Assert.Equal(string.Empty, drawn);
        }

        [Theory]
        [InlineData("LanriVia.RepeatingTextElement")]
        [InlineData("LanriVia.RepeatingCanvas9")]
        public void AChoiceFieldOnTheDefaultFontKeepsItsStrikeoutAndUnderline(string field)
        {
            Type textElement = Library.GetType("LanriVia.TextElement", true);
            object font = New("LanriVia.CanvasProxy", FormatterServices.GetUninitializedObject(textElement));
            Call(font, "SetShadowed", true);
            object factory = Blank("LanriVia.ElementFactory");
            factory.GetType().GetField("defaultFont", Any).SetValue(factory, FormatterServices.GetUninitializedObject(textElement));
            object choice = Blank(field);
            // Private fields are looked up on the base types that declare them, because reflection
            // on the derived type does not return a base class's private fields.
            Library.GetType("LanriVia.RepeatingElement2", true).GetField("pageEvent", Any).SetValue(choice, font);
            Library.GetType("LanriVia.CanvasElementBase", true).GetField("element", Any).SetValue(choice, factory);

            // the font is swapped first; the drawing after it needs a page, which there is none of here
            Assert.Throws<TargetInvocationException>(() => Call(choice, "Bind", new object[] { null }));

            // Even though Bind threw, PageEvent already holds a different proxy that keeps the
            // shadowed flag and leaves dashed false.
            object swapped = choice.GetType().GetProperty("PageEvent").GetValue(choice);
            Assert.NotSame(font, swapped);
            Assert.True((bool)Call(swapped, "IsShadowed"));
            Assert.False((bool)Call(swapped, "IsDashed"));
        }
    }
}
