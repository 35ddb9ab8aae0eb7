using System;
using System.IO;
using DradaVexPdf;
namespace LanriVia
{
    internal sealed partial class FontTableReader
    {
        private void ReadFontTables(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));
            }
            if (!this.ReadHasValidVersion(reader))
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7) + this.GetFontPath());
            }
            tableDirectory = null;
            int tableCount = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            this.SkipBytes(reader, 6);
            int offsetDelta = 0;
            FontTable closestTable = null;
            string closestTag = null;
            int closestDistance = int.MaxValue;
            int expectedLength = 5120;
            for (int i = 0; i < tableCount; i++)
            {
                byte[] tagBytes = reader.ReadBytes(4);
                string tag = GetEncoding().GetString(tagBytes);
                FontTable table = new FontTable();
                table.SetChecksum(this.BytesToBigEndianInt32(reader.ReadBytes(4)));
                table.SetOffset(this.BytesToBigEndianInt32(reader.ReadBytes(4)));
                table.SetLength(this.BytesToBigEndianInt32(reader.ReadBytes(4)));
                this.GetTableDirectory().Add(tag, table);
                if (Math.Abs(table.GetLength() - expectedLength) < closestDistance)
                {
                    closestDistance = Math.Abs(table.GetLength() - expectedLength);
                    closestTag = tag;
                    closestTable = table;
                }
            }
            if (closestTable != null)
            {
                offsetDelta = this.ReadTableEntry(closestTable, closestTag, reader);
            }
            if (offsetDelta == 0)
            {
                return;
            }
            foreach (FontTable table in this.GetTableDirectory().Values)
            {
                table.SetOffset(table.GetOffset() + offsetDelta);
            }
        }
        private HeadTable ReadHeadTable(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 16));
            }
            FontTable table = this.FindTableRecord(RepeatingCanvasInPdfPageEventParams.b("", 16));
            this.SeekTo(reader, table.GetOffset());
            HeadTable head = new HeadTable();
            head.SetVersion(this.ReadInt32(reader));
            head.SetFontRevision(this.ReadInt32(reader));
            head.SetChecksumAdjustment(this.ReadInt32(reader));
            head.SetMagicNumber(this.ReadInt32(reader));
            head.SetFlags(this.ReadInt16(reader));
            head.SetUnitsPerEm(this.ReadInt16(reader));
            head.SetCreated(this.ReadInt64(reader));
            head.SetModified(this.ReadInt64(reader));
            head.SetXMin(this.ReadInt16(reader));
            head.SetYMin(this.ReadInt16(reader));
            head.SetXMax(this.ReadInt16(reader));
            head.SetYMax(this.ReadInt16(reader));
            head.SetMacStyle(this.ReadInt16(reader));
            head.SetLowestRecPpem(this.ReadUInt16(reader));
            head.SetFontDirectionHint(this.ReadInt16(reader));
            head.SetIndexToLocFormat(this.ReadInt16(reader));
            head.SetGlyphDataFormat(this.ReadInt16(reader));
            return head;
        }
        private Os2Table ReadOs2Table(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 13));
            }
            this.ReadTableRecord(reader, RepeatingCanvasInPdfPageEventParams.b("", 13));
            this.SkipBytes(reader, 4);
            Os2Table table = new Os2Table() { Ascender = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), Descender = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), LineGap = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), AdvanceWidthMax = this.BytesToBigEndianInt32(reader.ReadBytes(2)), MinLeftSideBearing = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), MinRightSideBearing = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), XMaxExtent = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), CaretSlopeRise = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)), CaretSlopeRun = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2)) };
            this.SkipBytes(reader, 12);
            table.NumberOfHMetrics = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            return table;
        }
        private GlyphDataHeader ReadGlyphHeader(BinaryReader reader, int size)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 17));
            }
            this.ReadTableRecord(reader, RepeatingCanvasInPdfPageEventParams.b("", 17));
            GlyphDataHeader header = new GlyphDataHeader();
            int version = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.AvgCharWidth = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.WeightClass = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.WidthClass = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.TypeFlags = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SubscriptXSize = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SubscriptYSize = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SubscriptXOffset = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SubscriptYOffset = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SuperscriptXSize = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SuperscriptYSize = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SuperscriptXOffset = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.SuperscriptYOffset = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.StrikeoutSize = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.StrikeoutPosition = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.FamilyClass = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.Panose = reader.ReadBytes(10);
            this.SkipBytes(reader, 16);
            header.VendorId = reader.ReadBytes(4);
            header.Selection = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.FirstCharIndex = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.LastCharIndex = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.TypoAscender = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.TypoDescender = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.TypoLineGap = (short)this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.LineSpacing = (short)(header.TypoAscender - header.TypoDescender + header.TypoLineGap);
            header.WinAscent = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.WinDescent = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            header.CodePageRange1 = version > 0 ? this.BytesToBigEndianInt32(reader.ReadBytes(4)) : 0;
            header.CodePageRange2 = version > 0 ? this.BytesToBigEndianInt32(reader.ReadBytes(4)) : 0;
            if (version > 1)
            {
                this.BytesToBigEndianInt32(reader.ReadBytes(2));
            }
            header.CapHeight = version > 1 ? this.BytesToBigEndianInt32(reader.ReadBytes(2)) : (int)(0.699999988079071 * size);
            return header;
        }
        private FontTable FindTableRecord(string tag)
        {
            if (tag == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 6));
            }
            if (tag == string.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 6));
            }
            FontTable table = new FontTable();
            if (this.GetTableDirectory().ContainsKey(tag))
            {
                table = (FontTable)this.GetTableDirectory()[tag];
            }
            return table;
        }
        private void SeekTo(BinaryReader reader, int position)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 6));
            }
            reader.BaseStream.Seek(position, SeekOrigin.Begin);
        }
        private void SkipBytes(BinaryReader reader, int count)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 19));
            }
            reader.BaseStream.Seek(count, SeekOrigin.Current);
        }
        private string ReadName(BinaryReader reader, bool familyName)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 6));
            }
            FontTable table = this.ReadTableRecord(reader, RepeatingCanvasInPdfPageEventParams.b("", 6));
            this.SkipBytes(reader, 2);
            int recordCount = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            int stringOffset = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            int wantedNameId = familyName ? 1 : 6;
            for (int i = 0; i < recordCount; i++)
            {
                int platformId = this.BytesToBigEndianInt32(reader.ReadBytes(2));
                reader.ReadBytes(4);
                int nameId = this.BytesToBigEndianInt32(reader.ReadBytes(2));
                int length = this.BytesToBigEndianInt32(reader.ReadBytes(2));
                int offset = this.BytesToBigEndianInt32(reader.ReadBytes(2));
                if (nameId != wantedNameId)
                {
                    continue;
                }
                this.SeekTo(reader, table.GetOffset() + stringOffset + offset);
                if (platformId == 0 || platformId == 3)
                {
                    return this.ReadUnicodeString(reader, length);
                }
                return this.ReadAsciiString(reader, length);
            }
            return new FileInfo(this.GetFontPath()).Name.Replace(' ', '-');
        }
        private bool ReadHasValidVersion(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 19));
            }
            byte[] versionBytes = reader.ReadBytes(4);
            int version = this.BytesToBigEndianInt32(versionBytes);
            return this.IsSupportedSfntVersion(version);
        }
        private bool IsSupportedSfntVersion(int version)
        {
            return version == 65536 || version == 1330926671;
        }
        private int BytesToBigEndianInt32(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 5));
            }
            int result = 0;
            int shift = 0;
            int length = bytes.Length;
            for (int i = 0; i < length; i++)
            {
                result += bytes[length - 1 - i] << shift;
                shift += 8;
            }
            return result;
        }
    }
}
