using System;
using System.IO;

namespace LanriVia
{
    internal class EmbeddedFile
    {
        private MemoryStream stream;

        private string fileName;

        private FontMetricsBlock options;

        public MemoryStream Stream
        {
            get
            {
                return this.stream;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        public FontMetricsBlock Options
        {
            get
            {
                return this.options;
            }
        }

        public EmbeddedFile(string fileName, MemoryStream stream, FontMetricsBlock options)
        {
            this.fileName = fileName;
            this.stream = stream;
            this.options = options;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.stream == null)
                {
                    return;
                }
                try
                {
                    this.stream.Dispose();
                }
                catch
                {
                }
                this.stream = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static FontMetricsBlock CopyOptions(SourceOptions source)
        {
            FontMetricsBlock r = default(FontMetricsBlock);
            r.Layout = default(LayoutSettings);
            r.Layout.Setting1 = source.Layout.Setting1;
            r.Layout.Setting2 = source.Layout.Setting2;
            r.Layout.Setting3 = source.Layout.Setting3;
            r.Layout.Setting4 = source.Layout.Setting4;
            r.Layout.Setting5 = source.Layout.Setting5;
            r.Layout.Setting6 = source.Layout.Setting6;
            r.Layout.Setting7 = source.Layout.Setting7;
            r.Layout.Setting8 = source.Layout.Setting8;
            r.Layout.Setting9 = source.Layout.Setting9;
            r.Layout.Setting10 = source.Layout.Setting10;
            r.Layout.Setting11 = source.Layout.Setting11;
            r.Layout.Setting12 = (byte)source.Layout.Setting12;
            r.Layout.Setting13 = (byte)source.Layout.Setting13;
            r.Layout.Setting14 = (byte)source.Layout.Setting14;
            r.Layout.Setting15 = (byte)source.Layout.Setting15;
            r.Layout.Setting16 = source.Layout.Setting16;
            r.Layout.Setting17 = source.Layout.Setting17;
            r.Layout.Setting18 = source.Layout.Setting18;
            r.Layout.Setting19 = source.Layout.Setting19;
            r.Layout.Setting20 = source.Layout.Setting20;
            r.Value1 = source.Value1;
            r.Value2 = source.Value2;
            r.Value3 = source.Value3;
            r.Value4 = source.Value4;
            r.Value5 = source.Value5;
            r.Value6 = source.Value6;
            r.Value7 = source.Value7;
            r.Value8 = source.Value8;
            r.Value9 = source.Value9;
            r.Value10 = source.Value10;
            r.Value11 = source.Value11;
            r.Value12 = source.Value12;
            r.Value13 = source.Value13;
            r.Value14 = source.Value14;
            r.Value15 = source.Value15;
            r.Value16 = source.Value16;
            r.Value17 = source.Value17;
            r.Value18 = source.Value18;
            r.Value19 = source.Value19;
            r.Value20 = source.Value20;
            r.Value21 = source.Value21;
            r.Value22 = source.Value22;
            r.Value23 = source.Value23;
            r.Value24 = source.Value24;
            r.Value25 = source.Value25;
            r.Value26 = source.Value26;
            r.Value27 = source.Value27;
            r.Value28 = source.Value28;
            r.Value29 = source.Value29;
            r.Value30 = source.Value30;
            r.Value31 = source.Value31;
            return r;
        }
    }
}
