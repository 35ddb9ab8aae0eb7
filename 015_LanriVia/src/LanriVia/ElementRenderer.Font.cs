/*
 * Reads a text-run structure from native memory, derives a point size and style from its logical
 * font, resolves a font for it and stores the result in the render cache at the run's object
 * index. The lookup tries the context's custom fonts first, then fonts already extracted, then a
 * System.Drawing font built from the face name. When that last step selects native handling, a GDI
 * font is created from the logical font, and its file data is extracted and saved in the
 * extracted-font map so later runs with the same face name reuse it. If no font can be produced,
 * an exception is thrown.
 */
using System;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        private void ApplyFont(nint A_0)
        {
            System.Drawing.FontStyle fontStyle = default(System.Drawing.FontStyle);
            FontRecord fontRecord = null;
            bool useNativeFont = default(bool);
            System.Drawing.Font font = null;
            System.IntPtr intPtr = default(System.IntPtr);
            Type type = typeof(TextRun);
            // A_0 must point to memory laid out as a TextRun, since ReadStructure maps it onto
            // that type.
            TextRun textRun = (TextRun)this.ReadStructure(A_0, type);
            string text = textRun.LogFont.FaceName;
            float size = textRun.LogFont.Height;
            size = this.ToPoints(size);
            int key = 11;
            // A size of zero or less after conversion returns early, so no font record is cached
            // for this run's object index.
            if (size <= 0f)
            {
                return;
            }
            fontStyle = System.Drawing.FontStyle.Regular;
            if (textRun.LogFont.Italic)
            {
                fontStyle |= System.Drawing.FontStyle.Italic;
            }
            if (textRun.LogFont.Underline)
            {
                fontStyle |= System.Drawing.FontStyle.Underline;
            }
            if (textRun.LogFont.StrikeOut)
            {
                fontStyle |= System.Drawing.FontStyle.Strikeout;
            }
            // Weights above 600 count as bold: 700 sets Bold, while 600 does not.
            if ((int)textRun.LogFont.Weight > 600)
            {
                fontStyle |= System.Drawing.FontStyle.Bold;
            }
            fontRecord = null;
            // The face name is the key into both dictionaries, so a custom font takes precedence
            // over an extracted one with the same name.
            if (this.renderContext.CustomFonts().ContainsKey(text))
            {
                fontRecord = new FontRecord(new FontSpec(this.renderContext.CustomFonts()[text] as FontFileData, size, fontStyle), textRun.LogFont);
            }
            else if (this.renderContext.ExtractedFonts().ContainsKey(text))
            {
                fontRecord = new FontRecord(new FontSpec(this.renderContext.ExtractedFonts()[text] as FontFileData, size, fontStyle), textRun.LogFont);
            }
            else
            {
                useNativeFont = false;
                font = null;
                try
                {
                    font = new System.Drawing.Font(text, size, fontStyle);
                    // The native path is chosen only when the face name is non-empty and the
                    // created font's Name equals one particular decoded name. In every other case
                    // where construction succeeds, the managed font is kept.
                    if (text != null && text != string.Empty
                        && text != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)
                        && text != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)
                        && font.Name != null
                        && font.Name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key))
                    {
                        useNativeFont = true;
                    }
                }
                catch
                {
                    // A failed construction defaults to the native path unless the italic retry
                    // below succeeds.
                    useNativeFont = true;
                    try
                    {
                        System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily(text);
                        // Only Regular styles and styles that include Bold are retried. If the
                        // family lacks the requested style but offers Italic, Italic is added:
                        // Bold on an italic-only family becomes Bold|Italic.
                        if (fontStyle == System.Drawing.FontStyle.Regular || (fontStyle & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
                        {
                            if (!fontFamily.IsStyleAvailable(fontStyle) && fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Italic))
                            {
                                fontStyle |= System.Drawing.FontStyle.Italic;
                                font = new System.Drawing.Font(text, size, fontStyle);
                                useNativeFont = false;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (useNativeFont && text != null && text != string.Empty)
                {
                    // The GDI font is built from the unmodified LogFont, so the style adjustments
                    // made above do not reach it.
                    intPtr = GdiNative.CreateFontIndirect(textRun.LogFont);
                    if (intPtr != System.IntPtr.Zero)
                    {
                        try
                        {
                            TextBrushInfo fontDescriptor = default(TextBrushInfo);
                            System.IO.MemoryStream fontStream = TextFont2.ExtractFontFromHandle(intPtr, ref fontDescriptor);
                            FontFileData fontFileData = new FontFileData(text, fontStream, fontDescriptor);
                            // Caching under the face name sends later runs into the
                            // extracted-fonts branch, so no further GDI handle is created for
                            // them.
                            this.renderContext.ExtractedFonts()[text] = fontFileData;
                            fontRecord = new FontRecord(new FontSpec(fontFileData, size, fontStyle), textRun.LogFont);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The handle is released in finally whether extraction succeeds or
                            // throws.
                            GdiNative.DeleteObject(intPtr);
                        }
                    }
                }
                // This falls back to the managed font when the native path was skipped or its
                // extraction threw, and throws when no managed font exists either.
                if (fontRecord == null)
                {
                    if (font == null)
                    {
                        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
                    }
                    fontRecord = new FontRecord(font, textRun.LogFont);
                }
            }
            int objectIndex = textRun.ObjectIndex;
            // The record is stored in the cache at the slot given by the run's ObjectIndex.
            this.GetCache().Cache().SetObject(fontRecord, objectIndex);
        }
    }
}
