/*
 * Tests internal classes of the DradaVexPdf library by type and member name through the reflection
 * helpers New, Blank, Call and Set. The cases cover several areas. A page's sorted lists must keep
 * two items of equal bounds and still find each one. Form fields half a point apart must both be
 * kept. A field appearance must count its entries. A sorted map must find a null value. A
 * transform must compound its scalings. Disposing a cloned image must leave the original's data.
 * The PNG Paeth filter must round-trip and decode the first column correctly. Four corner points
 * must be shifted. Objects made with Blank run no constructor, so only the fields set explicitly
 * carry state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>The page's sorted item lists, a field's appearance entries, a sorted map, a transform's scaling, image copies, PNG row filters and corner shifting, reached through their internal classes.</summary>
    public class ComparerAndImageTests
    {
        /// <summary>Each sorted list of a page with an item and a second item of the same bounds.</summary>
        public static IEnumerable<object[]> PageLists()
        {
            // Both items of each row share these bounds. SortedList.Add throws on a duplicate key,
            // so a successful second Add shows the comparer does not treat equal bounds as equal
            // keys.
            RectangleF bounds = new RectangleF(10, 20, 30, 40);
            yield return new object[] { "Forms", New("LanriVia.LayoutElement", "span", "a", bounds, null, null, null, null, null, null), New("LanriVia.LayoutElement", "span", "b", bounds, null, null, null, null, null, null) };
            yield return new object[] { "Graphics", New("LanriVia.ContentBox", 1u, bounds, "a"), New("LanriVia.ContentBox", 1u, bounds, "b") };
            yield return new object[] { "Images", New("LanriVia.PageFragment", 1u, bounds, "a"), New("LanriVia.PageFragment", 1u, bounds, "b") };
            yield return new object[] { "Destinations", New("LanriVia.PageTextRun", bounds, "a"), New("LanriVia.PageTextRun", bounds, "b") };
            yield return new object[] { "Texts", New("LanriVia.LabelItem", bounds, "a"), New("LanriVia.LabelItem", bounds, "b") };
            // The two TabSegment items are built from identical arguments, so both stay in the
            // list only if the comparer tells the two instances apart.
            object top = Enum.ToObject(Library.GetType("LanriVia.Side", true), 0);
            yield return new object[] { "Texts", New("LanriVia.TabSegment", 1f, top, bounds, false), New("LanriVia.TabSegment", 1f, top, bounds, false) };
        }

        [Theory]
        [MemberData(nameof(PageLists))]
        public void AnItemComparesEqualToItselfSoItsPageListCanFindItAgain(string list, object item, object twin)
        {
            object header = New("LanriVia.PdfCanvas2");
            // The row's property name selects which of the page's SortedList collections is
            // tested.
            SortedList items = (SortedList)header.GetType().GetProperty(list).GetValue(header);
            items.Add(item, item);
            items.Add(twin, twin);

            Assert.Equal(2, items.Count);
            // ContainsKey finds the item only if the comparer returns 0 when the item is compared
            // with itself.
            Assert.True(items.ContainsKey(item));
        }

        [Fact]
        public void TwoFormFieldsLessThanAPointApartAreBothKept()
        {
            object header = New("LanriVia.PdfCanvas2");

            // The two fields differ only in Y, 100.3 against 100.8, which is 0.5 points apart.
            Call(header, "AddForm", "input", "a", new RectangleF(10, 100.3f, 30, 40), null, null, null, null, null, null);
            Call(header, "AddForm", "input", "b", new RectangleF(10, 100.8f, 30, 40), null, null, null, null, null, null);

            Assert.Equal(2, ((SortedList)header.GetType().GetProperty("Forms").GetValue(header)).Count);
        }

        [Fact]
        public void AFieldAppearanceKeepsItsStartEndAndStepEntries()
        {
            // The walker is blank because a real one would need a whole document. The start, end
            // and step fields are filled with blank canvases so the two Add calls have entries to
            // add.
            object appearance = New("LanriVia.RepeatingCanvas3", Blank("LanriVia.ElementWalker"), RectangleF.Empty);
            foreach (string entry in new[] { "start", "end", "step" })
                Set(appearance, entry, Blank("LanriVia.RepeatingCanvas"));

            Call(appearance, "AddStartEntry");
            Call(appearance, "AddEndAndStepEntries");

            Assert.Equal(3, appearance.GetType().GetProperty("Count2").GetValue(appearance));
        }

        [Fact]
        public void ASortedMapFindsTheIndexOfANullValue()
        {
            object map = New("LanriVia.SortedArrayMap", 4);
            Call(map, "Add", "a", 1);
            Call(map, "Add", "b", null);

            // The null goes inside an explicit array; passing null alone as the params argument
            // would hand Invoke a null argument array. The expected index is 1 because "b" sorts
            // after "a".
            Assert.Equal(1, Call(map, "IndexOfValue", new object[] { null }));
        }

        [Fact]
        public void ATransformReportsTheProductOfItsScalings()
        {
            object transform = New("LanriVia.TransformMatrix");
            // A new transform starts with a scale of 1.
            Assert.Equal(1f, Call(transform, "ScaleX"));

            // The (float, float) overload is chosen explicitly, so the lookup does not depend on
            // how many Scale overloads exist. Two scalings by 3 give 3 × 3 = 9 on each axis.
            MethodInfo scale = transform.GetType().GetMethod("Scale", new[] { typeof(float), typeof(float) });
            scale.Invoke(transform, new object[] { 3f, 3f });
            scale.Invoke(transform, new object[] { 3f, 3f });

            Assert.Equal(9f, Call(transform, "ScaleX"));
            Assert.Equal(9f, Call(transform, "ScaleY"));
        }

        [Fact]
        public void DisposingACopyOfAnImageLeavesTheOriginalItsData()
        {
            object image = New("LanriVia.PdfImage2", new MemoryStream(new byte[] { 1, 2, 3 }));
            MemoryStream written = new MemoryStream();

            // Only the clone is disposed. The original must still copy out all three of its bytes
            // afterwards.
            Call(Call(image, "Clone"), "Dispose");
            Call(image, "CopyImageData", written, null);

            Assert.Equal(new byte[] { 1, 2, 3 }, written.ToArray());
        }

        [Fact]
        public void RowsEncodedWithThePaethFilterDecodeToTheSameBytes()
        {
            Type png = Library.GetType("LanriVia.PngFilter", true);
            // Nine bytes with a row width of 3 make three rows. ProcessRows encodes them with the
            // Paeth filter, and FilterScanlines must reverse the encoding exactly.
            byte[] rows = { 10, 20, 30, 40, 50, 60, 5, 90, 15 };
            object paeth = png.GetField("paethFilter", Any).GetValue(null);

            byte[] encoded = (byte[])png.GetMethod("ProcessRows", Any).Invoke(null, new object[] { rows, 3, paeth, true });

            Assert.Equal(rows, (byte[])png.GetMethod("FilterScanlines", Any).Invoke(null, new object[] { encoded, 3 }));
        }

        [Fact]
        public void PaethRowsTakeNoUpperLeftByteInTheFirstColumn()
        {
            Type png = Library.GetType("LanriVia.PngFilter", true);
            // Each scanline has a filter byte, 4 (Paeth in PNG), followed by 2 data bytes. Traced:
            // row 1 decodes to 0,10. In row 2, column 1 predicts from above = 0, giving 10, and
            // column 2 gives 10. In row 3, column 1 has left = 0, above = 10 and upper-left = 0,
            // so p = 10 picks above and gives 10. If the upper-left were taken as 10, p would be 0
            // and pick left, giving 0 instead.
            byte[] rows = { 4, 0, 10, 4, 10, 0, 4, 0, 0 };

            byte[] decoded = (byte[])png.GetMethod("FilterScanlines", Any).Invoke(null, new object[] { rows, 2 });

            Assert.Equal(new byte[] { 0, 10, 10, 10, 10, 10 }, decoded);
        }

        [Fact]
        public void FourCornersAreShiftedUpByTheHighestOfAllFour()
        {
            object layouter = Blank("LanriVia.ElementLayouter");
            object[] corners = { new PointF(0, 50), new PointF(10, 40), new PointF(10, 30), new PointF(0, 20) };

            // The array is the Invoke argument array, so values the method writes back through its
            // parameters show up in corners.
            layouter.GetType().GetMethod("NormalizeFourPoints", Any).Invoke(layouter, corners);

            // Every Y is reduced by 20, the smallest Y: (0,20) becomes (0,0) and (0,50) becomes
            // (0,30).
            Assert.Equal(new PointF(0, 0), corners[3]);
            Assert.Equal(new PointF(0, 30), corners[0]);
        }
    }
}
