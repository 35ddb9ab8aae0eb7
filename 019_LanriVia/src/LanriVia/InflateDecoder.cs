using System;
using System.IO;
using DradaVexPdf;

namespace LanriVia {
    internal class InflateDecoder {
        private static readonly int[] repeatBase = new int[] {3, 3, 11};
        private static readonly int[] repeatBits = new int[] {2, 3, 7};
        private static readonly int[] lengthBase = new int[] {3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258};
        private static readonly int[] lengthExtraBits = new int[] {0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0};
        private static readonly int[] distanceBase = new int[] {1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577};
        private static readonly int[] distanceExtraBits = new int[] {0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13};

        private Stream input;
        private uint bitBuffer;
        private int bitCount;
        private long checksum = 1L;
        private byte[] byteBuffer = new byte[4];
        private bool noHeader;
        private int windowSize;
        private long readPosition;
        private long writePosition;
        private bool storedBlock;
        private int storedBytesLeft;
        private HuffmanTable literalTable;
        private HuffmanTable distanceTable;
        // Here we store bytes from the stream which are not yet output
        private byte[] window = new byte[65535];
        private bool moreBlocks = true;
        private bool hasBlock = true;
        private bool checksumVerified;

        public InflateDecoder(Stream input) : this(input, false) {
        }

