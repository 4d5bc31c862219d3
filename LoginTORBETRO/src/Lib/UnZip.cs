/*
 * Extracts a zip archive by streaming each entry through one reusable buffer into files below
 * extractPath. Each entry name is first checked by IsUnderExtractPath and skipped if it resolves
 * outside that folder. Paths are joined by plain concatenation, so extractPath needs a trailing
 * separator.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
namespace LoginTORBETRO.Lib
{
    public class UnZip
    {
        public void Extract(string zipFilePath, string extractPath, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                for (ZipEntry entry = s.GetNextEntry(); entry != null; entry = s.GetNextEntry())
                {
                    if (!IsUnderExtractPath(extractPath, entry.Name.Replace("/", "\\")))
                    {
                        continue;
                    }
                    string directoryName = Path.GetDirectoryName(entry.Name);
                    string fileName = Path.GetFileName(entry.Name);
                    //生成目录 
                    if (directoryName.Length > 0)
                    {
                        Directory.CreateDirectory(extractPath + directoryName);
                    }
                    // Folder entries end in a slash, so their file name is empty and only the
                    // directory is made.
                    if (fileName != String.Empty)
                    {
                        //生成文件
                        try
                        {
                            using (FileStream streamWriter = File.Create(extractPath + entry.Name.Replace("/", "\\")))
                            {
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry, not of the
                                    // archive.
                                    int size = s.Read(buffer, 0, buffer.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(buffer, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (System.IO.IOException)
                        {

                            // An entry whose file cannot be created or written, such as a locked
                            // one, is skipped.
                            continue;
                        }
                    }
                }
            }
        }

        private static bool IsUnderExtractPath(string extractPath, string entryPath)
        {
            string root = Path.GetFullPath(extractPath + "_");
            // Cutting the placeholder off leaves root with any trailing separator it had.
            root = root.Substring(0, root.Length - 1);
            string target = Path.GetFullPath(extractPath + entryPath);
            // Case-insensitive prefix test: with C:\out\, entry ..\x.txt resolves to C:\x.txt,
            // fails and is skipped.
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
