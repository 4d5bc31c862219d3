using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UI;
using UI.BLL;
using UI.Lib;
using Xunit;

namespace Tests
{
    /// <summary>The config files (更新配置, Shift+Alt+[ on the tabs) and the start-up version check.</summary>
    public class ConfigTests : IDisposable
    {
        private static readonly string Folder = Path.Combine(Application.StartupPath, "config");

        public void Dispose()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>Clicks 更新配置 and returns the message it shows.</summary>
        private static string UpdateConfig(Main main)
        {
            using (Dialogs d = new Dialogs())
            {
                Handler.Call(main, "tsmiUpdateConfigFile_Click", main, EventArgs.Empty);
                // The messages are joined with newlines so that Contains can look for one among
                // several.
                return string.Join("\n", d.Texts);
            }
        }

        /// <summary>Marks every unpacked file locally, so that one fetched again shows.</summary>
        private static void MarkLocalFiles()
        {
            foreach (string name in ConfigFile.Names)
            {
                // Each file is overwritten with "local", so a file that still reads "local" later
                // was not fetched again.
                File.WriteAllText(Path.Combine(Folder, name + ".txt"), "local");
            }
        }

        private static string PublishedVersions()
        {
            return LoginTORBETRO.Lib.Http.Post(StandIn.Host + "ashxs/GetConfigFileVersion.ashx", "key=torbetro");
        }

        [Fact]
        public void UpdateConfigFetchesOnlyTheFilesWhoseVersionChanged()
        {
            StandIn.LogIn();
            using (Main main = new Main())
            {
                Assert.Contains("更新配置文件成功", UpdateConfig(main));
                // After the first update, the local version string matches the server's published
                // one field by field.
                Assert.Equal(PublishedVersions(), ConfigFileVersion.GetConfigFileVersion());
                Assert.Contains("北京", ConfigFile.Citys);
                Assert.Equal(File.ReadAllLines(Path.Combine(Folder, "UserAgent.txt")), ConfigFile.UserAgent);
                // The fetched zip is removed once it is unpacked; only the .txt files stay.
                Assert.False(File.Exists(Path.Combine(Folder, "Citys.zip")));

                // Same versions: nothing is fetched, and MyRead reads the local files as they are.
                MarkLocalFiles();
                Assert.Contains("更新配置文件成功", UpdateConfig(main));
                // With unchanged versions nothing is fetched, so the marked file is read back as
                // it is.
                Assert.Equal(new[] { "local" }, ConfigFile.Citys);

                // One version the server publishes anew: that file alone is fetched.
                string[] versions = PublishedVersions().Split('|');
                // As the assertions below show, index 2 is TaoBaoCategory2's entry and [1] is its
                // version; with a published "a|b|c|d|e|f", the local string becomes
                // "a|b|new|d|e|f".
                StandInServer.Store.ConfigFiles[2][1] = "new";
                Assert.Contains("更新配置文件成功", UpdateConfig(main));
                versions[2] = "new";
                Assert.Equal(string.Join("|", versions), ConfigFileVersion.GetConfigFileVersion());
                Assert.Contains("男装|衬衫", ConfigFile.TaoBaoCategory2);
                Assert.Equal(new[] { "local" }, ConfigFile.TaoBaoCategory1);
                // Puts back the version that this test changed, so the tests that follow see the
                // same published list.
                StandInServer.Store.ConfigFiles[2][1] = "2";
            }
        }

        [Fact]
        public void UpdateConfigWithTheServerUnreachableShowsTheNetworkMessage()
        {
            StandIn.LogIn();
            // Nothing listens on port 1 of loopback, so the post fails; the server is then marked
            // as unusable and every version field is left empty.
            BLLGetServer.Servers[0].Host = "http://127.0.0.1:1/";
            using (Main main = new Main())
            {
                Assert.Contains("更新配置文件失败，请检查网络连接", UpdateConfig(main));
                Assert.False(BLLGetServer.Servers[0].CanUse);
                // "|||||" is six empty fields, one for each config file.
                Assert.Equal("|||||", ConfigFileVersion.GetConfigFileVersion());
            }
        }

