using System;
using System.IO;

namespace LanriVia
{
internal class DataGuard : FilterBase
{
public string EmptyText()
{
return String.Empty;
}
public FilterKind DefaultValue()
{
return FilterKind.ᜀ;
}
public DataGuard()
{
}
public byte[] RequireBytes(byte[] data)
{
int num = 0x4;
if (null==data)
throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\a\"\t.@W\v¦ýìjÜÕü'åè", num));
return(data);
}
public Stream RequireStream(Stream stream)
{
int num = 14;
if (null==stream)
throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\"C\x0A\x05g´üí6ñÍø>Ðåí>", num));
return(stream);
}
public byte[] EncodeText(string text)
{
int num = 8;
if (null==text)
throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("•EK\r\x0B³Ö", num));
return(EnumHelper.ᜃ(text));
}
public byte[] EncodeKey(string key)
{
int num = 9;
if (null==key)
throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("•B^\f\x0C¯ÖÄ", num));
return(EnumHelper.ᜃ(key));
}
public byte[] EnsureBytes(byte[] data)
{
int num = 0x10;
if (null==data)
throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\a\"\t.@W\v¦ýìjÜÕü'åè", num));
return(data);
}
public Stream EnsureStream(Stream stream)
{
int num = 10;
if (null==stream)
throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¡Lf²ú½³BåÇÆ FÌúº", num));
return(stream);
}
}
}
