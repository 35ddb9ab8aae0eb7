using System;
using System.Text;
using System.Drawing;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
    internal sealed partial class FontTableReader
    {

        internal static Stream OpenFontFile(String A_0)
        {
            FileStream v9;
            if (A_0 == null)
            {
                throw new Exception(

              RepeatingCanvasInPdfPageEventParams.b("", 15));
            }

            if (A_0 == String.Empty)
            {
                throw new Exception(

          RepeatingCanvasInPdfPageEventParams.b("\x50\x65\x71\x75"

          + "\x72\x6\x1a", 15));
            }

            if (HasExpectedExtension(A_0) == false)
            {
                throw new Exception(

              RepeatingCanvasInPdfPageEventParams.b("", 15));
            }

            try
            {
                v9 = new FileStream(A_0, FileMode.Open, FileAccess.Read,

         FileShare.Read);

            }
            catch (Exception)
            {
                throw new Exception(

         RepeatingCanvasInPdfPageEventParams.b("\x43\x61\x6e\x27\x74"

          + "\x20\x6f\x70\x65\x6e\x20\x66\x69\x6c\x65\x20"

          + "for reading: ", 15)

         + A_0);
            }

            return v9;
        }

        private static bool HasExpectedExtension(String A_0)
        {
            String v2;
            if (A_0 == null)
                throw new Exception(

             RepeatingCanvasInPdfPageEventParams.b("\x43\x61\x6e\x6e"

              + "\x6f\x74\x20\x64\x65\x74\x65\x72\x6d\x69\x6e\x65"

              + "\x20\x63\x75\x73\x74\x6f\x6d\x20\x72\x65\x73"

              + "\x6f\x75\x72\x63\x65\x20\x73\x65\x72\x76\x69\x63"

              + "\x65\x20\x66\x72\x6f\x6d\x20\x4e\x75\x6c\x6c "

              + "\x52\x65\x66\x65\x72\x65\x6e\x63\x65\x20\x58"

              + "\x4d\x4c", 13));

            if (A_0 == String.Empty)
                throw new Exception(

             RepeatingCanvasInPdfPageEventParams.b("", 13));

            A_0 = A_0.ToLower();
            v2 = System.IO.Path.GetExtension(A_0);
            if (v2 == null)
            {

                return false;
            }

            if (v2.Length > 0)
                v2 = v2.Substring(1, v2.Length - 1);
            return (v2 == RepeatingCanvasInPdfPageEventParams.b("\x78\x6d\x6c"
              , 13));

        }

        private enum CacheSlot
        {
            Standard,
            Alternate
        }

        private void StoreEntry(FontTableReader.CacheSlot A_0, TableEntry A_1)
        {
            if (A_1 == null)
                return;

            switch (A_0)
            {
                case FontTableReader.CacheSlot.Standard:
                    GetUsedGlyphs()[A_1.GetKey()]
                    = A_1;
                    break;
                case FontTableReader.CacheSlot.Alternate:
                    GetReverseMap()[A_1.GetKey()]
                    = A_1;
                    break;
            }

        }

        private uint ToTableTag(String A_0)
        {
            if (A_0 == null)
            {
                throw new Exception(

          RepeatingCanvasInPdfPageEventParams.b("\x55\x6e\x61"

              + "\x62\x6c\x65\x20\x74\x6f\x20\x67\x65"

              + "\x74\x20\x74\x61\x67 ", 0));
            }

            byte[] v3 = System.Text.Encoding.ASCII.GetBytes(A_0);

            uint v14 = System.BitConverter.ToUInt32(v3, 0);
            return (((uint)v3[3]) << 24) | (((uint)v3[2]) << 16)

               | (((uint)v3[1]) << 8) | v3[0];

        }

        private byte[] ReadFontTable(Font A_0, uint A_1)
        {
            byte[] v4 = null;

            object v20 = SyncRoot;
            bool v21 = false;

            if (A_0 == null)
            {

                throw new Exception(RepeatingCanvasInPdfPageEventParams

          .b("\x41\x20\x6e\x75\x6c\x6c", 10));
            }

            try
            {
                System.Threading.Monitor.Enter(v20, ref v21);

                IntPtr v22 = GdiNative.GetDC(IntPtr.Zero);
                IntPtr v23 = GdiNative.CreateCompatibleDC(v22);
                GdiNative.ReleaseDC(IntPtr.Zero, v22);
                IntPtr v24 = A_0.ToHfont();

                IntPtr v25 = GdiNative.SelectObject(v23, v24);
                uint v26 = GdiNative.GetFontData(v23, A_1, 0, null, 0);
                if (v26 == uint.MaxValue)
                {
                    Kernel32.GetLastError();
                    try
                    {
                        GdiNative.DeleteObject(v24);
                        GdiNative.DeleteDC(v23);

                    }
                    catch
                    {
                    }

                    throw new Exception(

               RepeatingCanvasInPdfPageEventParams.b("\x43\x61"

              + "\x6e\x6e\x6f\x74\x20\x67\x65\x74\x20\x66\x6f"

              + "\x6e\x74\x20\x64\x61\x74\x61", 10));
                }

                v4 = new byte[v26];

                GdiNative.GetFontData(v23, A_1, 0, v4, v26);
                GdiNative.SelectObject(v23, v25);
                GdiNative.DeleteObject(v24);
                GdiNative.DeleteDC(v23);

            }

            finally
            {

                if (v21)

                    System.Threading.Monitor.Exit(v20);

            }

            return v4;
        }

        private int ReadTableEntry(FontTable A_0, String A_1, BinaryReader A_2)
        {
            int v5 = 0;
            Font v6;
            uint v7;
            byte[] v8;
            byte[] v15;
            int v10, v11;

            if (A_0 == null || A_1 == null)

                throw new Exception(

                   RepeatingCanvasInPdfPageEventParams.b("\x46\x6f\x6e"

          + "\x74\x20\x6e\x6f\x74\x20\x73\x75\x70\x70\x6f"

          + "\x72\x74\x65\x64", 15));

            if (A_2 == null)

                throw new Exception(

              RepeatingCanvasInPdfPageEventParams.b("\x45\x72\x72\x6f"

              + "\x72\x20\x77\x68\x69\x6c\x65\x20\x67\x65\x74"

              + "\x74\x69\x6e\x67\x20\x66\x6f\x6e\x74\x20\x64"

              + "\x61\x74\x61", 15));

            v6 = GetFontSource().GetFont();

            if (v6 == null)
            {

                return v5;
            }

            v7 = this.ToTableTag(A_1);

            v8 = this.ReadFontTable(v6, v7);

            if (v8 == null)
            {

                return v5;
            }

            v11 = (int)A_2.BaseStream.Position;
            v10 = A_0.GetOffset();

            while (v10 >= 0)
            {

                A_2.BaseStream.Position = v10;
                v15 = A_2.ReadBytes(A_0.GetLength());

                if (this.BytesEqual(v8, v15))
                {

                    v5 = v10 - A_0.GetOffset();
                    break;
                }

                v10 -= 4;
            }

            A_2.BaseStream.Position = v11;

            return v5;

        }

        private bool BytesEqual(byte[] A_0, byte[] A_1)
        {
            int v12 = 0, v13;

            if (A_0 == null || A_1 == null)
                return false;
            if (A_0.Length != A_1.Length)
                return false;
            v13 = A_0.Length;
            while (v12 < v13)
            {

                if (A_0[v12] != A_1[v12])
                {

                    return false;
                }

                ++v12;
            }

            return true;

        }
    }

}
