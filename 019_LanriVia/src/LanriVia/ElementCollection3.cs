using System;
using System.Collections;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
	// Summary:
	//     Represents a collection of fonts used in a PDF document.
	[Serializable]
	internal class ElementCollection3 : CanvasWrapper, ICollection, IEnumerable
	{
	    //
	    // Summary:
	    //     Indexer. Gets the font in the collection at a specified index.
	    //
	    // Parameters:
	    //   index:
	    //     The index.
	    public FontHandle this[int index]
	    {
	        get
	        {
	            return (FontHandle)GetItem(index);
	        }
	    }

	    //
	    // Summary:
	    //     Indexer. Gets the regular style font in the collection having the specified built-in font name.
	    //
	    // Parameters:
	    //   fontName:
	    //     The built-in font name.
	    public FontHandle this[BuiltInFont fontName]
	    {
	        get
	        {
	            FontHandle result = null;
	            int num = 0;
	            int count = base.Count;
	            while (num < count)
	            {
	                CanvasProxy font = GetItem(num) as CanvasProxy;
	                if (font.GetPageMetrics() != null && font.GetPageMetrics().GetStyle() == TextStyle.Standard && font.GetSyncedCanvas().GetBounds() == fontName)
	                {
	                    result = font;
	                    break;
	                }
	                num++;
	            }
	            return result;
	        }
	    }

	    //
	    // Summary:
	    //     Initializes a new instance of the collection.
	    //
	    // Parameters:
	    //   owner:
	    //     The document where the fonts reside.
	    public ElementCollection3(ElementWalker owner)
	        : base(owner)
	    {
	    }

	    //
	    // Summary:
	    //     Adds a font with the specified name to the collection.
	    //
	    // Parameters:
	    //   name:
	    //     The font name.
	    //
	    // Returns:
	    //     Returns the font added to the collection.
	    public FontHandle AddText(string name)
	    {
	        return AddTextWithStyle(name, 10f, FontStyle.Regular);
	    }

	    //
	    // Summary:
	    //     Adds a font with the specified name to the collection.
	    //
	    // Parameters:
	    //   name:
	    //     The font name.
	    //
	    //   size:
	    //     The font size.
	    //
	    //   style:
	    //     The font style.
	    //
	    // Returns:
	    //     Returns the font added to the collection.
	    public FontHandle AddTextWithStyle(string name, float size, FontStyle style)
	    {
	        if (name == null)
	            throw new System.Exception("Argument text cannot be null.");
	        return AddItem(FontFactory.CreateFromName(name, size, style));
	    }

	    //
	    // Summary:
	    //     Adds a font to the collection.
	    //
	    // Parameters:
	    //   fontFileBytes:
	    //     The TrueType font file bytes.
	    //
	    // Returns:
	    //     Returns the font added to the collection.
	    public FontHandle AddFontBytes(byte[] fontFileBytes)
	    {
	        return AddFontBytesWithStyle(fontFileBytes, 10f, FontStyle.Regular);
	    }

	    //
	    // Summary:
	    //     Adds a font to the collection.
	    //
	    // Parameters:
	    //   fontFileBytes:
	    //     The TrueType font file bytes.
	    //
	    //   size:
	    //     The font size.
	    //
	    //   style:
	    //     The font style.
	    //
	    // Returns:
	    //     Returns the font added to the collection.
	    public FontHandle AddFontBytesWithStyle(byte[] fontFileBytes, float size, FontStyle style)
	    {
	        if (fontFileBytes == null)
	            throw new System.Exception("Argument fontFileBytes cannot be null.");
	        FontDescriptor2 descriptor = new FontDescriptor2(fontFileBytes, size, style);
	        return AddItem(FontFactory.CreateFromStream(descriptor));
	    }

	    //
	    // Summary:
	    //     Adds a system font to the collection.
	    //
	    // Parameters:
	    //   font:
	    //     The system font.
	    public FontHandle Add(Font font)
	    {
	        return AddFontWithEmbedding(font, false);
	    }

	    //
	    // Summary:
	    //     Adds a system font to the collection.
	    //
	    // Parameters:
	    //   font:
	    //     The system font.
	    //
	    //   embedFont:
	    //     If true the font is embedded in the PDF. The font is always embedded when the document mode requires it.
	    public FontHandle AddFontWithEmbedding(Font font, bool embedFont)
	    {
	        if ((object)font == null)
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
	        if (GetHost().RepeatMode() != ColorMode.Pdf)
	            embedFont = true;
	        return AddItem(FontFactory.CreateFromSystemFont(font, null, false, embedFont));
	    }

	    //
	    // Summary:
	    //     Adds a built-in font to the collection.
	    //
	    // Parameters:
	    //   font:
	    //     The built-in font.
	    public FontHandle AddPrimitive(BuiltInFont font)
	    {
	        return AddItem(FontFactory.CreateStandardFont(font));
	    }

	    //
	    // Summary:
	    //     Adds an Asian font to the collection.
	    //
	    // Parameters:
	    //   font:
	    //     The Asian font name.
	    public FontHandle AddCjkFont(CjkFontName font)
	    {
	        return AddItem(FontFactory.CreateCjk(font));
	    }

	    //
	    // Summary:
	    //     Adds a font to the collection. If an equivalent font is already in the collection
	    //     its font object is reused.
	    //
	    // Parameters:
	    //   item:
	    //     The font.
	    public FontHandle AddItem(FontHandle item)
	    {
	        CanvasProxy font = item as CanvasProxy;
	        if (font == null)
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
	        ElementWalker host = GetHost();
	        if (IndexOf(font) == -1)
	        {
	            CanvasElement2 existing = null;
	            int count = base.Count;
	            for (int num = 0; num < count; num++)
	            {
	                CanvasProxy other = InnerList[num] as CanvasProxy;
	                if (other.GetPageMetrics().IsEquivalentTo(font.GetPageMetrics()))
	                {
	                    existing = other.GetPageMetrics();
	                    font.AssignCanvas(existing);
	                    break;
	                }
	            }
	            if (existing == null)
	            {
	                CanvasElement2 fontObject = font.GetPageMetrics();
	                fontObject.Read(host);
	                GetWrapped().Add2(fontObject);
	            }
	            InnerList.Add(font);
	        }
	        host.SetFontResources(font);
	        if (font.GetPageMetrics() != null)
	        {
	            TextElement textFont = font.GetPageMetrics() as TextElement;
	            if (textFont != null && GetHost() != null && textFont.Info.IsSymbolic())
	                GetHost().FontsActive = true;
	        }
	        return font;
	    }

	    //
	    // Summary:
	    //     Adds a system font or a font described by a descriptor to the collection.
	    //
	    // Parameters:
	    //   font:
	    //     The system font, required when the descriptor is not used.
	    //
	    //   descriptor:
	    //     The font descriptor, required when useDescriptor is true.
	    //
	    //   useDescriptor:
	    //     If true the font is created from the descriptor.
	    //
	    //   embedFont:
	    //     If true the font is embedded in the PDF.
	    public FontHandle AddFontCore(Font font, FontDescriptor descriptor, bool useDescriptor, bool embedFont)
	    {
	        if (useDescriptor)
	        {
	            if (descriptor == null)
	                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
	        }
	        else if ((object)font == null)
	        {
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
	        }
	        if (GetHost().RepeatMode() != ColorMode.Pdf)
	            embedFont = true;
	        CanvasProxy created = FontFactory.CreateFromSystemFont(font, descriptor, useDescriptor, embedFont) as CanvasProxy;
	        if (created == null)
	            return null;
	        ElementWalker host = GetHost();
	        CanvasElement2 existing = null;
	        int count = base.Count;
	        for (int num = 0; num < count; num++)
	        {
	            CanvasProxy other = InnerList[num] as CanvasProxy;
	            if (other.GetPageMetrics().IsEquivalentTo(created.GetPageMetrics()))
	            {
	                existing = other.GetPageMetrics();
	                break;
	            }
	        }
	        if (existing != null)
	        {
	            created.AssignCanvas(existing);
	        }
	        else
	        {
	            CanvasElement2 fontObject = created.GetPageMetrics();
	            fontObject.Read(host);
	            GetWrapped().Add2(fontObject);
	            InnerList.Add(created);
	        }
	        host.SetFontResources(created);
	        if (created.GetPageMetrics() != null)
	        {
	            TextElement textFont = created.GetPageMetrics() as TextElement;
	            if (textFont != null && GetHost() != null && textFont.Info.IsSymbolic())
	                GetHost().FontsActive = true;
	        }
	        return created;
	    }

	    //
	    // Summary:
	    //     Adds an array of fonts to the collection
	    //
	    // Parameters:
	    //   fonts:
	    //     The array of fonts
	    public void AddRange(FontHandle[] fonts)
	    {
	        if (fonts == null)
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
	        for (int num = 0; num < fonts.Length; num++)
	        {
	            AddItem(fonts[num]);
	        }
	    }

	    //
	    // Summary:
	    //     Determines whether the specified font is in the collection.
	    //
	    // Parameters:
	    //   value:
	    //     The font.
	    //
	    // Returns:
	    //     Returns true if the font is in the collection.
	    public bool Contains(FontHandle value)
	    {
	        if ((object)value == null)
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
	        return IndexOf(value) != -1;
	    }

	    //
	    // Summary:
	    //     Gets the index of a font added to the collection.
	    //
	    // Parameters:
	    //   value:
	    //     The font.
	    //
	    // Returns:
	    //     Returns the index of the font in the collection.
	    public int IndexOf(FontHandle value)
	    {
	        if ((object)value == null)
	            throw new System.Exception("The element text cannot be null");
	        return base.IndexOf(value as IPdfElement);
	    }

	    //
	    // Summary:
	    //     Removes a font from the collection.
	    //
	    // Parameters:
	    //   value:
	    //     The font.
	    public void Remove(FontHandle value)
	    {
	        if ((object)value == null)
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
	        base.Remove(value as IPdfElement);
	    }

	    //
	    // Summary:
	    //     Inserts a font in the collection at a specified index
	    //
	    // Parameters:
	    //   index:
	    //     The index.
	    //
	    //   value:
	    //     The font
	    public void Insert(int index, FontHandle value)
	    {
	        CanvasProxy font = value as CanvasProxy;
	        if (font == null)
	            throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
	        InnerList.Insert(index, font);
	        if (!base.Contains(font.GetPageMetrics()))
	        {
	            GetWrapped().Add2(font.GetPageMetrics());
	        }
	    }

	    //
	    // Summary:
	    //     Gets an enumerator of the collection items
	    //
	    // Returns:
	    //     Returns the enumerator.
	    public System.Collections.IEnumerator GetEnumerator2()
	    {
	        return InnerList.GetEnumerator();
	    }
	}
}
