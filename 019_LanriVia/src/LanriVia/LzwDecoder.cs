using System;

namespace LanriVia
{
	/// <summary>
	/// LzwDecoder restores the original byte stream from data that was compressed with LZW encoding.
	/// </summary>
	internal class LzwDecoder : CodecBase
	{
	    /// <summary>
		/// Holds the string table entries, indexed by code.
		/// Codes 0 to 255 hold the single bytes, 256 is the clear code and 257 the end of data code.
		/// </summary>
		private byte[][]					encodingTable;
		
		private byte[]						input;
		private System.IO.Stream			output;

		/// <summary>
		/// Number of entries in the current encoding table
		/// </summary>
        private int							curEntries;

		/// <summary>
		/// Position of the next byte to read from the input
		/// </summary>
		private int							inputPosition;

		/// <summary>
		/// Bits read and not yet decoded as part of a code
		/// </summary>
		private int							curBitsBuffer;

		/// <summary>
		/// The number of bits read, but not yet decoded as a code
		/// </summary>
		private int							curBitsCount;
		
		/// <summary>
		/// these are the bit masks that are used to get a code from the incoming
		/// stream according to the current number of bits
		/// 511, 1023, 2047, 4095
		/// </summary>
		private int[]						bitLengthMasks;

        /// <summary>
        /// The number of bits used to encode a code in the current encoding table
        /// </summary>
        private int							curBits = 9;

		public DecoderStatus ProbeState()
		{
			return DecoderStatus.Ready;
		}

		/// <summary>
		/// Creates a new LzwDecoder
		/// Code lengths are bound to be 9 to 12 bits
		/// </summary>
		public LzwDecoder()
		{
            bitLengthMasks = new int[4] { 511, 1023, 2047, 4095 };
        }

        /// <summary>
        /// Performs LZW decoding of the input to specified stream
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        public void ProcessStream(byte[] input, System.IO.Stream output)
		{
			if(output == null)
			{
				throw new Exception();
			}
			if(input == null)
			{
				throw new Exception();
			}

			this.input = input;
			this.output = output;

            inputPosition = 0;
            curBitsBuffer = 0;
            curBitsCount = 0;

			ResetDictionary();

			int code = 0;
			int ix = -1;

			while((code = ReadCode()) != 257)	// a code of 257 tells that there are no further codes to decode
			{
				// clear code resets the string table
				if(code == 256)
				{
					ResetDictionary();
					code = ReadCode();
					if(code == 257)
					{
						break;
					}
					if(code > 255)
					{
						throw new Exception();
					}
					WriteBytes(encodingTable[code]);
					ix = code;
				}
				// code is a known sequence
				else if(code < curEntries)
				{
					byte[] entry;

					entry = encodingTable[code];			
					if(entry == null)
					{
						throw new Exception();
					}
					WriteBytes(entry);
					if(ix >= 0)
					{
						AppendAndAddEntry(encodingTable[ix], entry[0]);
					}
					ix = code;
				}
				// code is not yet in the table
				else 
				{
					byte[] entry;

					if(code != curEntries || ix < 0)
					{
						throw new Exception();
					}

					entry = encodingTable[ix];
					entry = ExtendSequence(entry, entry[0]);
					WriteBytes(entry);
					AddEntry(entry);
					ix = code;
				}
			}
        }
		
		/// <summary>
		/// Pulls bytes from input and returns the next code.
		///	Returns 256 for a clear code or 257 at the end of data.
		/// </summary>
		/// <returns></returns>
		public int ReadCode()
		{			
			while (curBitsCount < curBits)
			{
				if (inputPosition >= input.Length)
				{
					return 257;
				}
				curBitsBuffer = (curBitsBuffer << 8) | input[inputPosition++];

                curBitsCount += 8;
            }
			
			int code = (curBitsBuffer >> (curBitsCount - curBits)) 
				& bitLengthMasks[curBits - 9];

            curBitsCount -= curBits;

            return code;
        }
		
		/// <summary>
		/// Initializes the encodingTable with all 256 single byte codes.
		/// </summary>
		public void ResetDictionary()
		{
			this.encodingTable = new byte[8192][];

			int n = 0;
			while(n < 256)
			{
				encodingTable[n] = new byte[1];
				encodingTable[n][0] = (byte)n;
				n++;
			}

			curEntries = 258;
			curBits = 9;
        }
		
		/// <summary>
		/// Writes data to decompressed stream
		/// </summary>
		/// <param name="data"></param>
		public void WriteBytes(byte[] data)
		{
			output.Write(data, 0, data.Length);
        }

		/// <summary>
		/// Appends a byte to a sequence and adds the result to the string table
		/// </summary>
		/// <param name="data"></param>
		/// <param name="value"></param>
		public void AppendAndAddEntry(byte[] data, byte value)
		{
            int length = data.Length;
            byte[] data2 = new byte[length + 1];

		    System.Array.Copy(data, 0, data2, 0, length);
		    
		    data2[length] = value;

		    AddEntry(data2);
        }

		/// <summary>
		/// Adds the new sequence to the end of the string table
		/// and widens the code length when the table grows
		/// </summary>
		/// <param name="array"></param>
		public void AddEntry(byte[] array)
		{	
			if(curEntries >= encodingTable.Length)
			{
				return;
			}

			encodingTable[curEntries++] = array;

			if(curEntries == 511)
			{
				curBits = 10;
			}
			else if(curEntries == 1023)
			{
				curBits = 11;
			}
			else if(curEntries == 2047)
			{
				curBits = 12;
			}
		}

		/// <summary>
		/// Appends a byte to a sequence of codes
		/// e.g. [65, 66] [67] -> [65, 66, 67]
		/// </summary>
		/// <param name="array"></param>
		/// <param name="value"></param>
		public byte[] ExtendSequence(byte[] array, byte value)
		{
            int length = array.Length;
            byte[] data = new byte[length + 1];

		    System.Array.Copy(array, 0, data, 0, length);
		    
		    data[length] = value;

		    return data;
        }

		public string GetFilterName()
		{
			return null;
		}

		public byte[] ConvertBytes(byte[] data)
		{
			return null;
		}

		public byte[] ConvertFromText(string text)
		{
			return null;
		}

		public System.IO.Stream WrapStream(System.IO.Stream stream)
		{
			return null;
		}

		public byte[] CompressText(string text)
		{
			byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			ProcessStream(data, stream);
			byte[] result = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(result, 0, (int)stream.Length);
			stream.Close();
			stream = null;
			return result;
		}

		public byte[] CompressBytes(byte[] data)
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			ProcessStream(data, stream);
			byte[] result = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(result, 0, (int)stream.Length);
			stream.Close();
			stream = null;
			return result;
		}

		public System.IO.Stream CompressStream(System.IO.Stream stream)
		{
			System.IO.MemoryStream result = new System.IO.MemoryStream();
			byte[] data = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(data, 0, (int)stream.Length);
			ProcessStream(data, result);
			return result;
		}

		DecoderStatus CodecBase.Kind
		{
			get { return ProbeState(); }
		}

		string CodecBase.Name
		{
			get { return GetFilterName(); }
		}

		byte[] CodecBase.Encode(byte[] data)
		{
			return ConvertBytes(data);
		}

		byte[] CodecBase.Decode(byte[] data)
		{
			return CompressBytes(data);
		}
	}

}
