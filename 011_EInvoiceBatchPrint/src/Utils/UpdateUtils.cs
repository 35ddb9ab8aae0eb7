/*
 * Unpacks .zip archives into a folder, packs a folder into one archive, and reports the running
 * program's directory. ExtractCompress applies each .zip in a folder, oldest first, and uses
 * IsInsideFolder to skip entries whose paths resolve outside the target. Compress walks a folder
 * tree and uses GetRelativePathAfterRootDir to name each entry relative to that folder.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace EInvoiceBatchPrint.Utils
{
    public class UpdateUtils
    {
        public static void ExtractCompress(string sourceFolder, string destFolder = "")
        {

            DirectoryInfo d = new DirectoryInfo(sourceFolder);
            // Takes only top-level .zip files, oldest write time first, and extracts with
            // overwrite. When two archives hold the same entry path, the newest archive's copy is
            // the one left on disk.
            FileInfo[] Files = d.GetFiles("*.zip").OrderBy(x => x.LastWriteTime).ToArray();

            foreach (var f in Files)
            {

                string file = Path.Combine(sourceFolder, Path.GetFileNameWithoutExtension(f.Name));
                using (ZipArchive archive = ZipFile.Open(f.FullName, ZipArchiveMode.Update))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Entries go under destFolder, or under sourceFolder when destFolder is
                        // null or empty. The path is joined with '/' and normalised later by
                        // GetFullPath.
                        var destFile = string.IsNullOrEmpty(destFolder) ? sourceFolder + "/" + entry.FullName : destFolder + "/" + entry.FullName;
                        // An entry named like "../x.dll" resolves outside the target root and is
                        // skipped rather than written.
                        if (!IsInsideFolder(string.IsNullOrEmpty(destFolder) ? sourceFolder : destFolder, destFile))
                        {
                            continue;
                        }
                        // The entry's directory is created when it does not yet exist.
                        string directoryName = Path.GetDirectoryName(destFile);
                        if (directoryName != null && !Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        entry.ExtractToFile(destFile, true);
                    }
                }

            }


        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // Exactly one trailing separator is forced onto the root, so C:\app doesn't accept
            // C:\app2\x, and case is ignored. For example, folder C:\app and path C:\app/../x give
            // the full path C:\x, which fails the prefix test.
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
        }

        private static string GetRelativePathAfterRootDir(string rootDir, string fullPath)
        {
            // Returns whatever follows the first case-insensitive occurrence of rootDir, or null
            // when rootDir isn't found. For example, C:\app with C:\app\lib\a.dll gives
            // \lib\a.dll.
            var index = fullPath.IndexOf(rootDir, System.StringComparison.OrdinalIgnoreCase);
            return index != -1 ? fullPath.Substring(index + rootDir.Length) : null;
        }

        public static void Compress(string folder)
        {
            // The archive is written inside the folder it packs. The .zip name filter below keeps
            // it out of its own entries, and any old All.zip is deleted first so a fresh archive
            // is built.
            var zipFile = Path.Combine(folder, "All.zip");
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            using (var fileStream = new FileStream(zipFile, FileMode.Create))
            {
                using (ZipArchive arch = new ZipArchive(fileStream, ZipArchiveMode.Create))
                {
                    DirectoryInfo d = new DirectoryInfo(folder);
                    // Searches all subdirectories and also skips files whose names contain
                    // ZipExtractor.
                    FileInfo[] Files = d.GetFiles("*.*", SearchOption.AllDirectories)
                        .Where(x => !x.Name.EndsWith(".zip") && !x.Name.Contains("ZipExtractor")).ToArray();

                    foreach (var f in Files)
                    {
                        // Leading backslashes are trimmed so entry names are relative, e.g.
                        // lib\a.dll.
                        var entryName = GetRelativePathAfterRootDir(folder, f.FullName).TrimStart('\\');

                        arch.CreateEntryFromFile(f.FullName, entryName, CompressionLevel.Optimal);
                    }
                }
            }
        }
        public static string GetExtractPath()
        {
            // Directory holding the entry assembly's file, i.e. where the running executable sits.
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }
    }
}
