/*
 * Declares Uniscribe (usp10.dll) entry points for splitting text into script items, shaping a run
 * into glyphs and computing visual order from embedding levels. The control, state, analysis and
 * visual-attribute structs each hold a single ushort or a nested struct. A helper masks a range of
 * bits out of an int.
 */
using System;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal class UniscribeNative
	{
		internal struct ScriptControl
		{
			public ushort Value;
		}

		internal struct ScriptItem
		{
			public int CharPos;

			public UniscribeNative.ScriptAnalysis Analysis;
		}

		internal struct ScriptAnalysis
		{
			public ushort Flags;

			public UniscribeNative.ScriptState State;
		}

		internal struct ScriptState
		{
			public ushort Bits;
		}

		internal struct ScriptVisAttr
		{
			public ushort Attributes;
		}

		[DllImport("usp10.dll")]
		internal static extern uint ScriptItemize([MarshalAs(UnmanagedType.LPWStr)] string text, int length, int maxItems, ref UniscribeNative.ScriptControl control, ref UniscribeNative.ScriptState state, [In][Out] UniscribeNative.ScriptItem[] items, ref int itemCount);

		[DllImport("usp10.dll")]
		internal static extern uint ScriptShape(IntPtr hdc, ref IntPtr cache, [MarshalAs(UnmanagedType.LPWStr)] string chars, int charCount, int maxGlyphs, ref UniscribeNative.ScriptAnalysis analysis, [Out][MarshalAs(UnmanagedType.LPArray)] ushort[] glyphs, [Out][MarshalAs(UnmanagedType.LPArray)] ushort[] clusters, [Out][MarshalAs(UnmanagedType.LPArray)] UniscribeNative.ScriptVisAttr[] visAttrs, ref int glyphCount);

		[DllImport("usp10.dll")]
		internal static extern uint ScriptLayout(int runCount, [In] byte[] levels, [Out] int[] visualToLogical, [Out] int[] logicalToVisual);

		/// <summary>
		/// Keeps only bits start through start + count - 1 of value by ORing each isolated bit into
		/// the result. For example, value 13 (binary 1101) with start 1 and count 2 tests masks 2
		/// and 4 and returns 0 | 4 = 4. A count of zero or less returns 0.
		/// </summary>
		public static int CountBits(int value, int start, int count)
		{
			int num = 0;
			int num2 = start;
			int num3 = start + count;
			for (; num2 < num3; num2++)
			{
				int num4 = (int)Math.Pow(2.0, num2);
				int num5 = value & num4;
				num |= num5;
			}
			return num;
		}
	}
}
