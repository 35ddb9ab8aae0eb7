/*
 * Checks colour and drawing-state classes of the library through reflection. A one-value gray
 * colour must map to CMYK with black = 1 − gray. A CanvasState restored with Pop2 after Push2 must
 * return the saved font instance and a clip path that still has its points. A SystemFontSource
 * must keep all the style flags of its font in the font it creates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>Colour values, the font and path of a saved drawing state and the style of a font made from a system font.</summary>
    public class FontAndColourTests
    {
        [Fact]
        public void AGrayColourHasTheBlackOfItsDarkness()
        {
            object white = New("LanriVia.PdfColor2", 1f);
            object gray = New("LanriVia.PdfColor2", 0.25f);

            Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Cmyk(white));
            // For gray 0.25, black is 1 − 0.25 = 0.75; white (1) gives all zeros.
            Assert.Equal(new[] { 0f, 0f, 0f, 0.75f }, Cmyk(gray));
        }

        static float[] Cmyk(object colour)
        {
            // The properties are read in C, M, Y, K order, using Any so non-public ones are found
            // too. The cast requires that each one holds a float.
            return Array.ConvertAll(new[] { "Cyan", "Magenta", "Yellow", "Black" }, name => (float)colour.GetType().GetProperty(name, Any).GetValue(colour));
        }

        [Fact]
        public void RestoringASavedStateBringsBackItsFont()
        {
            object saved = New("LanriVia.FontDescriptor", null, 12f, FontStyle.Bold);
            object state = New("LanriVia.CanvasState");
            Call(state, "SetActiveFont", saved);

            Call(state, "Push2");
            Call(state, "SetActiveFont", New("LanriVia.FontDescriptor", null, 8f, FontStyle.Italic));
            Call(state, "Pop2", -1);

            // Assert.Same requires the very instance that was saved, not an equal copy.
            Assert.Same(saved, Call(state, "ActiveFont"));
        }

        [Fact]
        public void RestoringASavedStateBringsBackAUsablePath()
        {
            GraphicsPath saved = new GraphicsPath();
            saved.AddRectangle(new RectangleF(0, 0, 10, 10));
            object state = New("LanriVia.CanvasState");
            Call(state, "SetClipPath", saved);

            Call(state, "Push2");
            Call(state, "SetClipPath", new GraphicsPath());
            Call(state, "Pop2", -1);

            // The rectangle gave the saved path four points, and it must still have them after the
            // empty path set in between.
            Assert.Equal(4, ((GraphicsPath)Call(state, "ClipPath")).PointCount);
        }

        [Fact]
        public void ASystemFontKeepsItsStylesInTheFontItCreates()
        {
            FontStyle style = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
            // The object is blank, so the font set next is its only state besides the size.
            object font = Blank("LanriVia.SystemFontSource");
            Set(font, "font", new Font(FontFamily.GenericSansSerif, 12f, style));
            Call(font, "SetFontSize", 12f);

            // All three flags, Bold, Italic and Underline, must survive the conversion.
            Assert.Equal(style, ((Font)Call(font, "CreateFont")).Style);
        }
    }
}
