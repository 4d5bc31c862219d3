/*
 * Clears browser cache data on Windows in up to three ways. Execute first deletes every WinINet
 * cache entry whose source URL matches the cookie pattern. FindUrlCacheEntries finds those entries
 * by walking the cache with the wininet.dll enumeration calls. If BLLCCleanerHelper.IsUseCc is
 * false, or the cleaning executable beside the application is missing, Execute then runs the
 * control panel's clearing routine through rundll32. Each external process is polled every 100 ms
 * and abandoned after TimeOut milliseconds, so Execute can block its thread for about a minute.
 * Delete separately empties the browser\caches folder under the startup directory.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using LoginTORBETRO.Lib;

namespace UI.BLL
{
    public static class ClearBrowserCache
    {
        /// <summary>
        /// True when the current process is 64-bit, judged by pointer size (8 bytes, against 4 in a
        /// 32-bit process), so a 32-bit process on 64-bit Windows reports false.
        /// </summary>
        public static bool Is64System
        {
            get
            {
                return IntPtr.Size == 8;
            }
        }

        //删除所有缓存
        #region System.core
        [DllImport("wininet.dll",SetLastError=true)]
        private static extern long DeleteUrlCacheEntry(string lpszUrlName);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern long FindCloseUrlCache(IntPtr hEnumHandle);

        /// <summary>
        /// FindUrlCacheEntries relies on this call returning a zero handle and writing the needed
        /// buffer size into the out parameter when the supplied buffer is too small.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern IntPtr FindFirstUrlCacheEntry(string lpszUrlSearchPattern, IntPtr lpFirstCacheEntryInfo, out uint  lpdwFirstCacheEntryInfoBufferSize);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern long FindNextUrlCacheEntry(IntPtr hEnumHandle, IntPtr lpNextCacheEntryInfo, out uint  lpdwNextCacheEntryInfoBufferSize);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool GetUrlCacheEntryInfo(string lpszUrlName, IntPtr lpCacheEntryInfo, out uint  lpdwCacheEntryInfoBufferSize);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern IntPtr RetrieveUrlCacheEntryStream(string lpszUrlName, IntPtr lpCacheEntryInfo, out  uint lpdwCacheEntryInfoBufferSize, long fRandomRead, uint  dwReserved);
        #endregion

        /// <summary>
        /// Deletes each cached entry matching the "Cookie:" pattern, skipping entries with a blank
        /// source URL or blank local file name. Any exception is swallowed, including iterating a
        /// null list from FindUrlCacheEntries, so the method never reports failure and stops at the
        /// first error.
        /// </summary>
        public static void ClearByApi()
        {
            try
            {
                ArrayList stringEntries = FindUrlCacheEntries(AllForms.COOKIE);
                foreach (INTERNET_CACHE_ENTRY_INFO entry in stringEntries)
                {
                    if (!string.IsNullOrEmpty(entry.lpszSourceUrlName) && (entry.lpszSourceUrlName.Trim().Length > 0) && !string.IsNullOrEmpty(entry.lpszLocalFileName) && (entry.lpszLocalFileName.Trim().Length > 0))
                    {
                        DeleteUrlCacheEntry(entry.lpszSourceUrlName);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prefixes used as regular-expression patterns against source URLs. Matching is an
        /// unanchored, case-insensitive search, so any URL containing the text matches.
        /// </summary>
        public sealed class AllForms
        {
            public const string Content = "Content:";
            public const string COOKIE = "Cookie:";
            public const string VISITED = "Visited:";
        }

        /// <summary>
        /// Runs the cleaning executable from the startup directory, choosing the 64-bit file name
        /// in a 64-bit process. Returns false only when the file is missing; a timeout still
        /// returns true and leaves the process running.
        /// </summary>
        private static bool ClearByCC()
        {
            string fileName = GetFile("CCleaner.exe");
            if (Is64System)
            {
                fileName = GetFile("CCleaner64.exe");
            }
            if (!File.Exists(fileName))
            {
                return false;
            }
            Process process = Process.Start(fileName, "/AUTO -");
            int waited = 0;
            // waited counts elapsed milliseconds; with TimeOut at 60000 the loop gives up when it
            // reaches 60100, after 601 sleeps.
            while (!process.HasExited)
            {
                Thread.Sleep(100);
                waited += 100;
                if (waited > TimeOut)
                {
                    break;
                }
            }
            process.Dispose();
            WorkLog.Save("完成清理CC缓存垃圾");
            return true;
        }

        /// <summary>
        /// Starts rundll32 with the control panel's clearing routine in a hidden window and returns
        /// without waiting. Returns null if the start throws, which makes Execute skip its wait
        /// loop.
        /// </summary>
        private static Process ClearByInetCpl()
        {
            Process process;
            try
            {
                process = new Process
                {
                    StartInfo = {
                                    FileName = "rundll32.exe",
                                    Arguments = "InetCpl.cpl,ClearMyTracksByProcess 4351",
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    UseShellExecute = true
                                }
                };
                process.Start();
            }
            catch (Exception)
            {
                return null;
            }
            return process;
        }

        /// <summary>
        /// Removes every file and subdirectory under browser\caches, skipping any that raise
        /// IOException. Other exceptions, such as a missing caches folder from the listing calls,
        /// propagate to the caller.
        /// </summary>
        public static void Delete()
        {
            string[] files = Directory.GetFiles(Application.StartupPath + "\\browser\\caches");
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                try
                {
                    File.Delete(file);
                }
                catch (IOException)
                {
                }
            }
            string[] directories = Directory.GetDirectories(Application.StartupPath + "\\browser\\caches");
            for (int i = 0; i < directories.Length; i++)
            {
                string directoryname = directories[i];
                try
                {
                    Directory.Delete(directoryname, true);
                }
                catch (IOException)
                {
                }
            }
            Thread.Sleep(200);
        }

        /// <summary>
        /// The API pass always runs first. The control panel routine runs only when the cleaner is
        /// disabled or ClearByCC returns false, so a present, enabled cleaner replaces it.
        /// </summary>
        public static void Execute()
        {
            WorkLog.Save("开始清理缓存垃圾...");
            ClearByApi();
            if (!BLLCCleanerHelper.IsUseCc || !ClearByCC())
            {
                Process process = ClearByInetCpl();
                int waited = 0;
                // The loop ends only by break, when the process has exited or after more than
                // TimeOut ms. A null process skips it, but the completion message is still logged.
                while (process != null)
                {
                    if (!process.HasExited)
                    {
                        Thread.Sleep(100);
                        waited += 100;
                        if (waited > TimeOut)
                        {
                            break;
                        }
                        continue;
                    }
                    break;
                }
                if (process != null)
                {
                    process.Dispose();
                }
                WorkLog.Save("完成清理IE缓存垃圾");
            }
        }

        /// <summary>
        /// Collects cache entries whose source URL matches urlPattern as a case-insensitive regex.
        /// Each entry is read into a buffer sized from the length the API reports, copied into an
        /// INTERNET_CACHE_ENTRY_INFO and freed before the next call. Returns the matches, an empty
        /// list on error 0x103 from the first call, or null when the sized retry reports 0x103. An
        /// ArgumentException from matching the first entry is rethrown as ApplicationException.
        /// </summary>
        private static ArrayList FindUrlCacheEntries(string urlPattern)
        {
            uint bufferSize;
            ArrayList list = new ArrayList();
            IntPtr buffer = IntPtr.Zero;
            // The first call passes no buffer, so it reports in bufferSize the size needed for the
            // first entry that matches the pattern, the one the sized call below reads.
            IntPtr hEnumHandle = FindFirstUrlCacheEntry(urlPattern, buffer, out bufferSize);
            try
            {
                if (hEnumHandle == IntPtr.Zero)
                {
                    // On 0x7a the code allocates bufferSize bytes and repeats the call.
                    // On 0x103 the still-empty list is returned. Any other error falls through
                    // with a zero buffer.
                    switch (Marshal.GetLastWin32Error())
                    {
                        case 0x7a:
                            buffer = Marshal.AllocHGlobal((int)bufferSize);
                            hEnumHandle = FindFirstUrlCacheEntry(urlPattern, buffer, out bufferSize);
                            if (Marshal.GetLastWin32Error() == 0x103)
                            {
                                return null;
                            }
                            break;

                        case 0x103:
                            return list;
                    }
                }
                var entryInfo = default(INTERNET_CACHE_ENTRY_INFO);
                try
                {
                    // A failed copy is ignored, leaving entryInfo at its default with null
                    // strings.
                    entryInfo = (INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure(buffer, typeof(INTERNET_CACHE_ENTRY_INFO));
                }
                catch (Exception)
                {
                }
                try
                {
                    if (Regex.IsMatch(entryInfo.lpszSourceUrlName, urlPattern, RegexOptions.IgnoreCase))
                    {
                        list.Add(entryInfo);
                    }
                }
                catch (ArgumentException exception)
                {
                    throw new ApplicationException("Invalid regular expression, details=" + exception.Message);
                }
                // Freeing and zeroing the buffer after each entry makes the next call start with
                // no buffer and report its needed size again. The finally block frees any buffer
                // still held on an early exit.
                if (buffer != IntPtr.Zero)
                {
                    try
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                    catch
                    {
                    }
                    buffer = IntPtr.Zero;
                    bufferSize = 0;
                }
                // Each pass asks for the next entry with a zero buffer. A result other than 1 with
                // error 0x7a leads to allocating bufferSize bytes and repeating the call, and 0x103
                // ends the walk by returning the list.
                while (true) {
                    if (FindNextUrlCacheEntry(hEnumHandle, buffer, out bufferSize) != 1L) {
                        switch (Marshal.GetLastWin32Error()) {
                            case 0x7a:
                                buffer = Marshal.AllocHGlobal((int)bufferSize);
                                FindNextUrlCacheEntry(hEnumHandle, buffer, out bufferSize);
                                break;

                            case 0x103:
                                return list;
                        }
                    }
                    var nextEntryInfo = (INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure(buffer, typeof(INTERNET_CACHE_ENTRY_INFO));
                    if (Regex.IsMatch(nextEntryInfo.lpszSourceUrlName, urlPattern, RegexOptions.IgnoreCase)) {
                        list.Add(nextEntryInfo);
                    }
                    if (buffer != IntPtr.Zero) {
                        try {
                            Marshal.FreeHGlobal(buffer);
                        } catch {
                        }
                        buffer = IntPtr.Zero;
                        bufferSize = 0;
                    }
                }
            }
            finally
            {
                // The enumeration handle is closed on every exit path, including the early returns
                // and exceptions.
                if (hEnumHandle != IntPtr.Zero)
                {
                    FindCloseUrlCache(hEnumHandle);
                }
                if (buffer != IntPtr.Zero)
                {
                    try
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Joins the startup directory and name with one backslash after trimming leading
        /// backslashes, e.g. "\\tool.exe" becomes StartupPath + "\tool.exe".
        /// </summary>
        private static string GetFile(string name)
        {
            return (Application.StartupPath + @"\" + name.TrimStart(new[] { '\\' }));
        }

        [DllImport("shell32.dll")]
        private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        /// <summary>
        /// Wait limit in milliseconds shared by ClearByCC and Execute; 60000 is one minute.
        /// </summary>
        private static int TimeOut = 60000;
    }
}
