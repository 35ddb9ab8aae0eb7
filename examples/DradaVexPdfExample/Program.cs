/*
 * Works on one HTML file and one PDF, writing everything into a single output folder. It renders
 * the HTML to a PNG, rasterizes the PDF's pages to image files, prints the PDF's text and each
 * place where the word is found, and converts the HTML to a PDF with VelraRen. The rasterizer and
 * the text extractor share one reader executable next to this program, and the image step uses a
 * renderer executable found there too.
 */
using System;
using System.IO;
using DradaVexPdf;
using VelraRen;

namespace DradaVexPdfExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: DradaVexPdfExample <html file> <pdf file> <word> <output folder>");
                // Exit code 2 means wrong usage and 0 means all steps ran.
                return 2;
            }
            // The converters get the HTML file as an absolute file URI built from the full path,
            // so a relative argument also works.
            string html = new Uri(Path.GetFullPath(args[0])).AbsoluteUri, pdf = args[1], word = args[2];
            // CreateDirectory also returns an existing folder, so an output folder that is already
            // there is reused.
            string output = Directory.CreateDirectory(args[3]).FullName;
            string folder = AppDomain.CurrentDomain.BaseDirectory, reader = Path.Combine(folder, "DradaVexPdfReader.exe");
            string htmlName = Path.GetFileNameWithoutExtension(args[0]), pdfName = Path.GetFileNameWithoutExtension(pdf);

            HtmlToImage htmlToImage = new HtmlToImage();
            htmlToImage.SetDepFilePath(Path.Combine(folder, "DradaVexPdfRenderer.exe"));
            string png = Path.Combine(output, htmlName + ".png");
            File.WriteAllBytes(png, htmlToImage.ConvertUrlToMemory(html));
            Console.WriteLine("image: " + png);

            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(reader);
            rasterizer.RasterizeToImageFiles(pdf, output, pdfName);
            // The listing matches by file name, so any file in the folder whose name starts with
            // the PDF's name and an underscore is printed.
            Console.WriteLine("pages: " + string.Join(", ", Directory.GetFiles(output, pdfName + "_*")));

            PdfTextExtract extract = new PdfTextExtract();
            extract.SetRdaFilePath(reader);
            Console.WriteLine(extract.ExtractText(pdf));
            foreach (PdfTextSearchItem item in extract.SearchText(pdf, word, false, true))
                Console.WriteLine("\"" + word + "\" on page " + item.PdfPageNumber + " at " + item.BoundingRectangle);

            VelraRenClass velraRen = new VelraRenClass();
            velraRen.ConvertHtmlToPdf(html, null, Path.Combine(output, htmlName + ".pdf"));
            Console.WriteLine("VelraRen: " + velraRen.Mensagem);
            return 0;
        }
    }
}
