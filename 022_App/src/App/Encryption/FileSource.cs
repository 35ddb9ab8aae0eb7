/*
 * Opens a FileStream on the path with the mode, access and sharing the caller chooses.
 */
using System;
using System.IO;

namespace App.Encryption {
	internal static class FileSource {
		internal static Stream OpenFile(String path, FileMode mode, FileAccess access, FileShare share) {
			return new FileStream(path, mode, access, share);
		}
	}
}
