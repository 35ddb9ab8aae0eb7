/*
 * Holds a font reader's state in private fields, reached through paired get and set methods. Each
 * setter writes only when the new value differs from the stored one. Two getters create their
 * Hashtable on first use, so they never return null, and emptiness is judged by the sink's Quality
 * result.
 */
using System;
using System.Collections;
using System.Text;

namespace LanriVia
{
	internal sealed partial class FontTableReader
	{
		private static string[] LengthTokens;

		private static string[] DistanceTokens;

		private static int[] ExtraBitsTable;

		private static Encoding textEncoding;

		private Encoding encoding;

		private int[] codes;

		private Hashtable map;

		private Hashtable pageMap;

		private Hashtable fontMap;

		private Hashtable glyphMap;

		private IntPtr handle;

		private char[] chars;

		private bool dirty;

		private ArrayList entries;

		private Hashtable pending;

		private Hashtable lookup;

		private IntBuffer source;

		private int[] indices;

		private int position;

		private byte[] buffer;

		private byte[] secondBuffer;

		private int offset;

		private TextElement options;

		private ImageHeader sink;

		public static object SyncRoot;

		private void Initialize(IntPtr fontHandle)
		{
			// Stores the handle as given; nothing in this method opens, checks or releases it.
			handle = fontHandle;
		}

		private bool GetIsEmpty()
		{
			// Needs a sink assigned through SetSink first, since a null sink makes this call throw
			// NullReferenceException; the result is true only when Quality returns exactly zero.
			return GetSink().Quality() == 0;
		}

		private TextElement GetWriter()
		{
			return options;
		}

		private int GetOffset()
		{
			return offset;
		}

		private void SetOffset(int value)
		{
			if (offset != value)
			{
				offset = value;
			}
		}

		private bool GetIsDirty()
		{
			return dirty;
		}

		private void SetIsDirty(bool value)
		{
			if (dirty != value)
			{
				dirty = value;
			}
		}

		private byte[] GetBuffer()
		{
			return buffer;
		}

		private void SetBuffer(byte[] value)
		{
			if (buffer != value)
			{
				buffer = value;
			}
		}

		private byte[] GetSecondBuffer()
		{
			return secondBuffer;
		}

		private void SetSecondBuffer(byte[] value)
		{
			if (secondBuffer != value)
			{
				secondBuffer = value;
			}
		}

		private int GetPosition()
		{
			return position;
		}

		private void SetPosition(int value)
		{
			if (position != value)
			{
				position = value;
			}
		}

		private int[] GetIndices()
		{
			return indices;
		}

		private void SetIndices(int[] value)
		{
			if (indices != value)
			{
				indices = value;
			}
		}

		private IntBuffer GetSource()
		{
			return source;
		}

		private void SetSource(IntBuffer value)
		{
			// Casting both sides to object compares them as objects, so any equality operator
			// IntBuffer defines is bypassed.
			if ((object)source != (object)value)
			{
				source = value;
			}
		}

		private ImageHeader GetSink()
		{
			return sink;
		}

		private void SetSink(ImageHeader value)
		{
			if ((object)sink != (object)value)
			{
				sink = value;
			}
		}

		private Hashtable GetLookup()
		{
			return lookup;
		}

		private void SetLookup(Hashtable value)
		{
			if (lookup != value)
			{
				lookup = value;
			}
		}

		private Hashtable GetPending()
		{
			// Created on the first call, so every later caller gets the same table and entries
			// added through it persist.
			if (pending == null)
			{
				pending = new Hashtable();
			}
			return pending;
		}

		private ArrayList GetEntries()
		{
			return entries;
		}

		private void SetEntries(ArrayList value)
		{
			if (entries != value)
			{
				entries = value;
			}
		}

		private char[] GetChars()
		{
			return chars;
		}

		private void SetChars(char[] value)
		{
			if (chars != value)
			{
				chars = value;
			}
		}

		private bool GetIsReady()
		{
			// Reads cacheEnabled, so readiness and caching share one flag that SetIsReady writes.
			return cacheEnabled;
		}

		private void SetIsReady(bool value)
		{
			if (cacheEnabled != value)
			{
				cacheEnabled = value;
			}
		}

		private int[] GetCodes()
		{
			return codes;
		}

		private void SetCodes(int[] value)
		{
			if (codes != value)
			{
				codes = value;
			}
		}

		private string GetName()
		{
			return nameValue;
		}

		private void SetName(string value)
		{
			// String inequality compares contents, so another instance with the same characters
			// leaves the stored reference unchanged.
			if (nameValue != value)
			{
				nameValue = value;
			}
		}

		internal Encoding GetTextEncoding()
		{
			// Returns the instance field, not the static textEncoding.
			return encoding;
		}

		private Hashtable GetMap()
		{
			// SetMap can replace this table, and setting it to null makes the next call build a
			// fresh empty one.
			if (map == null)
			{
				map = new Hashtable();
			}
			return map;
		}

		private void SetMap(Hashtable value)
		{
			if (map != value)
			{
				map = value;
			}
		}
	}
}
