/*
 * The six config files that the server publishes, each with its own version, in the order of
 * ConfigFileVersion: cities, two Taobao category files, two Tmall category files and the user
 * agents. Download fetches each file whose published version differs from the local one as a zip,
 * unpacks it into the config folder beside the program and stores the published versions; MyRead
 * reads the unpacked files into the lists, one line an item.
 */
namespace UI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using UI.BLL;
    using UI.Lib;
    using UI.Mod;

    public class ConfigFile
    {
        public static readonly string[] Names = new string[] { "Citys", "TaoBaoCategory1", "TaoBaoCategory2", "TmallCategory1", "TmallCategory2", "UserAgent" };
        public static List<string> Citys = new List<string>();
        public static List<string> TaoBaoCategory1 = new List<string>();
        public static List<string> TaoBaoCategory2 = new List<string>();
        public static List<string> TmallCategory1 = new List<string>();
        public static List<string> TmallCategory2 = new List<string>();
        public static List<string> UserAgent = new List<string>();

        private static string Folder
        {
            get { return Application.StartupPath + "\\config"; }
        }

        /// <summary>
        /// The server answers the six versions joined with '|'. A failed post, or a zip that
        /// DownFile did not leave behind, throws; the versions are stored only when every file
        /// that changed has been unpacked.
        /// </summary>
        public static void Download()
        {
            string postData = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword);
            string response;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/GetConfigFileVersion.ashx", ref postData);
            }
            catch (Exception)
            {
                server.CanUse = false;
                throw;
            }
            string[] versions = response.Split(new[] { '|' });
            string[] localVersions = ConfigFileVersion.GetConfigFileVersion().Split(new[] { '|' });
            Directory.CreateDirectory(Folder);
            for (int i = 0; i < Names.Length; i++)
            {
                if (versions[i] != localVersions[i])
                {
                    string zipFile = Folder + "\\" + Names[i] + ".zip";
                    // DownFile returns quietly on a failure, so an old zip must not be taken for
                    // a new one.
                    File.Delete(zipFile);
                    new DownFile().Go(server.Host + "config/" + Names[i] + ".zip", Folder);
                    if (!File.Exists(zipFile))
                    {
                        throw new Exception("下载" + Names[i] + "失败");
                    }
                    new UnZip().Extract(zipFile, Folder + "\\", 4096);
                    File.Delete(zipFile);
                }
            }
            ConfigFileVersion.UpdateConfigFileVersion(versions);
        }

        public static void MyRead()
        {
            Citys = Read("Citys");
            TaoBaoCategory1 = Read("TaoBaoCategory1");
            TaoBaoCategory2 = Read("TaoBaoCategory2");
            TmallCategory1 = Read("TmallCategory1");
            TmallCategory2 = Read("TmallCategory2");
            UserAgent = Read("UserAgent");
        }

        private static List<string> Read(string name)
        {
            return new List<string>(File.ReadAllLines(Folder + "\\" + name + ".txt"));
        }
    }
}
