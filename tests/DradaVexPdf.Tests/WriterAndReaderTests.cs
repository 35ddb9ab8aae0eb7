using System;
using System.IO;
using System.Text;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>The PDF object parser, reached through its internal class.</summary>
    public class WriterAndReaderTests
    {
        /// <summary>Parses the first object of the text, as the parser reads an object of a file.</summary>
        static object Parse(string text)
        {
            // The parser only keeps its file reader, which would need a whole file to be set up.
            object file = Blank("LanriVia.PdfReader");
            object tokens = New("LanriVia.PdfStreamReader", new MemoryStream(Encoding.ASCII.GetBytes(text)));
            object parser = New("LanriVia.PdfParser", file, tokens);
            Call(parser, "JumpToOffset", 0L);
            return Call(parser, "ReadNextObject");
        }

        [Fact]
        public void ALineBreakInsideALiteralStringReadsAsOneNewLine()
        {
            Assert.Equal("one\ntwo\nthree", Call(Parse("(one\r\ntwo\rthree)"), "GetText"));
        }
    }
}
