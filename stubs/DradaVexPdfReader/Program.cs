// Stand-in for the PDF reader helper program that DradaVexPdf's PdfRasterizer, PdfTextExtract, PdfImagesExtract and
// PdfPrinter start through ProcessLauncher (the program is not in the repository; the caller names it with SetRdaFilePath).
// It reads the request from standard input as those classes write it (command and run time, the request with the
// passwords, the PDF document) and answers on standard output in the order they read it. The reading is done by
// Debian's poppler-utils: pdfinfo (page count, document information), pdftoppm (page images), pdftotext (text, and
// word boxes for the search) and pdfimages (the images). A document poppler cannot open is answered with error code 1.
// PdfToHtml's command (3) is not answered: the library cannot finish that conversion here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using LanriVia;

namespace DradaVexPdfReader
{
    // PdfTextExtract's request, laid out as the library's PackedState
    [StructLayout(LayoutKind.Sequential)]
    struct TextRequest
    {
        public uint Action;
        public uint DataLength;
        public uint PdfLength;
        public uint OwnerPasswordOffset;
        public uint OwnerPasswordLength;
        public uint UserPasswordOffset;
        public uint UserPasswordLength;
        public uint FirstPageNumber;
        public uint LastPageNumber;
        public byte PageBreaks;
        public uint ExtractMode;
        public uint SearchTextOffset;
        public uint SearchTextLength;
        public byte MatchCase;
        public byte MatchWholeWord;
    }

    // PdfTextExtract's result, laid out as the library's BlockData
    [StructLayout(LayoutKind.Sequential)]
    struct TextResult
    {
        public uint TextLength;
        public uint ValuesCount;
        public uint PageCount;
        public uint TitleLength;
        public uint SubjectLength;
        public uint KeywordsLength;
        public uint AuthorLength;
        public uint CreatorLength;
        public uint ProducerLength;
        public uint CreationDateLength;
        public uint LastModificationDateLength;
    }

    // the PDF document of a request, saved in the work folder, with the poppler options of its passwords
    class Document
    {
        public string File;
        public string Passwords;
        public int PageCount;
        // title, subject, keywords, author, creator, producer, creation date, last modification date
        public byte[][] Info = new byte[8][];
    }

    static class Program
    {
        static readonly string[] InfoKeys = { "Title", "Subject", "Keywords", "Author", "Creator", "Producer", "CreationDate", "ModDate" };

        static Stream input;
        static Stream output;
        static string folder;

