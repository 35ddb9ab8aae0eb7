using System;
using System.Drawing;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class ShapeRenderer : RendererBase
    {
        private void ApplyFontSettings(IntPtr value)
        {
            FontRequest request = (FontRequest)this.ᜃ(value, typeof(FontRequest));
            string text = request.ᜁ.ᜍ;
            float num = request.ᜁ.ᜀ;
            num = this.ᜃ(num);
            if (num <= 0f)
            {
                return;
            }

            FontStyle fontStyle = FontStyle.Regular;
            if (request.ᜁ.ᜅ)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (request.ᜁ.ᜆ)
            {
                fontStyle |= FontStyle.Underline;
            }

            if (request.ᜁ.ᜇ)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (request.ᜁ.ᜄ > 600)
            {
                fontStyle |= FontStyle.Bold;
            }

            FontResult fontResult = null;
            Font font = null;
            bool flag2 = false;
            if (this.renderContext.ᢽ().ContainsKey(text))
            {
                fontResult = new FontResult(
                    new FontSpec(this.renderContext.ᢽ()[text] as CachedFont, num, fontStyle),
                    request.ᜁ);
            }
            else if (this.renderContext.ᢿ().ContainsKey(text))
            {
                fontResult = new FontResult(
                    new FontSpec(this.renderContext.ᢿ()[text] as CachedFont, num, fontStyle),
                    request.ᜁ);
            }
            else
            {
                try
                {
                    font = new Font(text, num, fontStyle);
                    if (text != null &&
                        text != string.Empty &&
                        text != RepeatingCanvasInPdfPageEventParams.b("", 11) &&
                        text != RepeatingCanvasInPdfPageEventParams.b("", 11) &&
                        font.Name != null &&
                        font.Name == RepeatingCanvasInPdfPageEventParams.b("", 11))
                    {
                        flag2 = true;
                    }
                }
                catch
                {
                    flag2 = true;
                    try
                    {
                        FontFamily fontFamily = new FontFamily(text);
                        if ((fontStyle == FontStyle.Regular || (fontStyle & FontStyle.Bold) == FontStyle.Bold) &&
                            !fontFamily.IsStyleAvailable(fontStyle) &&
                            fontFamily.IsStyleAvailable(FontStyle.Italic))
                        {
                            fontStyle |= FontStyle.Italic;
                            font = new Font(text, num, fontStyle);
                            flag2 = false;
                        }
                    }
                    catch
                    {
                    }
                }

                if (flag2 && text != null && text != string.Empty)
                {
                    IntPtr intPtr = GdiNative.CreateFontIndirect(request.ᜁ);
                    if (intPtr != IntPtr.Zero)
                    {
                        try
                        {
                            FontDataInfo fontData = default(FontDataInfo);
                            MemoryStream stream = FontLoader.ᜮ(intPtr, ref fontData);
                            CachedFont cachedFont = new CachedFont(text, stream, fontData);
                            this.renderContext.ᢿ()[text] = cachedFont;
                            fontResult = new FontResult(new FontSpec(cachedFont, num, fontStyle), request.ᜁ);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            GdiNative.DeleteObject(intPtr);
                        }
                    }
                }

                if (fontResult == null)
                {
                    if (font == null)
                    {
                        throw new Exception("Font file is not specified");
                    }

                    fontResult = new FontResult(font, request.ᜁ);
                }
            }

            int num3 = request.ᜀ;
            this.ᜇ().age().ᜀ(fontResult, num3);
        }
    }
}
