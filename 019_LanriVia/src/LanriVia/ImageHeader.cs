/*
 * Keeps image header values in private fields that default to zero, each reached through
 * same-named method overloads: the no-argument overload reads the field and the one-argument
 * overload writes it. Only flags, mode, kind, status and quality have a reader here, and the other
 * fields can only be set. Nothing is validated, so negatives and zero are stored exactly as given.
 */
namespace LanriVia
{
  internal class ImageHeader
  {
    private short flags;
    private short columns;
    private short rows;
    private short mode;
    private short kind;
    private short status;
    private short channels;
    private int width;
    private int height;
    private int stride;
    private int depth;
    /// <summary>
    /// The offsets are longs, so positions beyond the int range fit, and nothing checks that the
    /// start comes before the end.
    /// </summary>
    private long startOffset;
    private long endOffset;
    /// <summary>
    /// This field is unsigned, so it holds 0 to 65535, while the short fields turn values above
    /// 32767 negative.
    /// </summary>
    private ushort checksum;
    private short scale;
    private short quality;
    private short margin;

    internal void StartOffset(long A_0) => this.startOffset = A_0;

    public void EndOffset(long A_0) => this.endOffset = A_0;

    public void Width(int A_0) => this.width = A_0;

    public void Height(int A_0) => this.height = A_0;

    public void Stride(int A_0) => this.stride = A_0;

    public void Depth(int A_0) => this.depth = A_0;

    public short Flags() => flags;

    public void Flags(short A_0) => this.flags = A_0;

    public void Rows(short A_0) => this.rows = A_0;

    public short Mode() => this.mode;

    public void Mode(short A_0) => this.mode = A_0;

    public void Channels(short A_0) => this.channels = A_0;

    public short Kind() => this.kind;

    public void Kind(short A_0) => this.kind = A_0;

    public short Status() => this.status;

    public void Status(short A_0) => this.status = A_0;

    public void Columns(short A_0) => this.columns = A_0;

    public void Checksum(ushort A_0) => this.checksum = A_0;

    public void Scale(short A_0) => this.scale = A_0;

    public short Quality() => this.quality;

    public void Quality(short A_0) => this.quality = A_0;

    public void Margin(short A_0) => this.margin = A_0;
  }
}
