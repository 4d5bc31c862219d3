/*
 * Whether the cache cleaning uses the cleaner program (ClearBrowserCache.Execute reads IsUseCc).
 * The choice is kept as "1" or "0" in CCleaner.txt beside the program, so it outlasts a restart;
 * with no file the cleaner is not used.
 */
using System.IO;
using System.Windows.Forms;

namespace UI.BLL
{
    public class BLLCCleanerHelper
    {
        public static bool IsUseCc;

        private static string FileName
        {
            get { return Application.StartupPath + "\\CCleaner.txt"; }
        }

        public static void Load()
        {
            IsUseCc = File.Exists(FileName) && File.ReadAllText(FileName).Trim() == "1";
        }

        public static void Change(bool use)
        {
            IsUseCc = use;
            File.WriteAllText(FileName, use ? "1" : "0");
        }
    }
}
