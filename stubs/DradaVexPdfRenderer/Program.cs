// Stand-in for the HTML renderer program that DradaVexPdf's HtmlToImage and HtmlToSvg start through ProcessLauncher2
// (the program is not in the repository; the caller names it with SetDepFilePath). It reads the request from standard
// input as ConversionRequest2 writes it, renders the page with Debian's chromium, headless, and answers on standard
// output as ProcessLauncher2 reads it: the header, the image (PNG) or the SVG (chromium's PDF of the page, first page,
// turned into SVG by poppler's pdftocairo), and an empty list of response headers. Only the image and SVG modes are
// rendered; the document mode is answered with the library's code for an unsupported command. With the evaluation flag
// of the request set, the SVG carries an evaluation notice, as the library leaves that notice to its renderer.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanriVia;

namespace DradaVexPdfRenderer
{
    static class Program
    {
        // ConversionRequest2's modes and the renderer's error codes as ProcessLauncher2 names them
        const int ModeImage = 1;
        const int ModeSvg = 2;
        const int HtmlLoadError = 11;
        const int UnsupportedCommand = 13;

        static Stream output;

        static int Main()
        {
            MemoryStream request = new MemoryStream();
            Console.OpenStandardInput().CopyTo(request);
            request.Position = 0;
            output = Console.OpenStandardOutput();

            // the settings in the order ConversionRequest2.ToUnmanaged writes them, as far as the rendering needs them
            BinaryReader reader = new BinaryReader(request);
            bool useUrl = reader.ReadByte() != 0;
            string url = ReadText(reader);
            string html = ReadText(reader);
            string baseUrl = ReadText(reader);
            ReadText(reader);
            ReadText(reader);
            int mode = reader.ReadInt32();
            reader.ReadBytes(16);
            int browserWidth = reader.ReadInt32();
            int browserHeight = reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadByte();
            int maxBrowserHeight = reader.ReadInt32();
            int minBrowserHeight = reader.ReadInt32();
            reader.ReadBytes(8);
            bool runJavaScript = reader.ReadByte() != 0;
            reader.ReadBytes(6);
            bool evaluation = reader.ReadByte() != 0;

            if (mode != ModeImage && mode != ModeSvg)
            {
                WriteHeader(UnsupportedCommand);
                return 1;
            }

            string folder = Path.Combine(Path.GetTempPath(), "DradaVexPdfRenderer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                if (!useUrl)
                {
                    string page = Path.Combine(folder, "page.html");
                    File.WriteAllText(page, (baseUrl.Length > 0 ? "<base href=\"" + baseUrl + "\">" : "") + html, Encoding.UTF8);
                    url = new Uri(page).AbsoluteUri;
                }

                // an automatic height (0) renders up to the maximum height and ends where the page's last content ends
                int height = browserHeight > 0 ? browserHeight : maxBrowserHeight > 0 ? maxBrowserHeight : 8000;
                string chromium = "--headless --no-sandbox --disable-gpu --hide-scrollbars --user-data-dir=" + Quote(Path.Combine(folder, "profile"))
                    + " --window-size=" + browserWidth + "," + height + (runJavaScript ? "" : " --blink-settings=scriptEnabled=false");
                byte[] data;
                if (mode == ModeImage)
                {
                    string screenshot = Path.Combine(folder, "page.png");
                    if (Run("chromium", chromium + " --screenshot=" + Quote(screenshot) + " " + Quote(url)) != 0 || !File.Exists(screenshot))
                    {
                        WriteHeader(HtmlLoadError);
                        return 1;
                    }
                    data = Image(screenshot, browserHeight > 0 ? 0 : Math.Max(minBrowserHeight, 1), out browserWidth, out height);
                }
                else
                {
                    string pdf = Path.Combine(folder, "page.pdf");
                    string svg = Path.Combine(folder, "page.svg");
                    if (Run("chromium", chromium + " --no-pdf-header-footer --print-to-pdf=" + Quote(pdf) + " " + Quote(url)) != 0 || !File.Exists(pdf)
                        || Run("pdftocairo", "-svg -f 1 -l 1 " + Quote(pdf) + " " + Quote(svg)) != 0)
                    {
                        WriteHeader(HtmlLoadError);
                        return 1;
                    }
                    string text = File.ReadAllText(svg);
                    if (evaluation)
                        text = text.Insert(text.LastIndexOf("</svg>"), "<text x=\"5\" y=\"15\" style=\"fill:#ff0000;font-size:12px\">Evaluation</text>\n");
                    data = Encoding.UTF8.GetBytes(text);
                }

                WriteHeader(0);
                ImageStruct image = new ImageStruct();
                image.DataLength = (uint)data.Length;
                image.Width = browserWidth;
                image.Height = height;
                image.IsLast = 1;
                Write(image);
                output.Write(data, 0, data.Length);
                // no response headers
                output.Write(BitConverter.GetBytes(0), 0, 4);
                output.Flush();
                return 0;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // the screenshot as PNG; with a minimum height, the rows below the page's content (those like the last row) are cut off
        static byte[] Image(string file, int minimumHeight, out int width, out int height)
        {
            using (Bitmap screenshot = new Bitmap(file))
            {
                width = screenshot.Width;
                height = screenshot.Height;
                if (minimumHeight > 0)
                {
                    BitmapData bits = screenshot.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] pixels = new byte[bits.Stride * height];
                    Marshal.Copy(bits.Scan0, pixels, 0, pixels.Length);
                    screenshot.UnlockBits(bits);
                    while (height > minimumHeight && SameRow(pixels, bits.Stride, height - 2, screenshot.Height - 1))
                        height--;
                }
                using (Bitmap page = screenshot.Clone(new Rectangle(0, 0, width, height), screenshot.PixelFormat))
                {
                    MemoryStream png = new MemoryStream();
                    page.Save(png, ImageFormat.Png);
                    return png.ToArray();
                }
            }
        }

        static bool SameRow(byte[] pixels, int stride, int row, int lastRow)
        {
            for (int i = 0; i < stride; i++)
            {
                if (pixels[row * stride + i] != pixels[lastRow * stride + i])
                    return false;
            }
            return true;
        }

        static void WriteHeader(int errorCode)
        {
            PageHeaderStruct header = new PageHeaderStruct();
            header.ErrorCode = errorCode;
            Write(header);
            output.Flush();
        }

        static string ReadText(BinaryReader reader)
        {
            return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
        }

        static string Quote(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        static int Run(string tool, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(tool, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process process = Process.Start(startInfo))
            {
                process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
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
