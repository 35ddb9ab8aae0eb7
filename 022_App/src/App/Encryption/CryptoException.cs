using System;

namespace App.Encryption {
	/// <summary>
	/// An error of the component, with its numeric code.
	/// </summary>
	internal class CryptoException : Exception {
		private int code;
		public CryptoException(int code, String message) : base(message) {
			this.code = code;
		}
		public int GetCode() {
			return code;
		}
		public String GetMessageText() {
			return Message;
		}
	}
}
