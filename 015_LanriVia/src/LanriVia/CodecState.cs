/*
 * Keeps the per-instance state of a font reader, plus static name tables, a shift table and an
 * ASCII encoding shared by all instances. Most properties assign their backing field only when the
 * new value differs, so setting the same value again changes nothing. GlyphCache and Lookup create
 * their hashtables on first read, while the other reference fields stay null until assigned.
 */
using System;
using System.Text;
using System.Collections;

namespace LanriVia
{
	internal sealed partial class CodecState
	{
        private static string[] StandardNames = null;
        private static string[] AlternateNames = null;
        private static int[] ShiftTable = null;
        private static Encoding asciiEncoding = null;

        private Encoding textEncoding = null; internal Encoding TextEncoding { get { return textEncoding; } }

        private int[] charWidths = null; private int[] CharWidths { get { return charWidths; } set { if (charWidths != value) charWidths = value; } }

        /// <summary>
        /// Code that reads cachedTable directly, rather than through GlyphCache, can still see null
        /// before the first read of the property.
        /// </summary>
        private Hashtable cachedTable = null; private Hashtable GlyphCache { get { if (cachedTable == null) cachedTable = new Hashtable(); return cachedTable; } }
        private Hashtable mapping = null;
        private Hashtable glyphTable = null;
        private Hashtable index = null;

        private IntPtr handle = IntPtr.Zero;
        private IntPtr Handle { set { if (handle != value) handle = value; } }

        private char[] delimiters = null; private char[] Delimiters { get { return delimiters; } set { if (delimiters != value) delimiters = value; } }

        private bool dirty = false; private bool Dirty { get { return dirty; } set { if (dirty != value) dirty = value; } }

        private ArrayList entries = null; private ArrayList Entries { get { return entries; } set { if (entries != value) entries = value; } }

        /// <summary>
        /// Like GlyphCache, the first get allocates an empty Hashtable, so callers of Lookup never
        /// receive null.
        /// </summary>
        private Hashtable lookup = null; private Hashtable Lookup { get { if (lookup == null) lookup = new Hashtable(); return lookup; } }

        private Hashtable index2 = null; private Hashtable Index { get { return index2; } set { if (index2 != value) index2 = value; } }

        private StreamSource reader = null; private StreamSource Reader { get { return reader; } set { if (reader != value) reader = value; } }

        private int[] offsets = null; private int[] Offsets { get { return offsets; } set { if (offsets != value) offsets = value; } }

        private int count = 0; private int Count { get { return count; } set { if (count != value) count = value; } }

        private byte[] header = null; private byte[] Header { get { return header; } set { if (header != value) header = value; } }

        private byte[] trailer = null; private byte[] Trailer { get { return trailer; } set { if (trailer != value) trailer = value; } }

        /// <summary>
        /// Starts at -1, a value no array index can take, until a position is assigned.
        /// </summary>
        private int position = -1; private int Position { get { return position; } set { if (position != value) position = value; } }

        private OutputSink output = null; private OutputSink Output { get { return output; } }

        private FontEngine engine = null; private FontEngine Engine { get { return engine; } set { if (engine != value) engine = value; } }

        /// <summary>
        /// Calls Engine.bdm() and compares the result with zero, so it throws
        /// NullReferenceException while engine still holds its initial null.
        /// </summary>
        private bool IsEmpty { get { return Engine.bdm() == 0; } }

        private string Name { get { return name; } set { if (name != value) name = value; } }

        /// <summary>
        /// Reads and writes the autoClose field, not a field named after the property.
        /// </summary>
        private bool IsLoaded { get { return autoClose; } set { if (autoClose != value) autoClose = value; } }

        /// <summary>
        /// Public and static, so every instance and any outside caller locking on it are serialized
        /// against one another.
        /// </summary>
        public static System.Object FontDataLock = new System.Object();
	}
}
