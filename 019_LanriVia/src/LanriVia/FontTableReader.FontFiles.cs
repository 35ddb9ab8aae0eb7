/*
 * Opens font files and, when the writer carries a system Font, uses GDI to find how far the file's
 * table offsets are off. OpenFile checks the name and extension with IsSupportedFile and then
 * opens the file read-only. ReadTableRecord turns a tag into a 32-bit value with ToFourCc, fetches
 * that table's bytes through GetFontTable under a shared lock, and searches the file backwards for
 * the same bytes, returning the difference from the directory offset. RegisterEntry files entries
 * into one of two hashtables according to ReadContext.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using DradaVexPdf;

namespace LanriVia
{
    internal sealed partial class FontTableReader
    {        
        /// <summary>
        /// Opens a supported font file for reading
        /// </summary>
        /// <param name="fileName">Name of the font file</param>
        /// <returns>A read-only stream over the file</returns>
        internal static Stream OpenFile(string fileName)
        {
			// Null, empty and unsupported names all throw before any file access; any failure to
			// open is rethrown with the file name appended.
			if (fileName == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 9
					));
			}

			if (fileName == String.Empty)
            {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 9
					));
			}

			if (!IsSupportedFile(fileName))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 9
					));
			}

			try
			{
				// FileShare.Read lets other readers open the file at the same time while refusing
				// writers.
				return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (Exception)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 9) + fileName
					);
			}
		}

        /// <summary>
        /// Determine if a file has the supported extension
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <returns>True if the extension is supported, else false</returns>
        private static bool IsSupportedFile(string fileName)
        {
			if (fileName == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 11));
			}

			if (fileName == String.Empty)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 11));
			}
			
			// Lowercasing first makes the check case-insensitive, and the leading dot is removed,
			// so "a.EXT" is compared as "ext".
			fileName = fileName.ToLower();
			string b = Path.GetExtension(fileName);
			if (b == null || b.Length == 0)
			{
				return false;
			}

			b = b.Substring(1, b.Length - 1);

			return b == RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 11);
		}

		private enum ReadContext : int
		{
			Primary = 0,
			
			Secondary = 1
		}

		/// <summary>
		/// Null entries are ignored. Entries are keyed by Rank, so a later entry with the same rank
		/// replaces the earlier one.
		/// </summary>
		private void RegisterEntry(FontTableReader.ReadContext context, SortKey2 entry)
		{
			if (entry == null)
			{
				return;
			}

			if (context == FontTableReader.ReadContext.Primary)
			{
				this.GetObjectTable()[entry.Rank()] = entry;
			}
			else if (context == FontTableReader.ReadContext.Secondary)
			{
				this.GetOffsetTable()[entry.Rank()] = entry;
			}
		}

		/// <summary>
		/// Compute a 32 bit value from a pdf font tag specified in as a 4 char string
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		private uint ToFourCc(string tag)
		{
			if (tag == null
				)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 15
					));
			}

			// Packs the first four ASCII bytes with the first byte lowest: bytes 0x61 0x62 0x63
			// 0x64 give 0x64636261, the byte order GDI GetFontData expects for table tags. A tag
			// shorter than four bytes throws.
			byte[] b = Encoding.ASCII.GetBytes(tag);
			BitConverter.ToUInt32(b, 0);

			return (uint) b[3] << 24 | (uint) b[2] << 16 | (uint) b[1] << 8 | b[0];
		}

		/// <summary>
		/// Gets the data of a font table from the system using windows GDI
		/// </summary>
		/// <param name="font"></param>
		/// <param name="tag"></param>
		/// <returns></returns>
		private byte[] GetFontTable(Font font, uint tag)
		{
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 8
					));
			}

			byte[] data = null;
			// The whole GDI sequence runs under the shared SyncRoot lock, so only one thread at a
			// time runs it.
			object syncRoot = SyncRoot;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				IntPtr screenDc = GdiNative.GetDC(IntPtr.Zero);
				IntPtr memoryDc = GdiNative.CreateCompatibleDC(screenDc);
				// The screen DC is needed only to create a compatible memory DC, so it is released
				// at once.
				GdiNative.ReleaseDC(IntPtr.Zero, screenDc);
				IntPtr fontHandle = font.ToHfont();
			
				IntPtr oldFont = GdiNative.SelectObject(memoryDc, fontHandle);
				// With a null buffer, GetFontData returns the table size. UInt32.MaxValue is
				// GDI_ERROR, for example when the font lacks the table, and leads to cleanup and
				// an exception.
				uint size = GdiNative.GetFontData(memoryDc, tag, 0u, null, 0u
					);
				if (size == UInt32.MaxValue)
				{
					CharTypeNative.GetLastError();
					try
					{
						GdiNative.DeleteObject(fontHandle);
						GdiNative.DeleteDC(memoryDc);
					}
					catch
					{
					}
					
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 8
						));
				}
			
				data = new byte[(int)size];
				// The second call fills the buffer, and the original font is then selected back
				// before the font handle and DC are deleted.
				GdiNative.GetFontData(memoryDc, tag, 0u, data, size);
				GdiNative.SelectObject(memoryDc, oldFont);
				GdiNative.DeleteObject(fontHandle);
				GdiNative.DeleteDC(memoryDc);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}

			return data;
		}

		/// <summary>
		/// Find the table data of the system font in the reader and get its position relative to the record offset
		/// </summary>
		/// <param name="record"></param>
		/// <param name="tableTag"></param>
		/// <param name="reader"></param>
		/// <returns></returns>
		private int ReadTableRecord(LayoutSettings2 record, string tableTag, BinaryReader reader)
		{
			if (record == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 16
					));
			}

			if (tableTag == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 16
					));
			}

			if (reader == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\u0004\u0002\u0002\n\u0006\f\u0011" , 16
					));
			}

			// Without a source font no correction is attempted, and 0 is returned.
			Font font = GetWriter().SourceFont;
			int result = 0;
			if (font == null)
			{
				return result;
			}

			uint tag = ToFourCc(tableTag);
			byte[] tableData = GetFontTable(font, tag);
			if (tableData == null)
			{
				return result;
			}

			// The scan starts at the directory offset and steps back 4 bytes at a time, reading
			// End bytes each time, until they match the GDI data or the offset drops below 0. If
			// the directory says 1008 but the table starts at 1000, 1008 and 1004 fail, 1000
			// matches and -8 is returned; if nothing matches, 0 is returned.
			int savedPosition = (int) reader.BaseStream.Position;
			int offset = record.Offset;
			while (offset >= 0)
			{
				reader.BaseStream.Position = (long) offset;
				byte[] candidate = reader.ReadBytes(record.End);
				if (BytesEqual(tableData, candidate))
				{
					result = offset - record.Offset;
					break;
				}

				offset -= 4;
			}

			// The stream position is restored so the caller continues from where it was.
			reader.BaseStream.Position = (long) savedPosition;
			return result;
		}

		/// <summary>
		/// Null on either side counts as unequal, and so do different lengths.
		/// </summary>
		private bool BytesEqual(byte[] first, byte[] second)
		{
			if (first == null)
			{
				return false;
			}

			if (second == null)
			{
				return false;
			}

			if (first.Length != second.Length)
			{
				return false;
			}

			for (int x = 0; x < first.Length; x++)
			{
				if (first[x] != second[x])
				{
					return false;
				}
			}

			return true;
		}
    }
}
