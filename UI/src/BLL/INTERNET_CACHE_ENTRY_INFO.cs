/*
 * Mirrors the native cache entry record field for field, so the fields must stay in this order to
 * match the native layout. With CharSet.Auto, the string fields marshal as ANSI or Unicode
 * depending on the platform.
 */
namespace UI.BLL
{
    using System.Runtime.InteropServices;
    using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

    /// <summary>
    /// One entry of the WinINet cache, as FindFirstUrlCacheEntry and FindNextUrlCacheEntry write it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct INTERNET_CACHE_ENTRY_INFO
    {
        /// <summary>
        /// The size in bytes of the native record.
        /// </summary>
        public uint dwStructSize;
        public string lpszSourceUrlName;
        public string lpszLocalFileName;
        public uint CacheEntryType;
        public uint dwUseCount;
        public uint dwHitRate;
        /// <summary>
        /// The file size is dwSizeHigh shifted left 32 bits plus dwSizeLow; high 1 and low 0 is 4
        /// GiB.
        /// </summary>
        public uint dwSizeLow;
        public uint dwSizeHigh;
        public FILETIME LastModifiedTime;
        public FILETIME ExpireTime;
        public FILETIME LastAccessTime;
        public FILETIME LastSyncTime;
        public System.IntPtr lpHeaderInfo;
        public uint dwHeaderInfoSize;
        public string lpszFileExtension;
        public uint dwExemptDelta;
    }
}
