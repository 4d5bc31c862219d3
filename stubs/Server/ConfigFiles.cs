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

        /// <summary>The config file that the address names, as a zip of its one data file.</summary>
        [Route("config/Citys.zip")]
        [Route("config/TaoBaoCategory1.zip")]
        [Route("config/TaoBaoCategory2.zip")]
        [Route("config/TmallCategory1.zip")]
        [Route("config/TmallCategory2.zip")]
        [Route("config/UserAgent.zip")]
        public static byte[] ConfigZip(Request r)
        {
            string name = Path.GetFileNameWithoutExtension(r.Path);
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
