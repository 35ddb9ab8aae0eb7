using System;
using System.IO;

namespace App.Encryption {
	/// <summary>
	/// Byte output over a stream; subclasses open BaseStream or override the writes.
	/// </summary>
	internal class DataStream {
		protected Stream BaseStream;
		public virtual void Flush() {
			BaseStream.Flush();
		}
		public virtual void WriteByte(int b) {
			BaseStream.WriteByte(unchecked((byte)b));
		}
		public virtual void Write(byte[] buffer) {
			Write(buffer, 0, buffer.Length);
		}
		public virtual void Write(byte[] buffer, int index, int count) {
			BaseStream.Write(buffer, index, count);
		}
		public virtual void Close() {
			BaseStream.Close();
		}
	}
}
