// Stand-in for the server's config files: the published version of each of the six (data file
// configfiles.txt, name|version, in the program's order) and each file as a zip, built at every
// request from the data file of the same name (e.g. Citys.txt), packed as that one entry.
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace StandInServer
{
    public static partial class Store
    {
        /// <summary>Name and published version of each config file.</summary>
        public static List<string[]> ConfigFiles = new List<string[]>();

        static partial void LoadConfigFiles()
        {
            ConfigFiles.Clear();
            ConfigFiles.AddRange(Lines("configfiles.txt"));
        }
    }

    public static partial class Handlers
    {
        /// <summary>The six versions joined with '|'.</summary>
        [Route("ashxs/GetConfigFileVersion.ashx")]
        public static string GetConfigFileVersion(Request r)
        {
            List<string> versions = new List<string>();
            foreach (string[] f in Store.ConfigFiles)
            {
                versions.Add(f[1]);
            }
            return string.Join("|", versions);
        }

        [Route("config/Citys.zip")]
        public static byte[] Citys(Request r) { return ConfigZip(r, "Citys"); }

        [Route("config/TaoBaoCategory1.zip")]
        public static byte[] TaoBaoCategory1(Request r) { return ConfigZip(r, "TaoBaoCategory1"); }

        [Route("config/TaoBaoCategory2.zip")]
        public static byte[] TaoBaoCategory2(Request r) { return ConfigZip(r, "TaoBaoCategory2"); }

        [Route("config/TmallCategory1.zip")]
        public static byte[] TmallCategory1(Request r) { return ConfigZip(r, "TmallCategory1"); }

        [Route("config/TmallCategory2.zip")]
        public static byte[] TmallCategory2(Request r) { return ConfigZip(r, "TmallCategory2"); }

        [Route("config/UserAgent.zip")]
        public static byte[] UserAgent(Request r) { return ConfigZip(r, "UserAgent"); }

        private static byte[] ConfigZip(Request r, string name)
        {
            byte[] content = File.ReadAllBytes(Path.Combine(Store.DataFolder, name + ".txt"));
            MemoryStream zip = new MemoryStream();
            using (ZipOutputStream stream = new ZipOutputStream(zip))
            {
                stream.PutNextEntry(new ZipEntry(name + ".txt"));
                stream.Write(content, 0, content.Length);
            }
            r.ContentType = "application/zip";
            return zip.ToArray();
        }
    }
}
