/*
 * Runs the HTML-to-PDF conversion with input it cannot use and checks the outcome text left in
 * Mensagem, both on the class and through its COM interface. The tests read the outcome only from
 * that property.
 */
using System;
using System.IO;
using VelraRen;
using Xunit;

namespace DradaVexPdf.Tests
{
    /// <summary>VelraRen's conversion reports its outcome in Mensagem.</summary>
    public class VelraRenTests
    {
        [Fact]
        public void WithoutHtmlNothingIsConverted()
        {
            VelraRenClass velraRen = new VelraRenClass();

            velraRen.ConvertHtmlToPdf("", null, Path.Combine(Path.GetTempPath(), "none.pdf"));

            Assert.Equal("Msg 01: Nenhum html informado", velraRen.Mensagem);
        }

        [Fact]
        public void ACallerOfTheComInterfaceReadsTheOutcome()
        {
            IEvletecPdf velraRen = new VelraRenClass();

            velraRen.ConvertHtmlToPdf("", null, Path.Combine(Path.GetTempPath(), "none.pdf"));

            Assert.Equal("Msg 01: Nenhum html informado", velraRen.Mensagem);
        }

        [Fact]
        public void ThePathWinsOverTheHtmlTextAndItsFailureIsReported()
        {
            VelraRenClass velraRen = new VelraRenClass();
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");

            // Both a path and HTML text are given, and the message names the URL branch, so the
            // path is the one tried. The missing file makes it fail, and no PDF is left behind.
            velraRen.ConvertHtmlToPdf("file:///nonexistent/page.html", "<p>text</p>", pdf);

            Assert.StartsWith("Msg 02: Erro ao gerar PDF (HTML via URL) - ", velraRen.Mensagem);
            Assert.False(File.Exists(pdf));
        }
    }
}