        static int Main()
        {
            input = Console.OpenStandardInput();
            output = Console.OpenStandardOutput();
            folder = Path.Combine(Path.GetTempPath(), "DradaVexPdfReader-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                NativePageCountInfo2 start = Read<NativePageCountInfo2>();
                switch (start.Command)
                {
                    case 0:
                        ExtractText();
                        break;
                    case 1:
                        Rasterize();
                        break;
                    case 2:
                        ExtractImages();
                        break;
                    case 4:
                        Print();
                        break;
                    default:
                        Console.Error.WriteLine("Command {0} is not answered by this stand-in.", start.Command);
                        return 1;
                }
                output.Flush();
                return 0;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        static void Rasterize()
        {
            RasterRequest request = Read<RasterRequest>();
            byte[] data = ReadBytes(request.DataLength);
            Document document = ReadDocument(data, request.OwnerPasswordOffset, request.OwnerPasswordLength, request.UserPasswordOffset, request.UserPasswordLength, request.PdfLength);
            if (document == null)
                return;

            Write(new NativeCounts());
            ResultEntry result = new ResultEntry();
            result.PageCount = (uint)document.PageCount;
            result.TitleLength = (uint)document.Info[0].Length;
            result.SubjectLength = (uint)document.Info[1].Length;
            result.KeywordsLength = (uint)document.Info[2].Length;
            result.AuthorLength = (uint)document.Info[3].Length;
            result.CreatorLength = (uint)document.Info[4].Length;
            result.ProducerLength = (uint)document.Info[5].Length;
            result.CreationDateLength = (uint)document.Info[6].Length;
            result.LastModificationDateLength = (uint)document.Info[7].Length;
            Write(result);

            if (request.Mode == (uint)RasterModes.Rasterize)
            {
                int first, last;
                PageRange(document, request.FirstPageNumber, request.LastPageNumber, out first, out last);
                for (int page = first; page <= last; page++)
                {
                    byte[] image = RenderPage(document, page, request.Dpi, request.ColorSpace);
                    PageImageSource header = new PageImageSource();
                    header.PageNumber = (uint)page;
                    header.ImageSize = (uint)image.Length;
                    Write(header);
                    output.Write(image, 0, image.Length);
                }
                PageImageSource end = new PageImageSource();
                end.EndOfPages = 1;
                Write(end);
            }

            WriteInfo(document);
        }

        static void ExtractText()
        {
            TextRequest request = Read<TextRequest>();
            byte[] data = ReadBytes(request.DataLength);
            Document document = ReadDocument(data, request.OwnerPasswordOffset, request.OwnerPasswordLength, request.UserPasswordOffset, request.UserPasswordLength, request.PdfLength);
            if (document == null)
                return;

            int first, last;
            PageRange(document, request.FirstPageNumber, request.LastPageNumber, out first, out last);
            byte[] text = new byte[0];
            List<double> values = new List<double>();
            if (request.Action == 0 && first <= last)
            {
                // KeepPositioning (0) keeps the layout of the page, KeepReadingOrder (1) the reading order
                string extracted = Run("pdftotext", "-enc UTF-8" + (request.ExtractMode == 0 ? " -layout" : "") + Pages(first, last) + document.Passwords + " " + Quote(document.File) + " -");
                if (request.PageBreaks == 0)
                    extracted = extracted.Replace("\f", "");
                text = Encoding.UTF8.GetBytes(extracted);
            }
            else if (request.Action == 1 && first <= last)
            {
                string searchText = Encoding.UTF32.GetString(data, (int)request.SearchTextOffset, (int)request.SearchTextLength);
                Search(document, first, last, searchText, request.MatchCase != 0, request.MatchWholeWord != 0, values);
            }

            Write(new NativeCounts());
            TextResult result = new TextResult();
            result.TextLength = (uint)text.Length;
            result.ValuesCount = (uint)values.Count;
            result.PageCount = (uint)document.PageCount;
            result.TitleLength = (uint)document.Info[0].Length;
            result.SubjectLength = (uint)document.Info[1].Length;
            result.KeywordsLength = (uint)document.Info[2].Length;
            result.AuthorLength = (uint)document.Info[3].Length;
            result.CreatorLength = (uint)document.Info[4].Length;
            result.ProducerLength = (uint)document.Info[5].Length;
            result.CreationDateLength = (uint)document.Info[6].Length;
            result.LastModificationDateLength = (uint)document.Info[7].Length;
            Write(result);

            if (request.Action == 0)
            {
                output.Write(text, 0, text.Length);
            }
            else if (request.Action == 1)
            {
                byte[] valueBytes = new byte[values.Count * 8];
                Buffer.BlockCopy(values.ToArray(), 0, valueBytes, 0, valueBytes.Length);
                output.Write(valueBytes, 0, valueBytes.Length);
            }

            WriteInfo(document);
        }

        // finds the text in the words pdftotext reads on each page: each match gives the page number and the
        // left, top, right and bottom of the words it covers, in points from the top left corner of the page
        static void Search(Document document, int first, int last, string searchText, bool matchCase, bool matchWholeWord, List<double> values)
        {
            string[] searched = searchText.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (searched.Length == 0)
                return;

            StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string boxes = Run("pdftotext", "-enc UTF-8 -bbox" + Pages(first, last) + document.Passwords + " " + Quote(document.File) + " -");
            Regex wordPattern = new Regex("<word xMin=\"([^\"]*)\" yMin=\"([^\"]*)\" xMax=\"([^\"]*)\" yMax=\"([^\"]*)\">([^<]*)</word>");
            string[] pages = boxes.Split(new string[] { "<page " }, StringSplitOptions.None);
            for (int p = 1; p < pages.Length; p++)
            {
                MatchCollection words = wordPattern.Matches(pages[p]);
                for (int i = 0; i + searched.Length <= words.Count; i++)
                {
                    bool found = true;
                    for (int k = 0; k < searched.Length && found; k++)
                    {
                        string word = WebUtility.HtmlDecode(words[i + k].Groups[5].Value);
                        if (matchWholeWord)
                            found = string.Equals(word, searched[k], comparison);
                        else if (searched.Length == 1)
                            found = word.IndexOf(searched[k], comparison) >= 0;
                        else if (k == 0)
                            found = word.EndsWith(searched[k], comparison);
                        else if (k == searched.Length - 1)
                            found = word.StartsWith(searched[k], comparison);
                        else
                            found = string.Equals(word, searched[k], comparison);
                    }
                    if (!found)
                        continue;

                    values.Add(first + p - 1);
                    values.Add(Number(words[i].Groups[1].Value));
                    values.Add(Number(words[i].Groups[2].Value));
                    values.Add(Number(words[i + searched.Length - 1].Groups[3].Value));
                    values.Add(Number(words[i + searched.Length - 1].Groups[4].Value));
                }
            }
        }

        static void ExtractImages()
        {
            ImageExtractRequest request = Read<ImageExtractRequest>();
            byte[] data = ReadBytes(request.DataLength);
            Document document = ReadDocument(data, request.OwnerPasswordOffset, request.OwnerPasswordLength, request.UserPasswordOffset, request.UserPasswordLength, request.PdfLength);
            if (document == null)
                return;

            Write(new NativeCounts());
            DocumentInfoParams info = new DocumentInfoParams();
            info.PdfPageCount = (uint)document.PageCount;
            info.TitleSize = (uint)document.Info[0].Length;
            info.SubjectSize = (uint)document.Info[1].Length;
            info.KeywordsSize = (uint)document.Info[2].Length;
            info.AuthorSize = (uint)document.Info[3].Length;
            info.CreatorSize = (uint)document.Info[4].Length;
            info.ProducerSize = (uint)document.Info[5].Length;
            info.CreationDateSize = (uint)document.Info[6].Length;
            info.LastModificationDateSize = (uint)document.Info[7].Length;
            Write(info);

            int first, last;
            PageRange(document, request.FirstPageNumber, request.LastPageNumber, out first, out last);
            if (request.Mode == (uint)ImageExtractionMode.Extract && first <= last)
            {
                // the list names each image as pdfimages writes it: page, number, type (image, smask, mask, stencil)
                string list = Run("pdfimages", "-list" + Pages(first, last) + document.Passwords + " " + Quote(document.File));
                Run("pdfimages", "-p" + Pages(first, last) + document.Passwords + " " + Quote(document.File) + " " + Quote(Path.Combine(folder, "img")));
                string[] lines = list.Split('\n');
                for (int i = 2; i < lines.Length; i++)
                {
                    string[] columns = lines[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (columns.Length < 3 || (columns[2] != "image" && columns[2] != "stencil"))
                        continue;

                    ImageHeaderInfo image;
                    byte[] samples = ReadImageFile(columns[0], columns[1], false, out image);
                    if (samples == null)
                        continue;

                    // a soft mask follows its image in the list
                    ImageHeaderInfo softMask = new ImageHeaderInfo();
                    byte[] softMaskSamples = null;
                    string[] next = i + 1 < lines.Length ? lines[i + 1].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                    if (next.Length > 2 && next[2] == "smask")
                        softMaskSamples = ReadImageFile(next[0], next[1], true, out softMask);

                    image.HasSoftMask = (byte)(softMaskSamples != null ? 1 : 0);
                    Write(image);
                    output.Write(samples, 0, samples.Length);
                    if (softMaskSamples != null)
                    {
                        Write(softMask);
                        output.Write(softMaskSamples, 0, softMaskSamples.Length);
                    }
                }
            }
            if (request.Mode == (uint)ImageExtractionMode.Extract)
            {
                ImageHeaderInfo end = new ImageHeaderInfo();
                end.EndOfImages = 1;
                Write(end);
            }

            WriteInfo(document);
        }

        // the samples of an image pdfimages wrote (PPM, PGM or PBM) as PdfImagesExtract reads them: 8-bit RGB, or
        // 1-bit with 1 for white; a gray image, and a soft mask (one alpha value for each RGB sample), as RGB
        static byte[] ReadImageFile(string page, string number, bool softMask, out ImageHeaderInfo header)
        {
            header = new ImageHeaderInfo();
            string[] files = Directory.GetFiles(folder, string.Format("img-{0:000}-{1:000}.*", int.Parse(page), int.Parse(number)));
            if (files.Length == 0)
                return null;

            byte[] file = File.ReadAllBytes(files[0]);
            int position = 0;
            string format = Token(file, ref position);
            int width = int.Parse(Token(file, ref position));
            int height = int.Parse(Token(file, ref position));
            int maximum = format == "P4" ? 1 : int.Parse(Token(file, ref position));
            position++;
            if (maximum > 255)
                return null;

            header.PdfPageNumber = uint.Parse(page);
            header.Width = (uint)width;
            header.Height = (uint)height;
            if (format == "P4")
            {
                header.NumberOfComponents = 1;
                header.BitsPerComponent = 1;
                byte[] bits = new byte[(width + 7) / 8 * height];
                for (int i = 0; i < bits.Length; i++)
                    bits[i] = (byte)~file[position + i];
                header.DataSize = (uint)bits.Length;
                return bits;
            }

            int components = format == "P6" ? 3 : 1;
            byte[] rgb = new byte[width * height * 3];
            for (int i = 0; i < width * height; i++)
            {
                for (int c = 0; c < 3; c++)
                    rgb[i * 3 + c] = file[position + i * components + (components == 3 ? c : 0)];
            }
            header.NumberOfComponents = 3;
            header.BitsPerComponent = 8;
            header.DataSize = (uint)rgb.Length;
            return rgb;
        }

        static string Token(byte[] file, ref int position)
        {
            while (char.IsWhiteSpace((char)file[position]) || file[position] == '#')
            {
                if (file[position] == '#')
                {
                    while (file[position] != '\n')
                        position++;
                }
                position++;
            }
            int start = position;
            while (!char.IsWhiteSpace((char)file[position]))
                position++;
            return Encoding.ASCII.GetString(file, start, position - start);
        }

        static void Print()
        {
            NativePrintRequest request = Read<NativePrintRequest>();
            byte[] data = ReadBytes(request.PasswordsLength);
            Document document = ReadDocument(data, request.OwnerPasswordOffset, request.OwnerPasswordLength, request.UserPasswordOffset, request.UserPasswordLength, request.PdfDataLength);
            if (document == null)
                return;

            Write(new NativeCounts());
            NativePageCountInfo count = new NativePageCountInfo();
            count.PageCount = (uint)document.PageCount;
            Write(count);
            if (request.Operation != (uint)PrintOperation.Print)
                return;

            // the print job asks for each page with a 0; a 1 stops the printing
            int first, last;
            PageRange(document, request.FirstPageNumber, request.LastPageNumber, out first, out last);
            for (int page = first; page <= last; page++)
            {
                output.Flush();
                if (input.ReadByte() != 0)
                    break;

                byte[] image = RenderPage(document, page, request.Dpi, request.PrintColor);
                PageData header = new PageData();
                header.DataLength = (uint)image.Length;
                Write(header);
                output.Write(image, 0, image.Length);
            }
        }

        // the PNG image of a page at the given resolution; color 1 is black and white, 2 gray
        static byte[] RenderPage(Document document, int page, uint dpi, byte color)
        {
            string prefix = Path.Combine(folder, "page");
            Run("pdftoppm", "-png -singlefile -r " + dpi + Pages(page, page) + (color == 1 ? " -mono" : color == 2 ? " -gray" : "") + document.Passwords + " " + Quote(document.File) + " " + Quote(prefix));
            byte[] image = File.ReadAllBytes(prefix + ".png");
            File.Delete(prefix + ".png");
            return image;
        }

        // saves the PDF document and reads its page count and information; answers error code 1 when poppler cannot open it
        static Document ReadDocument(byte[] data, uint ownerOffset, uint ownerLength, uint userOffset, uint userLength, uint pdfLength)
        {
            Document document = new Document();
            document.File = Path.Combine(folder, "document.pdf");
            File.WriteAllBytes(document.File, ReadBytes(pdfLength));
            string owner = Encoding.UTF8.GetString(data, (int)ownerOffset, (int)ownerLength).TrimEnd('\0');
            string user = Encoding.UTF8.GetString(data, (int)userOffset, (int)userLength).TrimEnd('\0');
            document.Passwords = (owner.Length > 0 ? " -opw " + Quote(owner) : "") + (user.Length > 0 ? " -upw " + Quote(user) : "");

            string info;
            if (Run("pdfinfo", "-enc UTF-8" + document.Passwords + " " + Quote(document.File), out info) != 0)
            {
                NativeCounts error = new NativeCounts();
                error.ErrorCode = 1;
                Write(error);
                return null;
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in info.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && !values.ContainsKey(line.Substring(0, colon)))
                    values[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
            }
            document.PageCount = int.Parse(values["Pages"]);
            for (int i = 0; i < InfoKeys.Length; i++)
                document.Info[i] = Encoding.UTF8.GetBytes(values.ContainsKey(InfoKeys[i]) ? values[InfoKeys[i]] : string.Empty);
            return document;
        }

        static void WriteInfo(Document document)
        {
            foreach (byte[] text in document.Info)
                output.Write(text, 0, text.Length);
        }

        // the first page number counts from 1, a last page number of 0 or past the end means the last page
        static void PageRange(Document document, uint firstPageNumber, uint lastPageNumber, out int first, out int last)
        {
            first = firstPageNumber < 1 ? 1 : (int)firstPageNumber;
            last = lastPageNumber < 1 || lastPageNumber > document.PageCount ? document.PageCount : (int)lastPageNumber;
        }

        static string Pages(int first, int last)
        {
            return " -f " + first + " -l " + last;
        }

        static double Number(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        static string Quote(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        static string Run(string tool, string arguments)
        {
            string text;
            Run(tool, arguments, out text);
            return text;
        }

        static int Run(string tool, string arguments, out string text)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(tool, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.StandardOutputEncoding = Encoding.UTF8;
            using (Process process = Process.Start(startInfo))
            {
                text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        static T Read<T>()
        {
            byte[] data = ReadBytes((uint)Marshal.SizeOf(typeof(T)));
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        static byte[] ReadBytes(uint length)
        {
            byte[] data = new byte[length];
            int read = 0;
            while (read < data.Length)
            {
                int count = input.Read(data, read, data.Length - read);
                if (count == 0)
                    throw new EndOfStreamException();
                read += count;
            }
            return data;
        }

        static void Write(object structure)
        {
            byte[] data = new byte[Marshal.SizeOf(structure)];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            output.Write(data, 0, data.Length);
        }
    }
}
