using System;

namespace LanriVia
{

    /// <summary>Buffer with Cipher Block Chaining (CBC)
    /// 
    /// </summary>
    internal class CbcCipher
    {

        /// <summary>Chaining block, initialized with the initialization vector when decrypting; when encrypting it starts
    /// at zero, so the buffered initialization vector is itself encrypted into the first output block
    /// </summary>
        private byte[] chainBlock = new byte[16];

        /// <summary>Temporary block used while decrypting
    /// </summary>
        private byte[] tempBlock = new byte[16];

        /// <summary>Number of bytes held in the input buffer
    /// </summary>
        private int bufferIndex;

        /// <summary>Buffer of input not yet processed
    /// </summary>
        private byte[] buffer = new byte[16];

        /// <summary>True when encrypting, false when decrypting
    /// </summary>
        private bool encrypting;

        /// <summary>Cipher block size in bytes
    /// </summary>
        private int blockSize = 16;

        /// <summary>Underlying block cipher
    /// </summary>
        private BlockCipherCore cipher;

        /// <summary>Creates cipher block chaining (CBC)
    /// </summary>
        internal CbcCipher(byte[] key, byte[] iv, bool encrypt)
        {
            if (key.Length == this.blockSize)
            {
                this.cipher = new BlockCipherCore(BlockCipherCore.KeyVariant.Key128, key);
            }
            else
            {
                this.cipher = new BlockCipherCore(BlockCipherCore.KeyVariant.Key256, key);
            }
            System.Array.Copy(iv, 0, this.buffer, 0, iv.Length);
            if (encrypt)
            {
                this.bufferIndex = this.buffer.Length;
            }
            else
            {
                System.Array.Copy(iv, 0, this.chainBlock, 0, iv.Length);
            }
            this.encrypting = encrypt;
        }

        /// <summary>Call update for a portion of the input instead of the entire input
    /// </summary>
        internal void TransformBlocks(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            if (count < 0)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }
            int b = 0;
            int x = this.buffer.Length - this.bufferIndex;
            if (count > x)
            {
                System.Array.Copy(input, inputOffset, this.buffer, this.bufferIndex, x);
                b += this.ProcessBlock(this.buffer, 0, output, outputOffset);
                this.bufferIndex = 0;
                count -= x;
                inputOffset += x;
                while (count > this.buffer.Length)
                {
                    b += this.ProcessBlock(input, inputOffset, output, outputOffset + b);
                    count -= this.blockSize;
                    inputOffset += this.blockSize;
                }
            }
            System.Array.Copy(input, inputOffset, this.buffer, this.bufferIndex, count);
            this.bufferIndex += count;
        }

        /// <summary>Processes the buffered input, adding padding when encrypting and removing it when decrypting
    /// </summary>
        internal int TransformFinalBlock(byte[] output)
        {
            int b = 0;
            int x = 0;
            if (this.encrypting)
            {
                if (this.bufferIndex == this.blockSize)
                {
                    b = this.ProcessBlock(this.buffer, 0, output, x);
                    this.bufferIndex = 0;
                }
                AddPadding(this.buffer, this.bufferIndex);
                b += this.ProcessBlock(this.buffer, 0, output, x + b);
                return b;
            }
            if (this.bufferIndex == this.blockSize)
            {
                b = this.ProcessBlock(this.buffer, 0, output, 0);
                this.bufferIndex = 0;
            }
            b -= GetPaddingLength(output);
            return b;
        }

        /// <summary>Size of the output for the given input length rounded down to full blocks
    /// </summary>
        internal int AlignDownToBlock(int length)
        {
            int b = length + this.bufferIndex;
            int x = b % this.buffer.Length;
            if (x == 0)
            {
                return b - this.buffer.Length;
            }
            return b - x;
        }

        /// <summary>Size of the output for the buffered input rounded up to full blocks
    /// </summary>
        internal int GetBufferIndex()
        {
            int b = this.bufferIndex;
            int x = b % this.buffer.Length;
            if (x != 0)
            {
                return b - x + this.buffer.Length;
            }
            if (!this.encrypting)
            {
                return b;
            }
            return b + this.buffer.Length;
        }

        /// <summary>Encrypts or decrypts one block
    /// </summary>
        private int ProcessBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
        {
            int b = 0;
            if (inputOffset + this.blockSize > input.Length)
            {
                throw new System.ArgumentException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }
            if (this.encrypting)
            {
                for (int x = 0; x < this.blockSize; x++)
                {
                    this.chainBlock[x] ^= input[inputOffset + x];
                }
                b = this.cipher.EncryptBlock(this.chainBlock, output, outputOffset);
                System.Array.Copy(output, outputOffset, this.chainBlock, 0, this.chainBlock.Length);
                return b;
            }
            System.Array.Copy(input, inputOffset, this.tempBlock, 0, this.blockSize);
            b = this.cipher.DecryptBlock(this.tempBlock, output, outputOffset);
            for (int x = 0; x < this.blockSize; x++)
            {
                output[outputOffset + x] ^= this.chainBlock[x];
            }
            byte[] swap = this.chainBlock;
            this.chainBlock = this.tempBlock;
            this.tempBlock = swap;
            return b;
        }

        /// <summary>Fills the block from the given position with padding bytes
    /// </summary>
        private static int AddPadding(byte[] block, int position)
        {
            byte b = (byte)(block.Length - position);
            while (position < block.Length)
            {
                block[position] = b;
                position++;
            }
            return b;
        }

        /// <summary>Checks the trailing padding and returns its length
    /// </summary>
        private static int GetPaddingLength(byte[] data)
        {
            int b = data[data.Length - 1] & 0xff;
            for (int x = 1; x <= b; x++)
            {
                if (data[data.Length - x] != b)
                {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                }
            }
            return b;
        }
    }
}