        public InflateDecoder(Stream input, bool noHeader) {
            int errorKey = 13;
            if (input == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (input.Length == 0L)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            this.input = input;
            this.noHeader = noHeader;
            if (!this.noHeader)
                ReadZlibHeader();
            ReadBlockHeader();
        }

        protected internal int GetBitCount() {
            return this.bitCount;
        }

        protected void UpdateChecksum(byte[] buffer, int offset, int count) {
            Adler32.Update(ref checksum, buffer, offset, count);
        }

        protected internal void AlignToByte() {
            bitBuffer >>= bitCount & 7;
            bitCount &= -8;
        }

        protected internal int ReadBytes(byte[] buffer, int offset, int count) {
            int errorKey = 5;
            if (buffer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (offset < 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (offset > buffer.Length - 1)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count < 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count > buffer.Length - offset)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if ((this.bitCount & 7) != 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count == 0)
                return 0;
            int total = 0;
            while (this.bitCount > 0 && count > 0) {
                buffer[offset++] = (byte)bitBuffer;
                this.bitCount -= 8;
                bitBuffer >>= 8;
                count--;
                total++;
            }
            if (count > 0)
                total += input.Read(buffer, offset, count);
            return total;
        }

        protected void FillBitBuffer() {
            int bytesToRead = 4 - (this.bitCount >> 3) - ((this.bitCount & 7) != 0 ? 1 : 0);
            if (bytesToRead == 0)
                return;
            int bytesRead = input.Read(this.byteBuffer, 0, bytesToRead);
            for (int i = 0; i < bytesRead; i++) {
                bitBuffer |= ((uint)this.byteBuffer[i]) << this.bitCount;
                this.bitCount += 8;
            }
        }

        protected internal int PeekBits(int count) {
            int errorKey = 8;
            if (count < 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count > 32)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (this.bitCount < count)
                FillBitBuffer();
            if (this.bitCount < count)
                return -1;
            uint mask = ~(uint.MaxValue << count);
            return (int)(bitBuffer & mask);
        }

        protected internal void SkipBits(int count) {
            int errorKey = 7;
            if (count < 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count == 0)
                return;
            if (count < this.bitCount) {
                bitCount -= count;
                bitBuffer >>= count;
                return;
            }
            count -= this.bitCount;
            this.bitCount = 0;
            bitBuffer = 0u;
            if (count <= 0)
                return;
            input.Position += count >> 3;
            count &= 7;
            if (count <= 0)
                return;
            this.FillBitBuffer();
            this.bitCount -= count;
            bitBuffer >>= count;
        }

        protected internal int ReadBits(int count) {
            int value = this.PeekBits(count);
            if (value == -1)
                return -1;
            this.bitCount -= count;
            bitBuffer >>= count;
            return value;
        }

        protected internal int ReadBigEndianUInt16() {
            return this.ReadBits(8) << 8 | this.ReadBits(8);
        }

        protected internal int ReadLittleEndianUInt16() {
            return this.ReadBits(8) | this.ReadBits(8) << 8;
        }

        protected internal long ReadBigEndianInt32() {
            return ((long)(uint)(this.ReadBits(8) << 24) | (long)(uint)(this.ReadBits(8) << 16) | (uint)(this.ReadBits(8) << 8) | (uint)this.ReadBits(8));
        }

        protected void ReadZlibHeader() {
            int errorKey = 17;
            int header = this.ReadBigEndianUInt16();
            if (header == -1)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (header % 31 != 0)
                throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if ((header & 3840) != 2048)
                throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            this.windowSize = (int)(Math.Pow(2, ((header & 61440) >> 12) + 8));
            if (this.windowSize > 65535)
                throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if ((header & 32) >> 5 == 1)
                throw new NotImplementedException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
        }

        protected void ReadDynamicTables(out HuffmanTable literals, out HuffmanTable distances) {
            int errorKey = 18;
            byte last = 0;
            int literalCount = ReadBits(5);
            int distanceCount = ReadBits(5);
            int codeLengthCount = ReadBits(4);
            if (literalCount < 0)
                throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (distanceCount < 0)
                throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (codeLengthCount < 0)
                throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            literalCount += 257;
            distanceCount++;
            int total = literalCount + distanceCount;
            byte[] lengths = new byte[total];
            byte[] codeLengths = new byte[19];
            codeLengthCount += 4;
            for (int i = 0; i < codeLengthCount; i++) {
                int length = ReadBits(3);
                if (length < 0)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                codeLengths[CodeLengthOrder.Order[i]] = (byte)length;
            }
            HuffmanTable codeLengthTable = new HuffmanTable(codeLengths);
            int index = 0;
            while (index < total) {
                int symbol = codeLengthTable.Decode(this);
                if ((symbol & -16) == 0) {
                    lengths[index++] = last = (byte)symbol;
                    continue;
                }
                if (symbol < 0)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                if (symbol >= 17)
                    last = 0;
                else if (index == 0)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                int repeatIndex = symbol - 16;
                int bitsToRead = repeatBits[repeatIndex];
                int repeat = ReadBits(bitsToRead);
                if (repeat < 0)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                repeat += repeatBase[repeatIndex];
                if (index + repeat > total)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                while (repeat-- > 0)
                    lengths[index++] = last;
            }
            byte[] table = new byte[literalCount];
            Array.Copy(lengths, 0, table, 0, literalCount);
            literals = new HuffmanTable(table);
            table = new byte[distanceCount];
            Array.Copy(lengths, literalCount, table, 0, distanceCount);
            distances = new HuffmanTable(table);
        }

        protected bool ReadBlockHeader() {
            int errorKey = 7;
            if (!moreBlocks)
                return false;
            int finalFlag = this.ReadBits(1);
            if (finalFlag == -1)
                return false;
            int blockType = this.ReadBits(2);
            if (blockType == -1)
                return false;
            moreBlocks = (finalFlag == 0);
            switch (blockType) {
                case 0: {
                    this.storedBlock = true;
                    this.AlignToByte();
                    int length = this.ReadLittleEndianUInt16();
                    int complement = this.ReadLittleEndianUInt16();
                    if (length != (complement ^ 65535))
                        throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                    if (length > 65535)
                        throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                    this.storedBytesLeft = length;
                    literalTable = null;
                    distanceTable = null;
                    return true;
                }
                case 1:
                    storedBlock = false;
                    storedBytesLeft = -1;
                    literalTable = HuffmanTable.FixedLiterals();
                    distanceTable = HuffmanTable.FixedDistances();
                    return true;
                case 2:
                    storedBlock = false;
                    storedBytesLeft = -1;
                    ReadDynamicTables(out literalTable, out distanceTable);
                    return true;
                default:
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            }
        }

        private bool InflateBlock() {
            int errorKey = 5;
            int free = 65535 - (int)(writePosition - readPosition);
            bool produced = false;
            while (free >= 258) {
                int symbol = literalTable.Decode(this);
                if ((symbol & -256) == 0) {
                    this.window[this.writePosition++ % 65535L] = (byte)symbol;
                    produced = true;
                    if (--free < 258)
                        return true;
                    continue;
                }
                if (symbol < 257) {
                    if (symbol < 256)
                        throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                    bool result = produced;
                    bool next;
                    hasBlock = next = this.ReadBlockHeader();
                    return result | next;
                }
                if (symbol > 285)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                int length = lengthBase[symbol - 257];
                int extraBits = lengthExtraBits[symbol - 257];
                if (extraBits > 0) {
                    int extra = this.ReadBits(extraBits);
                    if (extra < 0)
                        throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                    length += extra;
                }
                int distanceCode = distanceTable.Decode(this);
                if (distanceCode < 0)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                if (distanceCode >= distanceBase.Length)
                    throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                int distance = distanceBase[distanceCode];
                extraBits = distanceExtraBits[distanceCode];
                if (extraBits > 0) {
                    int extra = this.ReadBits(extraBits);
                    if (extra < 0)
                        throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                    distance += extra;
                }
                for (int i = 0; i < length; i++) {
                    this.window[writePosition % 65535L] = this.window[(this.writePosition - distance) % 65535L];
                    writePosition++;
                    free--;
                }
                produced = true;
            }
            return produced;
        }

        public int Read(byte[] buffer, int offset, int count) {
            int errorKey = 4;
            if (buffer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (offset < 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (offset > buffer.Length - 1)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count < 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            if (count > buffer.Length - offset)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
            int requested = count;
            while (count > 0) {
                if (readPosition < writePosition) {
                    int start = (int)(readPosition % 65535L);
                    int copied = Math.Min(65535 - start, (int)(writePosition - readPosition));
                    copied = Math.Min(copied, count);
                    Array.Copy(window, start, buffer, offset, copied);
                    readPosition += copied;
                    offset += copied;
                    count -= copied;
                    continue;
                }
                if (!hasBlock)
                    break;
                long previousPosition = writePosition;
                if (storedBlock) {
                    if (this.storedBytesLeft != 0) {
                        int position = (int)(writePosition % 65535L);
                        int toRead = Math.Min(storedBytesLeft, 65535 - position);
                        int bytesRead = ReadBytes(window, position, toRead);
                        if (toRead != bytesRead)
                            throw new FormatException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                        storedBytesLeft -= bytesRead;
                        writePosition += bytesRead;
                    } else {
                        bool next;
                        hasBlock = next = this.ReadBlockHeader();
                        if (!next)
                            break;
                    }
                } else if (!this.InflateBlock()) {
                    break;
                }
                if (previousPosition < this.writePosition) {
                    int from = (int)(previousPosition % 65535L);
                    int to = (int)(writePosition % 65535L);
                    if (from < to) {
                        this.UpdateChecksum(window, from, to - from);
                    } else {
                        this.UpdateChecksum(window, from, 65535 - from);
                        if (to > 0)
                            this.UpdateChecksum(window, 0, to);
                    }
                }
            }
            if (!hasBlock && !checksumVerified && !noHeader) {
                AlignToByte();
                if (this.ReadBigEndianInt32() != checksum)
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorKey));
                checksumVerified = true;
            }
            return requested - count;
        }
    }
}
