/*
 * Opens font files whose path extension passes a check, stores glyph entries in one of two keyed
 * caches, and finds where a named font table's bytes sit in a stream. ReadTable packs the tag with
 * ComputeTableTag and pulls the table from the current output font through GetFontTableData, under
 * the shared FontDataLock. It then scans the reader backwards from the table's offset, comparing
 * each window with BytesEqual. It always restores the reader position before returning.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;

namespace LanriVia
{
	/// <summary>
	/// CodecState class
	/// </summary>
	internal sealed partial class CodecState
	{
		/// <summary>
		/// The caller owns and must dispose the returned stream. Null, empty or rejected paths
		/// throw before any open, and any open failure is rethrown with the path appended.
		/// </summary>
		internal static Stream OpenFileStream(string fontfile)
		{
			FileStream fs;
			if (fontfile == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			if (fontfile == String.Empty)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), null);
			}

			if (!IsValidFontPath(fontfile))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			try
			{
				fs = new FileStream(fontfile, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (Exception)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1) + fontfile);
			}

			return fs;
		}

		private static bool IsValidFontPath(String fontfile)
		{
			if (fontfile == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			if (fontfile == String.Empty)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			// Lowercasing makes the extension comparison case-insensitive.
			fontfile = fontfile.ToLower();
			string extension = Path.GetExtension(fontfile);
			if (extension == null || extension.Length == 0)
			{
				return false;
			}

			// Drops the leading dot that Path.GetExtension includes.
			extension = extension.Substring(1, extension.Length - 1);

			return extension == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("VFF4ĥ", 17);
		}

		private enum CacheTarget
		{
			Primary = 0,
			Secondary = 1
		}

		private void AddToCache(CacheTarget target, GlyphEntry entry)
		{
			if (entry == null)
			{
				return;
			}

			switch (target)
			{
				case CacheTarget.Primary:
					// Indexer assignment lets a later entry with the same key replace the earlier
					// one rather than throw.
					GetLookup()[entry.GetKey()] = entry;
					break;
				case CacheTarget.Secondary:
					GetIndex()[entry.GetKey()] = entry;
					break;
			}
		}

		private uint ComputeTableTag(string tag)
		{
			if (tag == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			// create a byte array containing first 4 ASCI chars of the string
			byte[] chars = Encoding.ASCII.GetBytes(tag);
			BitConverter.ToUInt32(chars, 0);

			// return 32 bit value : table tag as uint
			return (((uint)chars[3]) << 24) | (((uint)chars[2]) << 16) | (((uint)chars[1]) << 8) | chars[0];
		}

		private byte[] GetFontTableData(System.Drawing.Font font, uint tableTag)
		{
			if (font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			byte[] retval = null;
			// Serializes GDI font access across threads, and lockTaken ensures Exit runs only if
			// Enter succeeded.
			object fontLock = CodecState.FontDataLock;
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(fontLock, ref lockTaken);
				IntPtr hdc = GdiNative.GetDC(IntPtr.Zero);
				IntPtr hFont = GdiNative.CreateCompatibleDC(hdc);
				GdiNative.ReleaseDC(IntPtr.Zero, hdc);
				IntPtr hFontOld = font.ToHfont();
				IntPtr hTmpFont = GdiNative.SelectObject(hFont, hFontOld);
				// With a null buffer, GetFontData returns the table's size in bytes, or
				// uint.MaxValue on failure.
				uint cbData = GdiNative.GetFontData(hFont, tableTag, 0, null, 0);
				if (cbData == uint.MaxValue)
				{
					KernelNative.GetLastError();
					try
					{
						GdiNative.DeleteObject(hFontOld);
						GdiNative.DeleteDC(hFont);
					}
					catch
					{
					}
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
				}
				else
				{
					retval = new byte[cbData];
					// The second call fills the buffer sized by the first.
					GdiNative.GetFontData(hFont, tableTag, 0, (byte[])retval, cbData);
					GdiNative.SelectObject(hFont, hTmpFont);
					GdiNative.DeleteObject(hFontOld);
					GdiNative.DeleteDC(hFont);
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(fontLock);
				}
			}
			return retval;
		}

		private int ReadTable(FontTable table, String tag, System.IO.BinaryReader reader)
		{
			if (table == null || tag == null || reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			// get the font
			Font font = Output.GetFont();
			int retval = 0;
			if (font == null)
			{
				return retval;
			}

			// convert the table tag to uint
			uint cffTag = this.ComputeTableTag(tag);

			// get the font data as byte array
			byte[] cffData = this.GetFontTableData(font, cffTag);
			if (cffData == null)
			{
				return retval;
			}

			// Saved so the scan leaves the reader where the caller had it.
			int savedPosition = (int)reader.BaseStream.Position;
			int cffStart = table.GetOffset();

			// search backwards for the table data in the stream
			while (cffStart >= 0)
			{
				reader.BaseStream.Position = cffStart;
				byte[] cffBytes = reader.ReadBytes(table.GetLength());
				if (this.BytesEqual(cffData, cffBytes))
				{
					// Result is the match position minus the table offset: zero or negative. With
					// offset 100 and a match at 92, the result is -8. It is 0 when nothing
					// matches.
					retval = cffStart - table.GetOffset();
					break;
				}
				// Steps back four bytes per attempt, stopping once the start falls below zero.
				cffStart -= 4;
			}

			reader.BaseStream.Position = savedPosition;
			return retval;
		}

		private bool BytesEqual(byte[] first, byte[] second)
		{
			// compare all bytes of the two passed byte arrays
			// return true if the arrays are identical and false otherwise

			if (first == null || second == null)
			{
				return false;
			}

			// Arrays of different lengths are never equal, and this also keeps the index loop
			// inside second.
			if (first.Length != second.Length)
			{
				return false;
			}

			int i = 0, len;
			len = first.Length;
			while (i < len)
			{
				if (first[i] != second[i])
				{
					return false;
				}
				i++;
			}

			return true;
		}
	}
}