        [Fact]
        public void ShiftAltBracketResetsTheVersionsSoAllSixAreFetchedAgain()
        {
            StandIn.LogIn();
            using (Main main = new Main())
            {
                Assert.Contains("更新配置文件成功", UpdateConfig(main));
                MarkLocalFiles();
                // Simulates Shift+Alt+[ on the tabs. The reset empties every field, so all six
                // versions differ from the published ones.
                Handler.Call(main, "tabControl1_KeyDown", main, new KeyEventArgs(Keys.OemOpenBrackets | Keys.Shift | Keys.Alt));
                Assert.Equal("|||||", ConfigFileVersion.GetConfigFileVersion());
                Assert.Contains("更新配置文件成功", UpdateConfig(main));
                foreach (string name in ConfigFile.Names)
                {
                    // No file still reads "local", so each one was fetched and unpacked again.
                    Assert.NotEqual("local", File.ReadAllText(Path.Combine(Folder, name + ".txt")));
                }
                Assert.Equal(PublishedVersions(), ConfigFileVersion.GetConfigFileVersion());
            }
        }

        /// <summary>
        /// Main_Load's check goes through the upgrade path and starts the login program again, with
        /// the password out of its command line.
        /// </summary>
        [Fact]
        public void NewerProgramVersionAtStartClosesTheWindowToUpgrade()
        {
            StandIn.LogIn();
            // The published version is kept so that finally can restore it, because Store.Version
            // is shared with the other tests.
            string published = StandInServer.Store.Version;
            StandInServer.Store.Version = "99.0.0.0";
            FormPool.FindedNewVersion = null;
            // Any login program that is already running is killed, so the one found later must be
            // the one that the upgrade started.
            StandIn.Kill("LoginTORBETRO.exe");
            try
            {
                using (Dialogs d = new Dialogs())
                {
                    FormPool.Main = new Main();
                    FormPool.Main.Show();
                    // Either a disposed or a hidden Main counts as closed; the check runs while
                    // Main loads, so the wait is longer.
                    Assert.True(Dialogs.WaitFor(() => FormPool.Main.IsDisposed || !FormPool.Main.Visible, 20));
                    Assert.Equal("发现新版本，程序将重启升级", FormPool.FindedNewVersion.Controls[0].Text);
                    Assert.Equal("UpdateSoftware", FormPool.Main.Tag);
                    Assert.True(Dialogs.WaitFor(() => StandIn.Processes("LoginTORBETRO.exe").Count > 0, 30));
                    // The last argument on the command line of the started login program is
                    // expected to be "restart".
                    Assert.Equal("restart", StandIn.Processes("LoginTORBETRO.exe").Values.First().Last());
                }
            }
            finally
            {
                // The cleanup is done in finally, so a failed assertion does not leave the login
                // program running or the server publishing 99.0.0.0.
                StandIn.Kill("LoginTORBETRO.exe");
                StandInServer.Store.Version = published;
            }
        }

        [Fact]
        public void StartWithThePublishedVersionFetchesTheConfigFilesAndOpensEvenWithoutServer()
        {
            StandIn.LogIn();
            using (Dialogs d = new Dialogs())
            using (Main main = new Main())
            {
                FormPool.Main = main;
                main.Show();
                // A normal start fetches the config files while Main loads, before any menu click.
                Assert.Equal(PublishedVersions(), ConfigFileVersion.GetConfigFileVersion());
                Assert.True(File.Exists(Path.Combine(Folder, "Citys.txt")));
            }
            StandIn.LogIn();
            // With the server unreachable, Main still opens with all four tabs, and the version
            // string is left empty.
            BLLGetServer.Servers[0].Host = "http://127.0.0.1:1/";
            using (Dialogs d = new Dialogs())
            using (Main main = new Main())
            {
                FormPool.Main = main;
                main.Show();
                Assert.Equal(4, main.tabControl1.TabPages.Count);
                Assert.Equal("|||||", ConfigFileVersion.GetConfigFileVersion());
            }
        }
    }
}
