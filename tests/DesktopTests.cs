/*
 * Drives three desktop jobs of UI's Main window by calling its handlers through reflection, each
 * test building and disposing its own Main. The cleaner test flips the menu item twice and checks
 * that BLLCCleanerHelper.Load brings the stored choice back. The browsing test runs a loopback TCP
 * listener on a background thread in place of the browsing program; it records every line Main
 * sends and answers queries from a flag the test changes. The startup test reads the current
 * user's Run key after each menu click. The tests share static settings, the session, the choice
 * file and the registry, which is why the assembly runs its tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using UI;
using UI.BLL;
using Xunit;

namespace Tests
{
    /// <summary>Main's desktop jobs: cleaner choice, browsing view, start with the system.</summary>
    public class DesktopTests
    {
        [Fact]
        public void CleanerChoiceSurvivesANewLoad()
        {
            // Because the using wraps the try statement, the finally runs before Main is disposed,
            // so the saved choice is deleted even when an assertion fails.
            using (Main main = new Main())
            try
            {
                ToolStripMenuItem item = Handler.Field<ToolStripMenuItem>(main, "CCleanerToolStripMenuItem");
                // Each pass clicks once, so the check mark goes on and then off; the first pass
                // expects true, so the item must start unchecked.
                foreach (bool expected in new[] { true, false })
                {
                    Handler.Call(main, "CCleanerToolStripMenuItem_Click");
                    Assert.Equal(expected, item.Checked);
                    // Setting the static to the opposite value before Load shows that Load reads
                    // the value back from the file rather than leaving the field as it was.
                    BLLCCleanerHelper.IsUseCc = !expected;
                    BLLCCleanerHelper.Load();
                    Assert.Equal(expected, BLLCCleanerHelper.IsUseCc);
                }
            }
            finally
            {
                // The choice is kept beside the running program, here the test host.
                File.Delete(Path.Combine(Application.StartupPath, "CCleaner.txt"));
            }
        }

        [Fact]
        public void BrowseViewToggleSendsVisibilityAndCloseAsksOnlyWhileBrowsing()
        {
            // Starts the StandIn server and fills UI's session, so Main has an account to work
            // for.
            StandIn.LogIn();
            // Stands in for the browsing program on a free port: answers 1 to "1" while browsing.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free port, and Main is pointed at it through the
            // ScannerPort setting.
            UI.Properties.Settings.Default["ScannerPort"] = ((IPEndPoint)listener.LocalEndpoint).Port;
            List<string> got = new List<string>();
            bool browsing = true;
            // Each connection carries one line. Any message other than "1" is also answered with
            // "1". Stopping the listener makes AcceptTcpClient throw a SocketException, which ends
            // the thread.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            string message = new StreamReader(client.GetStream()).ReadLine();
                            lock (got) got.Add(message);
                            StreamWriter writer = new StreamWriter(client.GetStream());
                            // With browsing false, "1" gets "0" while "Visible=true" still gets
                            // "1".
                            writer.WriteLine(message != "1" || browsing ? "1" : "0");
                            writer.Flush();
                        }
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
            using (Main main = new Main())
            {
                // Each click sends one Visible= line and swaps the item's label; two clicks return
                // the label to where it started.
                Handler.Call(main, "tsmiBrowseView_Click");
                Assert.Equal("隐藏浏览界面", main.tsmiLookScanner.Text);
                Handler.Call(main, "tsmiBrowseView_Click");
                Assert.Equal("显示浏览界面", main.tsmiLookScanner.Text);
                // The lock is needed because the listener thread adds to the list.
                lock (got) Assert.Equal(new[] { "Visible=true", "Visible=false" }, got);

                FormClosingEventArgs close = new FormClosingEventArgs(CloseReason.UserClosing, false);
                // While browsing, the close asks about interrupting; answering No must cancel the
                // close.
                using (Dialogs d = new Dialogs(DialogResult.No))
                {
                    Handler.Call(main, "Main_FormClosing", null, close);
                    Assert.True(d.Saw("中断浏览"));
                }
                Assert.True(close.Cancel);

                // Not browsing, and no browsing program at all: the close goes on without asking.
                foreach (Action change in new Action[] { () => browsing = false, listener.Stop })
                {
                    // In the first pass the listener answers "0". In the second it is stopped, so
                    // the connection fails. Neither case may open a dialog or cancel the close.
                    change();
                    // A fresh args object each pass, so a Cancel set earlier cannot hide the
                    // result.
                    close = new FormClosingEventArgs(CloseReason.UserClosing, false);
                    using (Dialogs d = new Dialogs(DialogResult.No))
                    {
                        Handler.Call(main, "Main_FormClosing", null, close);
                        Assert.Empty(d.Texts);
                    }
                    Assert.False(close.Cancel);
                }
            }
        }

        [Fact]
        public void StartWithTheSystemSetsAndRemovesTheRunEntry()
        {
            using (Main main = new Main())
            {
                ToolStripMenuItem follow = Handler.Field<ToolStripMenuItem>(main, "tsmiFollowSystem"), noFollow = Handler.Field<ToolStripMenuItem>(main, "tsmiNoFollowSystem");
                // DropDownOpening is called as opening the menu would call it, before the two
                // check marks are read.
                Handler.Call(main, "tsmiFollowSystem_Click");
                Handler.Call(main, "tsmiStartFollowSystem_DropDownOpening");
                Assert.True(follow.Checked && !noFollow.Checked);
                // The entry is named UI and holds the running executable's path, here the test
                // host's.
                using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                {
                    Assert.Equal(Application.ExecutablePath, run.GetValue("UI"));
                }
                Handler.Call(main, "tsmiNoFollowSystem_Click");
                Handler.Call(main, "tsmiStartFollowSystem_DropDownOpening");
                Assert.True(noFollow.Checked && !follow.Checked);
                // After the no-follow click, StartupHelper finds no entry.
                Assert.False(UI.Lib.StartupHelper.IsExist());
            }
        }
    }
}
