/*
 * Opens a file for writing as BaseStream, truncating or appending, and rewraps any open failure as
 * an IOException.
 */
using System;
using System.IO;

namespace App.Encryption {
	sealed class FileWriter : DataStream {
		internal FileWriter(String path) : this(path, false) { }
		internal FileWriter(String path, Boolean append) : this(path, append, FileShare.None) { }
		internal FileWriter(String path, Boolean append, FileShare share) {
			try {
				BaseStream = FileSource.OpenFile(path, (append ? FileMode.Append : FileMode.Create), FileAccess.Write, share);
			} catch(Exception e) {
				// The original exception stays as InnerException, and callers only need to catch
				// IOException.
				throw new IOException(e.Message, e);
			}
		}
	}
}
