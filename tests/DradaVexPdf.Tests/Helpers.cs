using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace DradaVexPdf.Tests
{
    static class Helpers
    {
        /// <summary>The library, whose internal classes the tests reach by reflection, and the members they reach.</summary>
        public static readonly Assembly Library = typeof(PdfDocumentMargins).Assembly;
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object New(string type, params object[] args)
        {
            return Activator.CreateInstance(Library.GetType(type, true), Any, null, args, null);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        /// <summary>An object of the library's type with no constructor run, for state that a constructor would need a whole document for.</summary>
        public static object Blank(string type)
        {
            return FormatterServices.GetUninitializedObject(Library.GetType(type, true));
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        /// <summary>A page of 600 x 800 points with margins of 10 in the given document, with no constructor run.</summary>
        public static object PageIn(object document)
        {
            object page = Blank("LanriVia.RepeatingCanvas6");
            Set(page, "document", document);
            Set(page, "Box", New("LanriVia.CanvasBox", new SizeF(600, 800)));
            Set(page, "eventHub", New("LanriVia.Thickness", 10f));
            return page;
        }

        /// <summary>The stand-ins of the library's helper programs, copied beside the tests.</summary>
        public static readonly string Renderer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DradaVexPdfRenderer.exe");
        public static readonly string Reader = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DradaVexPdfReader.exe");

        /// <summary>
        /// A letter-size PDF of two pages: "Hello reader" and a 2 x 2 RGB image (red, green / blue, white) of
        /// 100 x 100 points at 72, 192 from the top left on page 1, "Second page" on page 2.
        /// </summary>
        public static string TwoPagePdf()
        {
            string image = "\xff\x00\x00\x00\xff\x00\x00\x00\xff\xff\xff\xff";
            string page1 = "BT /F1 24 Tf 72 700 Td (Hello reader) Tj ET q 100 0 0 100 72 500 cm /Im1 Do Q";
            string page2 = "BT /F1 24 Tf 72 700 Td (Second page) Tj ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 5 0 R >> /XObject << /Im1 8 0 R >> >> /Contents 6 0 R >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 5 0 R >> >> /Contents 7 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + page1.Length + " >>\nstream\n" + page1 + "\nendstream",
                "<< /Length " + page2.Length + " >>\nstream\n" + page2 + "\nendstream",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length " + image.Length + " >>\nstream\n" + image + "\nendstream",
            };

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf.ToString()));
            return file;
        }
    }
}
