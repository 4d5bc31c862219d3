/*
 * Drives the UI program through xUnit tests, both as a separate UI.exe process and as an
 * in-process Main window from StandIn.OpenMain. Private click handlers are invoked by name through
 * Handler.Call, and private controls are read through Handler.Field. Message box text is checked
 * with Dialogs.Saw, and Dialogs.WaitFor polls a condition until it holds or its time limit passes.
 * Tabs are found by their caption through Tab. Several tests reopen or close menu tabs and then
 * expect the tab count to return to the four default pages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using LoginTORBETRO.Lib;
using UI;
using Xunit;

namespace Tests
{
    /// <summary>UI's start, its local data and its window jobs: U0, U8, U9, U14, U22 and the optional tabs.</summary>
    public class UITests
    {
        /// <summary>
        /// Finds the tab page whose caption equals text and returns the form hosted as its first
        /// control, or null when no page has that caption.
        /// </summary>
        private static Form Tab(Main main, string text)
        {
            TabPage page = main.tabControl1.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Text == text);
            return page == null ? null : (Form)page.Controls[0];
        }

        [Fact]
        public void HandOverFillsTheSessionAndABareStartOpensTheLoginProgram()
        {
            StandIn.Start();
            // The reply's first '|' field is the customer ID that the version check later has to
            // carry.
            string reply = Http.Post(StandIn.Host + "ashxs/Login.ashx", "key=torbetro&QQNumber=10000&LoginPassword=123456");
            // The hand-over joins the reply, account, password, platform text and host with '|'
            // and encrypts the result; UI.exe receives it as its only argument.
            string handOver = new PasswordHelper().Encrypt(reply + "|10000|123456|任务平台|" + StandIn.Host);
            Process ui = Process.Start(Path.Combine(Application.StartupPath, "UI.exe"), handOver);
            try
            {
                // Main_Load's version check posts the session that the hand-over carried.
                Assert.True(Dialogs.WaitFor(() =>
                {
                    // The request log is scanned under a lock on the list itself, so the scan does
                    // not run while another thread changes it.
                    lock (StandInServer.Program.Log)
                    {
                        return StandInServer.Program.Log.Any(r => r.Path == "ashxs/GetVersion.ashx" && r["CustomerID"] == reply.Split('|')[0] && r["QQNumber"] == "10000" && r["LoginPassword"] == "123456");
                    }
                }, 30));
                // A valid hand-over must leave the window open rather than end the process.
                Assert.False(ui.HasExited);
            }
            finally
            {
                ui.Kill();
            }
            // Any login program left over is killed first, so the count below sees only the one
            // that the bare start opens.
            StandIn.Kill("LoginTORBETRO.exe");
            Process bare = Process.Start(Path.Combine(Application.StartupPath, "UI.exe"));
            try
            {
                Assert.True(Dialogs.WaitFor(() => StandIn.Processes("LoginTORBETRO.exe").Count > 0, 30));
                // Without an argument, UI.exe has to launch the login program and then exit on its
                // own within 30 seconds.
                Assert.True(bare.WaitForExit(30000));
            }
            finally
            {
                StandIn.Kill("LoginTORBETRO.exe");
            }
        }

        [Fact]
        public void ExitIsLoggedAndTheWorkLogFindsItByDate()
        {
            Main main = StandIn.OpenMain();
            Handler.Call(main, "tsmiExit_Click");
            Assert.True(main.IsDisposed);
            // A fresh Main is registered in FormPool.Main before it is shown, so that code
            // reaching the main window through the pool finds this one.
            Main next = new Main();
            FormPool.Main = next;
            next.Show();
            // The fourth of the four default pages, index 3, is the log tab.
            Dialogs.WaitFor(() => next.tabControl1.TabPages.Count == 4);
            next.tabControl1.SelectedIndex = 3;
            LogManager log = (LogManager)Tab(next, "日志查询");
            // The one-week query must list the exit just logged as its first row, with the event
            // text in column 1.
            Handler.Call(log, "lbl_SelectMoney_Oneweek_Click");
            ListView list = Handler.Field<ListView>(log, "listView1");
            Assert.True(Dialogs.WaitFor(() => list.Items.Count > 0));
            Assert.Equal("关闭软件", list.Items[0].SubItems[1].Text);
            Handler.Call(log, "lbl_SelectMoney_Today_Click");
            // A re-enabled query button marks the end of today's query; after that, exactly one
            // row is expected.
            Assert.True(Dialogs.WaitFor(() => Handler.Field<Button>(log, "btn_SelectLog").Enabled));
            Assert.Single(list.Items);
            next.Close();
        }

        [Fact]
        public void LogOutForgetsTheAccountAndGoesBackToTheLoginProgram()
        {
            Main main = StandIn.OpenMain();
            string remember = Path.Combine(Application.StartupPath, "remember");
            // A remembered account is written so the test can see that logout deletes the file.
            File.WriteAllText(remember, "10000");
            // The login program is killed beforehand, so a running copy afterwards proves that
            // logout started it.
            StandIn.Kill("LoginTORBETRO.exe");
            try
            {
                Handler.Call(main, "tsmiLogout_Click");
                Assert.True(main.IsDisposed);
                Assert.False(File.Exists(remember));
                Assert.True(Dialogs.WaitFor(() => StandIn.Processes("LoginTORBETRO.exe").Count > 0, 30));
            }
            finally
            {
                StandIn.Kill("LoginTORBETRO.exe");
            }
        }

        [Fact]
        public void ChatAccountsAreAddedChangedAndDeleted()
        {
            Main main = StandIn.OpenMain();
            using (Dialogs dialogs = new Dialogs())
            {
                main.tsmiWangWangGuanLi_Click(null, null);
                WangAccount wang = (WangAccount)Tab(main, "旺旺管理");
                ListView list = Handler.Field<ListView>(wang, "lvWangAccount");
                Handler.Field<Button>(wang, "btn_addWangAccount").PerformClick();
                // An add with an empty name and password is refused with a message, and no row is
                // added.
                Assert.True(Dialogs.WaitFor(() => dialogs.Saw("旺旺名和密码都不能为空")));

                Handler.Field<TextBox>(wang, "txtWangName").Text = "buyer1";
                Handler.Field<TextBox>(wang, "txtPassword").Text = "pw1";
                Handler.Field<Button>(wang, "btn_addWangAccount").PerformClick();
                // Column 1 holds the account name and column 2 its password.
                Assert.Equal(new[] { "buyer1", "pw1" }, new[] { list.Items[0].SubItems[1].Text, list.Items[0].SubItems[2].Text });

                Handler.Field<TextBox>(wang, "txtPassword").Text = "pw2";
                Handler.Field<Button>(wang, "btn_updateWangAccount").PerformClick();
                Assert.True(Dialogs.WaitFor(() => dialogs.Saw("修改成功")));
                Assert.Equal("pw2", list.Items[0].SubItems[2].Text);

                Handler.Call(wang, "tsmi_DeleteWangAccount_Click");
                // Delete, update menu and update button then run again on an empty list, with
                // nothing selected, and must not throw.
                Assert.Empty(list.Items);
                Handler.Call(wang, "tsmi_DeleteWangAccount_Click");
                Handler.Call(wang, "tsmi_updateWangAccount_Click");
                Handler.Field<Button>(wang, "btn_updateWangAccount").PerformClick();
                // A second call to the menu handler closes the tab, so no page with that caption
                // is left.
                main.tsmiWangWangGuanLi_Click(null, null);
                Assert.Null(Tab(main, "旺旺管理"));
            }
            main.Close();
        }

        [Fact]
        public void ClosingATabWhoseFormAsksToStayKeepsIt()
        {
            using (Form host = new Form())
            {
                MyControl.MyTabControl tabs = new MyControl.MyTabControl();
                host.Controls.Add(tabs);
                // A Tag of "true" is how the hosted form asks the tab control to keep it when its
                // tab is closed.
                Form kept = new Form { Tag = "true" };
                tabs.AddTab("kept", kept);
                host.Show();
                // The second child of the first header panel in flpTop is that tab's close label,
                // passed in as the sender.
                Handler.Call(tabs, "lblClose_Click", Handler.Field<FlowLayoutPanel>(tabs, "flpTop").Controls[0].Controls[1], EventArgs.Empty);
                Assert.False(kept.IsDisposed);
            }
        }

        [Fact]
        public void InviteShowsTheMessageThenCopiesItWithTheLink()
        {
            Main main = StandIn.OpenMain();
            using (Dialogs dialogs = new Dialogs())
            {
                Clipboard.Clear();
                Handler.Call(main, "tsmiInviteFriends_Click");
                Assert.True(dialogs.Saw("已复制到剪贴板"));
                // The copied invitation ends with a newline followed by the registration link,
                // which carries id=1.
                Assert.EndsWith("\nhttp://www.taskportal.example/register.aspx?id=1", Clipboard.GetText());
            }
            main.Close();
        }

        [Fact]
        public void CaptchaClosesOnItsOwnThreadAtZeroAndKeepsGoingAfterAFailedRefresh()
        {
            // As under a debugger: a control touched from another thread throws.
            bool check = Control.CheckForIllegalCrossThreadCalls;
            Control.CheckForIllegalCrossThreadCalls = true;
            // A count of 1 lets the countdown reach zero quickly.
            Captcha captcha = new Captcha(1);
            try
            {
                captcha.Show();
                DownloadDataCompletedEventArgs failed = null;
                WebClient client = new WebClient();
                client.DownloadDataCompleted += (s, e) => failed = e;
                // Nothing listens on port 1 of loopback, so the download completes with an error
                // result.
                client.DownloadDataAsync(new Uri("http://127.0.0.1:1/captcha.jpg"));
                Assert.True(Dialogs.WaitFor(() => failed != null));
                // The captcha gets the failed result and must keep counting down. With
                // cross-thread checks on, it has to close from its own thread without throwing.
                Handler.Call(captcha, "webClient_DownloadDataCompleted", client, failed);
                Assert.True(Dialogs.WaitFor(() => captcha.IsDisposed));
            }
            finally
            {
                // The global check flag is restored even on failure, so later tests are not
                // affected.
                Control.CheckForIllegalCrossThreadCalls = check;
                captcha.Dispose();
            }
        }

        [Fact]
        public void SearchAndRechargeTabsOpenCloseAndCheckTheirInput()
        {
            Main main = StandIn.OpenMain();
            using (Dialogs dialogs = new Dialogs())
            {
                main.tsmiSearchRank_Click(null, null);
                SearchRank rank = (SearchRank)Tab(main, "关键词排名查询");
                // The new tab is appended after the four default pages and selected.
                Assert.Equal(4, main.tabControl1.SelectedIndex);
                rank.btnSearch.PerformClick();
                Assert.True(Dialogs.WaitFor(() => dialogs.Saw("请输入关键词")));

                main.tsmishangxia_Click(null, null);
                Form putaway = Tab(main, "上下架时间查询");
                Button query = Handler.Field<Button>(putaway, "btn_SelectPutawayTime");
                query.PerformClick();
                Assert.True(Dialogs.WaitFor(() => dialogs.Saw("宝贝链接不得为空")));
                Handler.Field<TextBox>(putaway, "txt_ProductLink").Text = "not a link";
                query.PerformClick();
                // Plain text is rejected through lblMessage, not through a dialog.
                Assert.Equal("查询失败，请输入正确的网址", Handler.Field<Label>(putaway, "lblMessage").Text);
                Handler.Field<TextBox>(putaway, "txt_ProductLink").Text = "分享 http://item.taobao.com/item.htm?id=1";
                query.PerformClick();
                // A link with other text in front of it is rejected as well, and the button stays
                // enabled.
                Assert.Equal("查询失败，请输入正确的网址", Handler.Field<Label>(putaway, "lblMessage").Text);
                Assert.True(query.Enabled);
                Handler.Field<TextBox>(putaway, "txt_ProductLink").Text = "http://item.taobao.com/item.htm?id=1";
                query.PerformClick();
                // A bare item link starts the query, which disables the button while it runs.
                Assert.False(query.Enabled);

                Handler.Call(main, "tsmiDaoBiChongZhi_Click");
                Assert.IsType<WinRecharge>(Tab(main, "刀币充值"));
                // Clicking a second time closes the recharge tab. The two calls below close the
                // other tabs, leaving the four default pages.
                Handler.Call(main, "tsmiDaoBiChongZhi_Click");
                main.tsmishangxia_Click(null, null);
                main.tsmiSearchRank_Click(null, null);
                Assert.Equal(4, main.tabControl1.TabPages.Count);
            }
            main.Close();
        }
    }
}
