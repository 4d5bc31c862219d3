/*
 * Unpacks a zip archive into a folder with SharpZipLib, streaming each entry through one reused
 * buffer. Each entry name is first checked by IsInsideExtractPath, and entries that are rooted,
 * contain a dot-only segment with "..", or resolve outside the target folder are skipped.
 * Directories are created before files, and a file that fails to write is skipped silently so the
 * remaining entries still extract.
 */
namespace UI.Lib
{
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.IO;

    public class UnZip
    {
        public void Extract(string zipFilePath, string extractPath, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            using (ZipInputStream inputStream = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry nextEntry;
                while ((nextEntry = inputStream.GetNextEntry()) != null)
                {
                    if (!IsInsideExtractPath(extractPath, nextEntry.Name))
                    {
                        continue;
                    }
                    string directoryName = Path.GetDirectoryName(nextEntry.Name);
                    string fileName = Path.GetFileName(nextEntry.Name);
                    if (directoryName.Length > 0)
                    {
                        // Paths are joined by plain concatenation, so extractPath needs a trailing
                        // separator: "C:\out" with "a/b.txt" gives "C:\outa\b.txt".
                        Directory.CreateDirectory(extractPath + directoryName);
                    }
                    if (fileName != string.Empty)
                    {
                        try
                        {
                            using (FileStream fileStream = File.Create(extractPath + nextEntry.Name.Replace("/", @"\")))
                            {
                                int count;
                                // Each Read returns data only for the current entry and returns 0
                                // at its end, which ends this loop.
                                while ((count = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    fileStream.Write(buffer, 0, count);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        private static bool IsInsideExtractPath(string extractPath, string entryName)
        {
            string name = entryName.Replace("/", @"\");
            if (Path.IsPathRooted(name))
            {
                return false;
            }
            foreach (string part in name.Split(new char[] { '\\' }))
            {
                // A segment counts as traversal when it is only dots and spaces and contains "..",
                // such as ".." or ".. ".
                if (part.Trim().TrimEnd(new char[] { '.', ' ' }).Length == 0 && part.Contains(".."))
                {
                    return false;
                }
            }
            string basePath = extractPath ?? string.Empty;
            // A null or empty base resolves against the current directory, and the target is built
            // the same way so both full paths share a prefix.
            string baseFull = Path.GetFullPath(basePath.Length == 0 ? "." + Path.DirectorySeparatorChar : basePath);
            string targetFull = Path.GetFullPath((basePath.Length == 0 ? "." + Path.DirectorySeparatorChar : basePath) + name);
            // The full target path must start with the full base path, compared
            // case-insensitively.
            return targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
