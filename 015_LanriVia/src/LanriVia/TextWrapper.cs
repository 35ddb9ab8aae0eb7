/*
 * Turns a string into one or more strings encoded for a PDF font, reordering bidirectional text
 * along the way. WrapLines picks the path. If the font has a System.Drawing source font,
 * TransformText shapes the text with Uniscribe into glyph ids, and falls back to reordering plus
 * encoding when shaping yields nothing. Otherwise the text is reordered with per-character type
 * codes from GetStringTypeExW and then encoded. Both reorder passes fill a copy of the text
 * through a write cursor and a count of pending characters, which InsertChar grows and PlaceChar
 * flushes. When context.ro() is nonzero, the text is split on whitespace and each word is handled
 * on its own.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using DradaVexPdf;

namespace LanriVia
{
	internal class TextWrapper
	{
		/// <summary>
		/// Locale passed to GetStringTypeExW by both reorder passes.
		/// </summary>
		private const uint SystemDefaultLocale = 2048;
		/// <summary>
		/// The Uniscribe return codes below are compared with ScriptItemize and ScriptShape
		/// results. OutOfMemory leads to a retry with a larger buffer, and ScriptNotInFont leads
		/// ShapeRuns to reshape after masking the item's analysis.
		/// </summary>
		private const uint ScriptNotInFont = 2147746304;
		private const uint OutOfMemory = 2147942414;

		/// <summary>
		/// Shared lock that TryLayoutText holds for its whole itemize, layout and shape sequence,
		/// so only one thread runs that sequence at a time.
		/// </summary>
		private static object SyncRoot = new object();

		/// <summary>
		/// Null or empty text returns a one-element array holding the input itself, so null yields
		/// an array containing null. A null style throws, and style must be a FontMetrics2 for the
		/// cast to work. keepOrder matters only on the path without a source font.
		/// </summary>
		public static string[] WrapLines(string text, TextFont style, RenderContext context, bool keepOrder)
		{
			if (text == null || text.Length == 0)
			{
				return new string[] { text };
			}
			if (style == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}

			// font is null when the cast fails; then nothing is encoded and only the reordered
			// text comes back.
			TextFont2 font = (style as FontMetrics2).ᜇ() as TextFont2;
			bool hasSourceFont = font != null && font.SourceFont() != null;
			bool rightToLeft = context != null ? context.rb() : false;
			string[] lines = null;
			string line = null;

			if (hasSourceFont)
			{
				// A zero ro() keeps the text as one string; any other value makes one output entry
				// per word.
				if (context != null && context.ro() == 0f)
				{
					line = TransformText(text, font, rightToLeft);
				}
				else
				{
					// Split(null) splits on whitespace characters, so consecutive separators
					// produce empty words, which are still transformed.
					string[] words = text.Split(null);
					if (rightToLeft)
					{
						// For right-to-left text the word order is reversed first, while runs of
						// Latin words keep their order.
						words = CollectLines(words);
					}
					for (int i = 0, end = words.Length; i < end; i++)
					{
						words[i] = TransformText(words[i], font, rightToLeft);
					}
					lines = words;
				}
			}
			else
			{
				// keepOrder skips character reordering, so the text goes to EncodeText as given.
				line = keepOrder ? text : ReorderText(text, rightToLeft);
				if (font != null)
				{
					if (context != null && context.ro() != 0f)
					{
						string[] words = line.Split(null);
						for (int i = 0, end = words.Length; i < end; i++)
						{
							words[i] = EncodeText(font, words[i]);
						}
						// line is cleared so the single-entry wrap below does not replace the
						// per-word array.
						line = null;
						lines = words;
					}
					else
					{
						line = EncodeText(font, line);
					}
				}
			}

			if (line != null)
			{
				lines = new string[1];
				lines[0] = line;
			}
			return lines;
		}

		/// <summary>
		/// Builds the result from the back. Each non-Latin word is written at the next slot moving
		/// leftward, and each run of consecutive Latin words is copied as a block in its original
		/// order. Example: ["א","one","two","ב"] puts א at 3, copies one and two into 1..2, then
		/// puts ב at 0, giving ["ב","one","two","א"].
		/// </summary>
		internal static string[] CollectLines(string[] words)
		{
			int count = words.Length;
			string[] result = new string[count];

			bool inLatinRun = false;
			int runLength = 0;
			int index = 0;
			int position = count - 1;
			string word = null;
			while (index < count)
			{
				if (!inLatinRun)
				{
					word = words[index];
					if (IsLatinWord(word))
					{
						runLength = 0;
						inLatinRun = true;
					}
					else
					{
						result[position] = word;
						index++;
						position--;
					}
				}
				else
				{
					// Extends the current Latin run. When the next word is not Latin or input
					// ends, the run of runLength words ending just before index is copied to end
					// at position.
					runLength++;
					index++;
					if (index < count)
					{
						word = words[index];
					}
					if (index >= count || !IsLatinWord(word))
					{
						CopyWords(words, index - runLength, runLength, result, position);
						position -= runLength;
						inLatinRun = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// An empty word counts as Latin because '\0' is below 255; a null word throws.
		/// </summary>
		private static bool IsLatinWord(string word)
		{
			char first = word.Length > 0 ? word[0] : '\0';
			return first < 255;
		}

		/// <summary>
		/// Copies count words from sourceIndex so that the last one lands at lastIndex and the
		/// block keeps its order.
		/// </summary>
		private static void CopyWords(string[] source, int sourceIndex, int count, string[] target, int lastIndex)
		{
			int index = 0;
			int targetIndex = lastIndex - count + 1;
			while (index < count)
			{
				target[targetIndex] = source[index + sourceIndex];
				index++;
				targetIndex++;
			}
		}

		/// <summary>
		/// Both arguments must be non-null. Shaped glyphs are used only when shaping succeeds and
		/// returns at least one glyph; otherwise the text is reordered by character type and
		/// encoded.
		/// </summary>
		public static string TransformText(string text, TextFont2 font, bool rightToLeft)
		{
			if (text == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			if (font == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}

			ushort[] glyphs = null;
			bool shaped = TryLayoutText(text, font, rightToLeft, out glyphs);
			if (shaped && glyphs != null && glyphs.Length != 0)
			{
				return ToText(font, glyphs);
			}

			string result = ReorderText(text, rightToLeft);
			result = EncodeText(font, result);
			return result;
		}

		private static string ReorderText(string text, bool rightToLeft)
		{
			if (text == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}

			string result;
			if (rightToLeft)
			{
				result = ReorderRightToLeft(text);
			}
			else
			{
				result = ReorderLeftToRight(text);
			}
			return result;
		}

		/// <summary>
		/// Runs itemize, embedding levels, visual layout and shaping in that order, each step only
		/// if the previous one succeeded. glyphs stays null unless shaping succeeds.
		/// </summary>
		internal static bool TryLayoutText(string text, TextFont2 font, bool rightToLeft, out ushort[] glyphs)
		{
			if (text == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			if (font == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			glyphs = null;
			UniscribeNative.ScriptItem[] items = null;
			int itemCount = 0;
			bool result = false;
			object syncRoot = SyncRoot;
			bool lockTaken = false;
			try
			{
				// The lockTaken form releases the monitor in finally only when it was actually
				// acquired.
				Monitor.Enter(syncRoot, ref lockTaken);
				result = ItemizeText(text, rightToLeft, out items, out itemCount);
				if (result)
				{
					int[] visualToLogical = null;
					int[] logicalToVisual = null;
					result = LayoutRuns(GetEmbeddingLevels(items, itemCount), itemCount, out visualToLogical, out logicalToVisual);
					if (result)
					{
						result = ShapeRuns(text, items, font.SourceFont(), itemCount, visualToLogical, out glyphs);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		/// <summary>
		/// Empty text fails at once. The item buffer starts at text.Length + 1, at least 16, and
		/// doubles after each OutOfMemory result. For example, length 5 tries 16, then 32, then 64.
		/// It gives up on any other error or after the eleventh out-of-memory result.
		/// </summary>
		private static bool ItemizeText(string text, bool rightToLeft, out UniscribeNative.ScriptItem[] items, out int itemCount)
		{
			if (text == null || text.Length == 0)
			{
				items = null;
				itemCount = 0;
				return false;
			}

			const int MaxRetries = 10;
			uint result = 0;
			int retries = 0;
			int capacity = text.Length + 1;
			itemCount = 0;
			do
			{
				UniscribeNative.ScriptControl control = default(UniscribeNative.ScriptControl);
				UniscribeNative.ScriptState state = default(UniscribeNative.ScriptState);
				capacity = System.Math.Max(16, capacity);
				items = new UniscribeNative.ScriptItem[capacity];
				if (rightToLeft)
				{
					state.ᜀ |= 1;
				}
				result = UniscribeNative.ScriptItemize(text, text.Length, capacity, ref control, ref state, items, ref itemCount);
				if (result != 0 && (result != OutOfMemory || retries >= MaxRetries))
				{
					items = null;
					itemCount = 0;
					return false;
				}
				retries++;
				capacity *= 2;
			} while (result != 0);
			return true;
		}

		/// <summary>
		/// Shapes each item in the visual order given by visualToLogical and joins the glyph ids. A
		/// run's text ends at the next item's ᜀ value, so items needs runCount + 1 entries, which
		/// the checks enforce.
		/// </summary>
		private static bool ShapeRuns
		(
			string text, UniscribeNative.ScriptItem[] items, System.Drawing.Font font,
			int runCount, int[] visualToLogical, out ushort[] glyphs
		)
		{
			if (text == null
				|| text.Length == 0
				|| items == null
				|| items.Length < runCount + 1
				|| font == null
				|| visualToLogical == null
				|| visualToLogical.Length != runCount)
			{
				glyphs = null;
				return false;
			}

			const int MaxRetries = 10;
			System.Drawing.Bitmap bitmap = null;
			try
			{
				// A 1×1 bitmap supplies a Graphics whose device context gets the font's HFONT
				// selected for ScriptShape.
				bitmap = new System.Drawing.Bitmap(1, 1);
				IntPtr fontHandle = font.ToHfont();
				System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
				IntPtr hdc = graphics.GetHdc();
				IntPtr previousFont = GdiNative.SelectObject(hdc, fontHandle);
				IntPtr scriptCache = System.IntPtr.Zero;

				ArrayList glyphList = new ArrayList();
				try
				{
					for (int runIndex = 0; runIndex < runCount; runIndex++)
					{
						int item = visualToLogical[runIndex];
						int runEnd = items[item + 1].ᜀ;
						string run = text.Substring
							(items[item].ᜀ,
							runEnd - items[item].ᜀ);

						int attempts = 0;
						uint result = 0;
						int capacity = 0;
						ushort[] runGlyphs = null;
						int glyphCount = 0;
						do
						{
							// The glyph buffers grow by 1.5 times the run length on each attempt;
							// a 4-character run tries capacity 6, then 12, then 18.
							capacity += run.Length * 3 / 2;
							runGlyphs = new ushort[capacity];
							ushort[] clusters = new ushort[capacity];
							UniscribeNative.ScriptVisAttr[] visualAttributes = new UniscribeNative.ScriptVisAttr[capacity];
							glyphCount = 0;
							result = UniscribeNative.ScriptShape
								(hdc, ref scriptCache, run,
								run.Length, capacity, ref items[item].xv,
								runGlyphs, clusters, visualAttributes, ref glyphCount);

							if (result == ScriptNotInFont)
							{
								items[item].xv.ᜀ &= 64512;
							}
							else if (result != 0 && (result != OutOfMemory || attempts >= MaxRetries))
							{
								glyphs = null;
								return false;
							}
							// An early return false still runs both finally blocks, so the device
							// context, font handle and bitmap are released.
							attempts++;
						} while (result != 0);

						AppendGlyphs(glyphList, runGlyphs, glyphCount);
					}
				}
				finally
				{
					// Restores the previous font before releasing the device context, then deletes
					// the HFONT that ToHfont created.
					GdiNative.SelectObject(hdc, previousFont);
					graphics.ReleaseHdc(hdc);
					graphics.Dispose();
					graphics = null;
					GdiNative.DeleteObject(fontHandle);
				}
				// The ArrayList holds boxed ushort values; ToArray(typeof(ushort)) unboxes them
				// into a ushort array.
				glyphs = (ushort[])
					glyphList.ToArray(typeof(ushort));
			}
			finally
			{
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// levels must hold exactly runCount entries, with runCount positive. On a nonzero
		/// ScriptLayout result both maps are reset to null and false is returned.
		/// </summary>
		private static bool LayoutRuns(byte[] levels, int runCount, out int[] visualToLogical, out int[] logicalToVisual)
		{
			visualToLogical = null;
			logicalToVisual = null;

			if (levels == null || levels.Length != runCount || runCount <= 0)
			{
				return false;
			}

			visualToLogical = new int[runCount];
			logicalToVisual = new int[runCount];
			if (UniscribeNative.ScriptLayout(runCount, levels, visualToLogical, logicalToVisual) == 0)
			{
				return true;
			}

			visualToLogical = null;
			logicalToVisual = null;
			return false;
		}

		/// <summary>
		/// Appends the first count glyphs, and silently does nothing when the list or buffer is
		/// null or count exceeds the buffer.
		/// </summary>
		private static void AppendGlyphs(
			ArrayList list, ushort[] glyphs, int count)
		{
			if (list == null)
			{
				return;
			}
			if (glyphs == null)
			{
				return;
			}
			if (glyphs.Length < count)
			{
				return;
			}
			int index = 0;
			while (index < count)
			{
				ushort glyph = glyphs[index];
				list.Add(glyph);
				index++;
			}
		}

		/// <summary>
		/// Returns one level byte per item, computed by UniscribeNative.ᜀ from each item's
		/// analysis. Null is returned when items is null or shorter than count, which LayoutRuns
		/// then rejects.
		/// </summary>
		private static byte[] GetEmbeddingLevels(UniscribeNative.ScriptItem[] items, int count)
		{
			if (items == null)
			{
				return null;
			}
			if (items.Length < count)
			{
				return null;
			}
			byte[] levels = new byte[count];
			for (int index = 0; index < count; index++)
			{
				int level = UniscribeNative.ᜀ(items[index].xv.ᜁ.ᜀ, 0, 5);
				levels[index] = (byte)level;
			}
			return levels;
		}

		/// <summary>
		/// Registers the glyph ids with the font, then stores each id as one UTF-16 code unit, so
		/// glyph 65 becomes char 65, before the byte conversion.
		/// </summary>
		public static string ToText(TextFont2 font, ushort[] glyphs)
		{
			if (font == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			if (glyphs == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			font.RegisterGlyphs(glyphs);

			char[] chars = new char[glyphs.Length];
			for (int index = 0; index < glyphs.Length; index++)
			{
				chars[index] = (char)glyphs[index];
			}
			return PdfUtilities.BytesToString(PdfUtilities.ToUnicodeBytes(new string(chars), false));
		}

		/// <summary>
		/// The raw text is registered with the font before StripTags runs, then mapped through the
		/// font program's ᜅ and converted the same way as ToText.
		/// </summary>
		private static string EncodeText(TextFont2 font, string text)
		{
			if (font == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}

			if (text == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}

			string result = text;

			font.RegisterText(result);

			result = RepeatingCanvasRenderer.StripTags(result);
			result = font.FontProgram().ᜅ(result);
			result = PdfUtilities.BytesToString(PdfUtilities.ToUnicodeBytes(result, false));
			return result;
		}

		/// <summary>
		/// Fills output from the last index downward. Text with no right-to-left or Arabic-number
		/// type comes back unchanged. Example: "Xab", with X right-to-left and a, b left-to-right,
		/// places X at 2, then inserts a and b so they read "ab", giving "abX".
		/// </summary>
		private static string ReorderRightToLeft(string text)
		{
			if (text == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			string source = text;
			char[] output = source.ToCharArray();
			bool rightToLeft = true;
			bool rightToLeftFollows = true;
			ushort[] types = new ushort[text.Length];
			KernelNative.GetStringTypeExW
				(SystemDefaultLocale, LocaleInfo.ᜁ, text, text.Length, types);

			int position = types.Length - 1;
			int pending = 0;
			if (!ContainsRightToLeft(types))
			{
				return new string(output);
			}

			for (int index = 0; index < types.Length; index++)
			{
				char current = source[index];
				ushort type = types[index];
				if (IsLeftToRight(type))
				{
					InsertChar(output, current, true, ref position, ref pending);
					rightToLeft = false;
				}
				else if (IsRightToLeftOrArabicNumber(type))
				{
					PlaceChar(output, current, true, ref position, ref pending);
					rightToLeft = true;
				}
				else if (IsNumberOrSeparator(type)
					|| (IsNumberTerminator(type) && IsPrecededByNumber(types, index) && rightToLeft))
				{
					InsertChar(output, current, true, ref position, ref pending);
				}
				else if (IsParenthesis(current))
				{
					// Parentheses are placed like right-to-left characters but swapped, so '('
					// becomes ')' and ')' becomes '('.
					MirrorParenthesis(output, current, ref position, ref pending);
				}
				else
				{
					// A neutral character takes the direction of the first strong type ahead, with
					// European numbers following the current direction. With none ahead, the flag
					// keeps its earlier value.
					for (int next = index; next < types.Length; next++)
					{
						if (IsLeftToRight(types[next]) || (!rightToLeft && IsEuropeanNumber(types[next])))
						{
							rightToLeftFollows = false;
							break;
						}
						if (IsRightToLeftOrArabicNumber(types[next]) || (rightToLeft && IsEuropeanNumber(types[next])))
						{
							rightToLeftFollows = true;
							break;
						}
					}
					if (rightToLeft || rightToLeftFollows)
					{
						PlaceChar(output, current, true, ref position, ref pending);
					}
					else
					{
						InsertChar(output, current, true, ref position, ref pending);
					}
				}
			}

			return new string(output);
		}

		/// <summary>
		/// Fills output from index 0 upward; consecutive right-to-left characters are inserted so
		/// their order reverses, and "AB" becomes "BA". Numbers inside a right-to-left run are
		/// inserted, and then the cursor steps past them, so digits keep their own order. Example:
		/// right-to-left A followed by "12" gives "12A".
		/// </summary>
		private static string ReorderLeftToRight(string text)
		{
			if (text == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			string source = text;
			char[] output = source.ToCharArray();
			bool leftToRight = true;
			bool leftToRightFollows = true;
			ushort[] types = new ushort[text.Length];
			KernelNative.GetStringTypeExW
				(SystemDefaultLocale, LocaleInfo.ᜁ, text, text.Length, types);

			int position = 0;
			int pending = 0;
			if (!ContainsRightToLeft(types))
			{
				return new string(output);
			}

			for (int index = 0; index < types.Length; index++)
			{
				char current = source[index];
				ushort type = types[index];
				if (IsRightToLeftOrArabicNumber(type))
				{
					InsertChar(output, current, false, ref position, ref pending);
					leftToRight = false;
				}
				else if (IsLeftToRight(type))
				{
					PlaceChar(output, current, false, ref position, ref pending);
					leftToRight = true;
				}
				else if (IsNumberOrSeparator(type)
					|| (IsNumberTerminator(type) && IsFollowedByNumber(types, index)))
				{
					if (leftToRight)
					{
						PlaceChar(output, current, false, ref position, ref pending);
						leftToRight = true;
					}
					else
					{
						InsertChar(output, current, false, ref position, ref pending);
						position++;
						pending--;
						leftToRight = false;
					}
				}
				else if (IsWhitespace(type) && IsPrecededByNumber(types, index) && !leftToRight)
				{
					// For whitespace after a number inside a right-to-left run, the cursor is
					// moved back over the preceding digits, so the space goes in before that
					// number group.
					int start = pending + position;
					while (IsEuropeanNumber(types[start - 1]))
					{
						pending++;
						position--;
						start--;
					}
					InsertChar(output, current, false, ref position, ref pending);
					leftToRight = false;
				}
				else
				{
					for (int next = index; next < types.Length; next++)
					{
						if (IsRightToLeft(types[next]) || (!leftToRight && IsEuropeanNumber(types[next])))
						{
							leftToRightFollows = false;
							break;
						}
						if (IsLeftToRight(types[next]) || (leftToRight && IsEuropeanNumber(types[next])))
						{
							leftToRightFollows = true;
							break;
						}
					}
					if (leftToRight || leftToRightFollows)
					{
						PlaceChar(output, current, false, ref position, ref pending);
					}
					else
					{
						InsertChar(output, current, false, ref position, ref pending);
					}
				}
			}

			return new string(output);
		}

		/// <summary>
		/// True only when a next character exists and its type is the European-number code; false
		/// at the last index or for a negative index.
		/// </summary>
		private static bool IsFollowedByNumber(ushort[] types, int index)
		{
			if (types == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}

			if (index + 1 > types.Length)
			{
				return false;
			}

			if (index >= types.Length - 1)
			{
				return false;
			}

			if (index < 0)
			{
				return false;
			}

			return types[index + 1] == 3;
		}

		/// <summary>
		/// True only when the previous type is the European-number code; false for the first
		/// character and also for the last one.
		/// </summary>
		private static bool IsPrecededByNumber(ushort[] types, int index)
		{
			if (types == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			if (index - 1 < 0)
			{
				return false;
			}

			if (index >= types.Length - 1)
			{
				return false;
			}

			if (index < 0)
			{
				return false;
			}

			return types[index - 1] == 3;
		}

		/// <summary>
		/// Flushes the pending run by moving the cursor past it in the fill direction, writes
		/// value, steps one further and resets pending. Example, backwards: position 5 and pending
		/// 2 write at 3 and leave position at 2.
		/// </summary>
		private static void PlaceChar(char[] output, char value, bool backwards, ref int position, ref int pending)
		{
			if (output == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}

			position = backwards ? position - pending : position + pending;
			pending = 0;
			output[position] = value;
			position = backwards ? position - 1 : position + 1;
		}

		/// <summary>
		/// Tests the same pair of type codes as IsRightToLeftOrArabicNumber; any one match makes a
		/// reorder pass run.
		/// </summary>
		private static bool ContainsRightToLeft(ushort[] types)
		{
			if (types == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			for (int index = 0; index < types.Length; index++)
			{
				if (types[index] == 2 || types[index] == 6)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shifts the pending characters one slot away from the cursor and writes value at the
		/// cursor, which does not move. Each new character therefore pushes the earlier pending
		/// ones further in the fill direction.
		/// </summary>
		private static void InsertChar(char[] output, char value, bool backwards, ref int position, ref int pending)
		{
			if (output == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}

			if (backwards)
			{
				for (int index = pending; index > 0; index--)
				{
					output[position - index] = output[position - index + 1];
				}
			}
			else
			{
				for (int index = pending; index > 0; index--)
				{
					output[position + index] = output[position + index - 1];
				}
			}
			output[position] = value;
			pending = pending + 1;
		}

		/// <summary>
		/// Same cursor movement as a backward PlaceChar, but writes the opposite parenthesis; only
		/// the right-to-left pass calls it.
		/// </summary>
		private static void MirrorParenthesis(char[] output, char value, ref int position, ref int pending)
		{
			if (output == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			position = position - pending;
			pending = 0;
			output[position] = value == '(' ? ')' : '(';
			position = position - 1;
		}

		/// <summary>
		/// These predicates compare the per-character codes that GetStringTypeExW wrote into the
		/// types array against fixed values.
		/// </summary>
		private static bool IsLeftToRight(ushort type)
		{
			return type == 1;
		}

		private static bool IsRightToLeftOrArabicNumber(ushort type)
		{
			return type == 2 || type == 6;
		}

		private static bool IsRightToLeft(ushort type)
		{
			return type == 2;
		}

		private static bool IsNumberOrSeparator(ushort type)
		{
			return type == 3 || type == 4;
		}

		private static bool IsEuropeanNumber(ushort type)
		{
			return type == 3;
		}

		private static bool IsNumberTerminator(ushort type)
		{
			return type == 5;
		}

		private static bool IsWhitespace(ushort type)
		{
			return type == 10;
		}

		private static bool IsParenthesis(char value)
		{
			return value == '(' || value == ')';
		}
	}
}
