using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Security;
using System.Security.Permissions;
using LanriVia;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
    {
        private void RenderText(float A_0, float A_1, string A_2, StyleInfo A_3, IRenderContext A_4, bool A_5)
        {
            if (A_2 == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));
            if (A_3 == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));

            string str = A_2;
            string[] wordArr = TextUtils.ᜀ(A_2, A_3, A_4, false);
            string[] sDim = null;
            float f22 = A_3.abl(' ');
            f22 = EnumHelper.ᜀ(f22);

            bool justify = A_4 != null ? A_4.rb() : false;

            PointF pointf5;
            if (A_5)
                pointf5 = this.ᜋ(A_0, A_1);
            else
                pointf5 = new PointF(A_0, A_1);

            if (A_4 != null)
                PrepareHeaderLine();

            if (wordArr.Length > 1)
            {
                sDim = A_2.Split((char[])null);
                if (justify)
                    sDim = TextUtils.ᜀ(sDim);
            }

            this.ᜆ();
            this.ᜅ(A_3);
            ContentElement element = A_3 as ContentElement;
            bool b29 = element.ᜆ() is FontLoader;
            if (b29 && element.ᜆ().ᢔ())
            {
                PathBuilder fuVar117f = new PathBuilder();
                fuVar117f.ᜇ(pointf5.X, pointf5.Y);
                fuVar117f.ᜉ(0.0f, 12.0f);
                this.ᜇ(fuVar117f);
            }
            else
            {
                this.ᜅ(pointf5.X, pointf5.Y, A_4);
            }

            if (A_4 != null & b29)
            {
                if (element.ᜆ().ᢖ())
                {
                    A_4.ᤜ(TextStyle.ᜂ);
                    this.ᜅ(A_4, A_4.rz());
                    WriteNumber(0.55f);
                }
            }

            bool isBox = element.ᜆ() is BoxElement;
            float f24 = this.ᜅ(A_4);
            int i32 = wordArr.Length;
            for (int i17 = 0; i17 < i32; i17++)
            {
                if (i17 != 0)
                {
                    string previousWord = sDim[i17 - 1];
                    SizeF size23 = WrapTextSize(previousWord, A_3, A_4);
                    float f9 = A_4 != null ? A_4.ro() : 0.0f;
                    float f12 = A_4 != null ? A_4.rq() : 0.0f;
                    float f25 = f22 + f9 + f12;
                    if (f24 != LayoutConstants2.ᜧ())
                        f25 *= f24;
                    this.ᜊ(size23.Width + f25, 0.0f);
                }
                string word = wordArr[i17];
                this.ᜅ(word, A_4, b29, isBox);
                FinishPage();
            }

            this.ᜅ();
            if (A_4 != null)
                PrepareFooterLine();
            FinishPage();

            if (!A_5)
            {
                PointF A_2_1 = this.ᜅ(A_0, A_1);
                A_0 = A_2_1.X;
                A_1 = A_2_1.Y;
            }

            A_4 = A_4 != null ? A_4 : CreateDefaultContext();
            float f120 = A_4.ru();
            A_4.rv(A_3.ᢎ() / 20.0f);
            DrawUnderline(A_0, A_1, str, A_3, A_4);
            DrawCenteredLine(A_0, A_1, str, A_3, A_4);
            A_4.rv(f120);
            FinishPage();
        }
	}
}
