using System;
using System.Reflection;

namespace LoginTORBETRO.Lib
{
    /// <summary>
    /// 检查更新：比较程序文件的版本和服务器发布的该部分的版本
    /// </summary>
    public class SoftUpdate
    {
        private string file;
        private string name;

        public SoftUpdate(string file, string name)
        {
            this.file = file;
            this.name = name;
        }

        /// <summary>
        /// True when the server publishes a newer version of the named part than the file's own
        /// assembly version. A failed request throws to the caller.
        /// </summary>
        public bool IsUpdate
        {
            get
            {
                string published = Http.Post(Program.WinLogin.server[Program.WinLogin.mostSpeedIndex] + "ashxs/GetVersion.ashx", "key=torbetro&Name=" + this.name);
                return new Version(published.Trim()) > AssemblyName.GetAssemblyName(this.file).Version;
            }
        }
    }
}
