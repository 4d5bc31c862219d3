/*
 * Hosts the main window: a fixed-size form whose tab control holds child forms embedded as
 * borderless panels, with menu items that add or remove optional tabs, and a tray icon whose menu
 * hides or restores the window, toggles the browsing view, sets auto-start, logs out or exits.
 * Main_Load creates four permanent tabs. Optional tabs are appended at the end and later removed
 * by caption, so each caption must be unique and identical in its add and delete calls. Selecting
 * the second tab starts a background thread that, after a delay, clicks the task manager's search
 * button on the UI thread. Closing may ask for confirmation unless the Tag names a deliberate
 * exit, then disposes every embedded form.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using UI.BLL;
using UI.Lib;

namespace UI
{
    public class Main : Form
    {
        /// <summary>
        /// nowSelectedIndex and PreSelectedIndex are updated together in
        /// tabControl1_SelectedIndexChanged. PreSelectedIndex stays -1 until the first change, and
        /// DeleteTabPage uses it to go back to the earlier tab when the open one is removed.
        /// </summary>
        public int nowSelectedIndex = 0;
        public int PreSelectedIndex = -1;
        /// <summary>
        /// Holds only the most recent delayed-search thread; each new selection of tab 1 overwrites
        /// it, and Dispose passes it to ThreadPool.AbortThread.
        /// </summary>
        public Thread threadForSearch = null;
        //构造函数
        public Main()
        {
            this.InitializeComponent();
        }


        //向tabControl1添加Form并设置该Form的属性为无边界，以面板形式显示在tabPage1上
        private void AddTabPage(string text, Form form)
        {
            //Form->Panel
            form.TopLevel = false;
            form.Dock = DockStyle.Fill;
            // The form is shown before it is parented, and the new page is always appended, so
            // callers that want it on top select index Count - 1 afterwards.
            form.Show();
            form.FormBorderStyle = FormBorderStyle.None;
            //增加新的TabPage
            TabPage newTabPage = new TabPage(text) { BackColor = SystemColors.Control, Margin = new Padding(0), Padding = new Padding(0) };
            // Each page holds exactly one control, the embedded form, which DeleteTabPage, search
            // and SafeExit read back as Controls[0].
            newTabPage.Controls.Add(form);
            tabControl1.TabPages.Add(newTabPage);
        }
        /// <summary>
        /// Flips the check mark first and passes the new state to BLLCCleanerHelper.Change;
        /// Main_Load sets the initial mark from BLLCCleanerHelper.IsUseCc.
        /// </summary>
        private void CCleanerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CCleanerToolStripMenuItem.Checked = !this.CCleanerToolStripMenuItem.Checked;
            BLLCCleanerHelper.Change(this.CCleanerToolStripMenuItem.Checked);
        }

        /// <summary>
        /// Creates RunControl.txt in the startup folder only when it does not already exist.
        /// </summary>
        private void CheckFileEnvironment()
        {
            var dir = Application.StartupPath + "\\RunControl.txt";
            if (!File.Exists(dir))
            {
                File.Create(dir).Close();
            }
        }

        /// <summary>
        /// Disposes the embedded form of the first tab whose caption equals text, then removes that
        /// tab; when nothing matches, nothing happens. If the removed tab is selected and a
        /// previous selection is known, that tab is selected first. Example: the user moves from
        /// tab 2 to tab 4 and then closes tab 4, so tab 2 is selected and tab 4 is removed.
        /// </summary>
        private void DeleteTabPage(string text)
        {
            for (int j = 0; j < this.tabControl1.TabPages.Count; j++)
            {
                if (this.tabControl1.TabPages[j].Text == text)
                {
                    this.tabControl1.TabPages[j].Controls[0].Dispose();
                    if (j == this.nowSelectedIndex && this.PreSelectedIndex != -1)
                    {
                        this.tabControl1.SelectedIndex = this.PreSelectedIndex;
                    }
                    this.tabControl1.TabPages.RemoveAt(j);
                    return;
                }
            }
        }

        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own Program.mutex, so any exception
        /// is swallowed before both search threads are handed to ThreadPool.AbortThread and the
        /// designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                Program.mutex.ReleaseMutex();
            }
            catch (Exception)
            {
            }
            
            ThreadPool.AbortThread(this.threadForSearch);
            ThreadPool.AbortThread(ThreadPool.SetStartSearch);
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);

        }

        /// <summary>
        /// Runs at most once because FormPool.logined is checked and set. The modal DelayMsgBox
        /// blocks until it closes, then the Tag "Logined" lets Main_FormClosing skip its
        /// confirmation prompt.
        /// </summary>
        public void ExitBecauseLoginOther()
        {
            if (FormPool.logined == null)
            {
                FormPool.logined = new DelayMsgBox("您的账号已经登录，程序将退出",10);
                FormPool.logined.ShowDialog();
                FormPool.Main.Tag = "Logined";
                FormPool.Main.Close();
            }

        }

        /// <summary>
        /// Builds the menus, tray icon and tab control and wires their handlers. tsmiBrowseView and
        /// tsmiHideMainUI start with the string Tag "0", which their handlers read as the initial
        /// state, and tsmiLookScanner shares tsmiBrowseView_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(Main));
            this.lblLastIP = new Label();
            this.lblCurrentIP = new Label();
            this.menuStrip1 = new MenuStrip();
            this.tsmiUserManage = new ToolStripMenuItem();
            this.tsmiRefurbish = new ToolStripMenuItem();
            this.tsmiWangWangGuanLi = new ToolStripMenuItem();
            this.tsmiAmendPassword = new ToolStripMenuItem();
            this.tsmiUpdateConfigFile = new ToolStripMenuItem();
            this.tsmiSearch = new ToolStripMenuItem();
            this.tsmiSearchRank = new ToolStripMenuItem();
            this.tsmishangxia = new ToolStripMenuItem();
            this.tsmiRecharge = new ToolStripMenuItem();
            this.tsmiDaoBiChongZhi = new ToolStripMenuItem();
            this.tsmiGetTaskValue = new ToolStripMenuItem();
            this.tsmiInviteFriends = new ToolStripMenuItem();
            this.tsmiHelpAndCourse = new ToolStripMenuItem();
            this.tsmiSupplyOfGoods = new ToolStripMenuItem();
            this.tsmiBrowseView = new ToolStripMenuItem();
            this.cmsMain = new ContextMenuStrip(this.components);
            this.tsmiHideMainUI = new ToolStripMenuItem();
            this.tsmiLookScanner = new ToolStripMenuItem();
            this.tsmiStartFollowSystem = new ToolStripMenuItem();
            this.tsmiFollowSystem = new ToolStripMenuItem();
            this.tsmiNoFollowSystem = new ToolStripMenuItem();
            this.tsmiLogout = new ToolStripMenuItem();
            this.tsmiExit = new ToolStripMenuItem();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.tabControl1 = new TabControl();
            this.CCleanerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.cmsMain.SuspendLayout();
            base.SuspendLayout();
            this.lblLastIP.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblLastIP.AutoSize = true;
            this.lblLastIP.ForeColor = Color.Red;
            this.lblLastIP.Location = new Point(538, 31);
            this.lblLastIP.Name = "lblLastIP";
            this.lblLastIP.Size = new Size(0, 12);
            this.lblLastIP.TabIndex = 5;
            this.lblCurrentIP.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblCurrentIP.AutoSize = true;
            this.lblCurrentIP.ForeColor = Color.Red;
            this.lblCurrentIP.Location = new Point(700, 30);
            this.lblCurrentIP.Name = "lblCurrentIP";
            this.lblCurrentIP.Size = new Size(0, 12);
            this.lblCurrentIP.TabIndex = 6;
            this.menuStrip1.BackColor = SystemColors.Control;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.tsmiUserManage, this.tsmiSearch, this.tsmiRecharge, this.tsmiInviteFriends, this.tsmiHelpAndCourse, this.tsmiSupplyOfGoods, this.tsmiBrowseView });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new Padding(5, 1, 0, 1);
            this.menuStrip1.Size = new Size(855, 24);
            this.menuStrip1.TabIndex = 7;
            this.menuStrip1.Text = "menuStrip1";
            this.tsmiUserManage.DropDownItems.AddRange(new ToolStripItem[] { this.tsmiRefurbish, this.tsmiWangWangGuanLi, this.tsmiAmendPassword, this.tsmiUpdateConfigFile, this.CCleanerToolStripMenuItem });
            this.tsmiUserManage.Name = "tsmiUserManage";
            this.tsmiUserManage.Size = new Size(83, 22);
            this.tsmiUserManage.Text = "用户管理(T)";
            this.tsmiRefurbish.Name = "tsmiRefurbish";
            this.tsmiRefurbish.Size = new Size(152, 22);
            this.tsmiRefurbish.Text = "刷新信息";
            this.tsmiRefurbish.Click += new EventHandler(this.tsmiRefurbish_Click);
            this.tsmiWangWangGuanLi.Name = "tsmiWangWangGuanLi";
            this.tsmiWangWangGuanLi.Size = new Size(152, 22);
            this.tsmiWangWangGuanLi.Text = "旺旺管理";
            this.tsmiWangWangGuanLi.Click += new EventHandler(this.tsmiWangWangGuanLi_Click);
            this.tsmiAmendPassword.Name = "tsmiAmendPassword";
            this.tsmiAmendPassword.Size = new Size(152, 22);
            this.tsmiAmendPassword.Text = "修改密码";
            this.tsmiAmendPassword.Click += new EventHandler(this.tsmiAmendPassword_Click);
            this.tsmiUpdateConfigFile.Name = "tsmiUpdateConfigFile";
            this.tsmiUpdateConfigFile.Size = new Size(152, 22);
            this.tsmiUpdateConfigFile.Text = "更新配置";
            this.tsmiUpdateConfigFile.Click += new EventHandler(this.tsmiUpdateConfigFile_Click);
            this.tsmiSearch.DropDownItems.AddRange(new ToolStripItem[] { this.tsmiSearchRank, this.tsmishangxia });
            this.tsmiSearch.Name = "tsmiSearch";
            this.tsmiSearch.Size = new Size(83, 22);
            this.tsmiSearch.Text = "查询工具(C)";
            this.tsmiSearchRank.Name = "tsmiSearchRank";
            this.tsmiSearchRank.Size = new Size(154, 22);
            this.tsmiSearchRank.Text = "关键词排名查询";
            this.tsmiSearchRank.Click += new EventHandler(this.tsmiSearchRank_Click);
            this.tsmishangxia.Name = "tsmishangxia";
            this.tsmishangxia.Size = new Size(154, 22);
            this.tsmishangxia.Text = "上下架时间查询";
            this.tsmishangxia.Click += new EventHandler(this.tsmishangxia_Click);
            this.tsmiRecharge.DropDownItems.AddRange(new ToolStripItem[] { this.tsmiDaoBiChongZhi, this.tsmiGetTaskValue });
            this.tsmiRecharge.Name = "tsmiRecharge";
            this.tsmiRecharge.Size = new Size(89, 22);
            this.tsmiRecharge.Text = "充值/奖励(U)";
            this.tsmiRecharge.Click += new EventHandler(this.tsmiRecharge_Click);
            this.tsmiDaoBiChongZhi.Name = "tsmiDaoBiChongZhi";
            this.tsmiDaoBiChongZhi.Size = new Size(152, 22);
            this.tsmiDaoBiChongZhi.Text = "刀币充值";
            this.tsmiDaoBiChongZhi.Click += new EventHandler(this.tsmiDaoBiChongZhi_Click);
            this.tsmiGetTaskValue.Name = "tsmiGetTaskValue";
            this.tsmiGetTaskValue.Size = new Size(152, 22);
            this.tsmiGetTaskValue.Text = "领取奖励";
            this.tsmiGetTaskValue.Click += new EventHandler(this.tsmiGetTaskValue_Click);
            this.tsmiInviteFriends.Name = "tsmiInviteFriends";
            this.tsmiInviteFriends.Size = new Size(83, 22);
            this.tsmiInviteFriends.Text = "邀请好友(V)";
            this.tsmiInviteFriends.Click += new EventHandler(this.tsmiInviteFriends_Click);
            this.tsmiHelpAndCourse.Name = "tsmiHelpAndCourse";
            this.tsmiHelpAndCourse.Size = new Size(89, 22);
            this.tsmiHelpAndCourse.Text = "帮助/教程(W)";
            this.tsmiHelpAndCourse.Click += new EventHandler(this.tsmiHelpAndCourse_Click);
            this.tsmiBrowseView.Name = "tsmiBrowseView";
            this.tsmiBrowseView.Size = new Size(107, 22);
            this.tsmiBrowseView.Tag = "0";
            this.tsmiBrowseView.Text = "显示浏览界面(Z)";
            this.tsmiBrowseView.Click += new EventHandler(this.tsmiBrowseView_Click);
            this.cmsMain.Items.AddRange(new ToolStripItem[] { this.tsmiHideMainUI, this.tsmiLookScanner, this.tsmiStartFollowSystem, this.tsmiLogout, this.tsmiExit });
            this.cmsMain.Name = "cmsMain";
            this.cmsMain.Size = new Size(143, 114);
            this.tsmiHideMainUI.Name = "tsmiHideMainUI";
            this.tsmiHideMainUI.Size = new Size(142, 22);
            this.tsmiHideMainUI.Tag = "0";
            this.tsmiHideMainUI.Text = "隐藏主界面";
            this.tsmiHideMainUI.Click += new EventHandler(this.tsmiHideMainUI_Click);
            this.tsmiLookScanner.Enabled = false;
            this.tsmiLookScanner.Name = "tsmiLookScanner";
            this.tsmiLookScanner.Size = new Size(142, 22);
            this.tsmiLookScanner.Text = "查看浏览界面";
            this.tsmiLookScanner.Click += new EventHandler(this.tsmiBrowseView_Click);
            this.tsmiStartFollowSystem.DropDownItems.AddRange(new ToolStripItem[] { this.tsmiFollowSystem, this.tsmiNoFollowSystem });
            this.tsmiStartFollowSystem.Name = "tsmiStartFollowSystem";
            this.tsmiStartFollowSystem.Size = new Size(142, 22);
            this.tsmiStartFollowSystem.Text = "开机启动";
            this.tsmiStartFollowSystem.DropDownOpening += new EventHandler(this.tsmiStartFollowSystem_DropDownOpening);
            this.tsmiFollowSystem.Name = "tsmiFollowSystem";
            this.tsmiFollowSystem.Size = new Size(142, 22);
            this.tsmiFollowSystem.Text = "跟谁系统启动";
            this.tsmiFollowSystem.Click += new EventHandler(this.tsmiFollowSystem_Click);
            this.tsmiNoFollowSystem.Name = "tsmiNoFollowSystem";
            this.tsmiNoFollowSystem.Size = new Size(142, 22);
            this.tsmiNoFollowSystem.Text = "不随系统启动";
            this.tsmiNoFollowSystem.Click += new EventHandler(this.tsmiNoFollowSystem_Click);
            this.tsmiLogout.Name = "tsmiLogout";
            this.tsmiLogout.Size = new Size(142, 22);
            this.tsmiLogout.Text = "注销账户";
            this.tsmiLogout.Click += new EventHandler(this.tsmiLogout_Click);
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new Size(142, 22);
            this.tsmiExit.Text = "退出";
            this.tsmiExit.Click += new EventHandler(this.tsmiExit_Click);
            this.notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
            this.notifyIcon1.BalloonTipText = "界面已缩小到托盘，按F8或双击打开";
            this.notifyIcon1.BalloonTipTitle = "隐藏提示";
            this.notifyIcon1.ContextMenuStrip = this.cmsMain;
            this.notifyIcon1.Icon = (Icon)manager.GetObject("notifyIcon1.Icon");
            this.notifyIcon1.Text = "按F8或双击我打开主界面";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new EventHandler(this.notifyIcon1_DoubleClick);
            this.tabControl1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            this.tabControl1.Location = new Point(0, 24);
            this.tabControl1.Margin = new Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(858, 544);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.KeyDown += new KeyEventHandler(this.tabControl1_KeyDown);
            this.tabControl1.MouseDoubleClick += new MouseEventHandler(this.tabControl1_MouseDoubleClick);
            this.CCleanerToolStripMenuItem.Name = "CCleanerToolStripMenuItem";
            this.CCleanerToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.CCleanerToolStripMenuItem.Text = "启用CCleaner";
            this.CCleanerToolStripMenuItem.Click += new System.EventHandler(this.CCleanerToolStripMenuItem_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            base.ClientSize = new Size(855, 564);
            base.Controls.Add(this.lblCurrentIP);
            base.Controls.Add(this.lblLastIP);
            base.Controls.Add(this.tabControl1);
            base.Controls.Add(this.menuStrip1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon)manager.GetObject("$this.Icon");
            base.MainMenuStrip = this.menuStrip1;
            base.MaximizeBox = false;
            base.Name = "Main";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.FormClosing += new FormClosingEventHandler(this.Main_FormClosing);
            base.Load += new EventHandler(this.Main_Load);
            base.Resize += new EventHandler(this.Main_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.cmsMain.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Returns the index of the first tab whose caption exactly equals text, or -1 when none
        /// does.
        /// </summary>
        private int IsExist(string text)
        {
            for (int j = 0; j < this.tabControl1.TabPages.Count; j++)
            {
                if (this.tabControl1.TabPages[j].Text == text)
                {
                    return j;
                }
            }
            return -1;
        }

        /// <summary>
        /// A true result from ProcessMessageHelper.Post("1") is taken to mean browsing is in
        /// progress, and only then may the user be asked to confirm. Choosing No cancels the close.
        /// Otherwise, or after Yes, the close is logged and the embedded forms are disposed.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ProcessMessageHelper.Post("1"))
            {
                var tag = this.Tag.S();
                // An empty tag means an ordinary close. The four named tags mark exits that the
                // program starts itself, and Logined and Logout are set in this file.
                if (tag.Length==0)
                {
                    if ( MessageBox.Show("是否确认要退出软件中断浏览，将得不到任务刀币", "警告-正在浏览商品", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else  if (tag != "UpdateSoftware"&& tag != "Logined" && tag != "Logout" && tag!="Account")
                {
                   
                        if (MessageBox.Show("是否确认要退出软件中断浏览，将得不到任务刀币", "警告-正在浏览商品", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    
                }
            }
            WorkLog.Save("关闭软件");
            this.SafeExit();
        }

        /// <summary>
        /// Runs BLLVersion.Initial first and shows the browsing view at once for two hard-coded
        /// session numbers. It then adds the fixed tabs in order: index 0 is the publish form and
        /// index 1 is the task manager, which search and tabControl1_SelectedIndexChanged depend
        /// on.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            new BLLVersion().Initial();
            if (MySession.QQNumber == "10000001" || MySession.QQNumber == "10000002")
            {
                this.tsmiBrowseView_Click(null, null);
            }
            FormPool.PublishTaskForm = new PublishTask();
            this.AddTabPage("主界面", FormPool.PublishTaskForm);
            //导入"任务管理"选项卡
            FormPool.TaskManage = new TaskManage();
            this.AddTabPage("任务管理", FormPool.TaskManage);
            this.AddTabPage("刀币明细查询", new MoneyManager());
            this.AddTabPage("日志查询", new LogManager());
            this.tabControl1.SelectedIndex = 0;
            // The helper must be loaded before its IsUseCc flag is copied to the menu check.
            BLLCCleanerHelper.Load();
            this.CCleanerToolStripMenuItem.Checked = BLLCCleanerHelper.IsUseCc;
        }
        /// <summary>
        /// Minimizing while visible gives the tray item its "show" caption and Tag 1, shows the
        /// balloon for 3000 ms and removes the taskbar button. Any other resize restores Tag 0, the
        /// "hide" caption and the taskbar button.
        /// </summary>
        private void Main_Resize(object sender, EventArgs e)
        {
            if ((base.WindowState == FormWindowState.Minimized) && this.Visible)
            {

                this.tsmiHideMainUI.Text = "显示主界面";
                this.tsmiHideMainUI.Tag = 1;
                this.notifyIcon1.ShowBalloonTip(3000);
                this.ShowInTaskbar = false;
            }
            else
            {
                this.tsmiHideMainUI.Tag = 0;
                this.tsmiHideMainUI.Text = "隐藏主界面";
                base.ShowInTaskbar = true;
            }
        }

        /// <summary>
        /// Toggles between minimized and normal; Main_Resize then updates the tray caption and the
        /// taskbar button.
        /// </summary>
        public void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            if (base.WindowState == FormWindowState.Minimized)
            {
                base.WindowState = FormWindowState.Normal;
                base.Activate();
                base.Focus();
            }
            else
            {
                base.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Disposes each tab's embedded form. A page whose first control is not a Form gives null,
        /// and the resulting exception is caught like any dispose failure, so the remaining pages
        /// are still processed.
        /// </summary>
        public void SafeExit()
        {
            foreach (TabPage page in this.tabControl1.TabPages)
            {
                Form form = page.Controls[0] as Form;
                try
                {
                    form.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs on threadForSearch. After sleeping two seconds it goes onto the window's own thread
        /// through Invoke, re-checks there that tab 1 is still selected and that
        /// BLLSearchTaskConfigList.isSearching is false, then clicks the task manager's btnSearch.
        /// </summary>
        private  void search()
        {
            Thread.Sleep(2000);
            this.Invoke(new MethodInvoker(delegate
            {
                if (this.tabControl1.SelectedIndex == 1 && !BLLSearchTaskConfigList.isSearching)
                {
                    // Invoke on btnSearch runs taskManage_Invoke with the button as its single
                    // argument.
                    TaskManage manage = this.tabControl1.TabPages[1].Controls[0] as TaskManage;
                    manage.btnSearch.Invoke(new DelControl(taskManage_Invoke), manage.btnSearch);
                }
            }));
        }

        /// <summary>
        /// Does nothing when id equals MySession.LoginID. An id of 0 shows the offline message, any
        /// other mismatching id the logged-in-elsewhere message; either then exits.
        /// </summary>
        public void ShowMessageBox(long id)
        {
            if (id != MySession.LoginID)
            {
                if (id == 0)
                {
                    MessageBox.Show("您的账号已经离线，请重新登录");
                    Application.Exit();
                    return;
                }
                MessageBox.Show("您的账号已经在其他地方登陆");
                Application.Exit();
            }
        }

        /// <summary>
        /// The [ key pressed with Shift and Alt while the tab control has focus calls
        /// BLLVersion.InitialLocalVersion.
        /// </summary>
        private void tabControl1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.OemOpenBrackets && e.Shift && e.Alt)
            {
                new BLLVersion().InitialLocalVersion();
            }
        }

        private void tabControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Records the previous and current index before acting. Every switch to tab 1 clears
        /// isSearching and starts a fresh search thread.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.PreSelectedIndex = this.nowSelectedIndex;
            this.nowSelectedIndex = this.tabControl1.SelectedIndex;
            if (this.tabControl1.SelectedIndex == 1)
            {

                BLLSearchTaskConfigList.isSearching =false;
                this.threadForSearch = new Thread(search);
                this.threadForSearch.Start();
            }
        }

        private void tabPage_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        private void tabPage1_DoubleClick(object sender, EventArgs e)
        {
        }

        private void tabPage1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Target of the Invoke in search. c must be a Button, because the cast result is used
        /// directly.
        /// </summary>
        private void taskManage_Invoke(Control c)
        {
            (c as Button).PerformClick();
        }

        private void tsmiAmendPassword_Click(object sender, EventArgs e)
        {
            new ChangePassword().ShowDialog();
        }

        /// <summary>
        /// Tag.ToString() returns "0" for both the designer's string and the int 0 set later, so
        /// either form means hidden. The menu-bar and tray items are kept in step, and the new
        /// state is sent as "Visible=true" or "Visible=false". Main_Load calls this with null
        /// arguments, which are unused.
        /// </summary>
        private void tsmiBrowseView_Click(object sender, EventArgs e)
        {
            if (this.tsmiBrowseView.Tag.ToString() == "0")
            {
                this.tsmiBrowseView.Tag = 1;
                this.tsmiBrowseView.Text = "隐藏浏览界面(Z)";
                this.tsmiLookScanner.Tag = 1;
                this.tsmiLookScanner.Text = "隐藏浏览界面";
                ProcessMessageHelper.Post("Visible=true");
            }
            else
            {
                this.tsmiBrowseView.Tag = 0;
                this.tsmiBrowseView.Text = "显示浏览界面(Z)";
                this.tsmiLookScanner.Tag = 0;
                this.tsmiLookScanner.Text = "显示浏览界面";
                ProcessMessageHelper.Post("Visible=false");
            }
        }

        /// <summary>
        /// The check mark records whether the tab is open: unchecked adds a new WinRecharge tab at
        /// the end and selects it, and checked removes it by caption.
        /// </summary>
        private void tsmiDaoBiChongZhi_Click(object sender, EventArgs e)
        {
            if (!this.tsmiDaoBiChongZhi.Checked)
            {
                this.tsmiDaoBiChongZhi.Checked = true;
                this.AddTabPage("刀币充值", new WinRecharge());
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.Count - 1;
            }
            else
            {
                this.tsmiDaoBiChongZhi.Checked = false;
                this.DeleteTabPage("刀币充值");
            }
        }

        /// <summary>
        /// Goes through Main_FormClosing like any other close, so the browsing confirmation still
        /// applies.
        /// </summary>
        private void tsmiExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Failures are ignored; the check marks are refreshed from StartupHelper.IsExist only when
        /// the submenu next opens.
        /// </summary>
        private void tsmiFollowSystem_Click(object sender, EventArgs e)
        {
            try
            {
                new StartupHelper().SetStart();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The item is disabled before BLLGetAward.Go starts on its own thread, so a second claim
        /// cannot begin from this menu; the field is public, so other code can enable it again.
        /// </summary>
        private void tsmiGetTaskValue_Click(object sender, EventArgs e)
        {
            this.tsmiGetTaskValue.Enabled = false;
            new Thread(new BLLGetAward().Go).Start();
        }

        /// <summary>
        /// Opens the help page with the system's default handler for the address.
        /// </summary>
        private void tsmiHelpAndCourse_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.taskportal.example/jieshao.aspx");
        }

        /// <summary>
        /// Tag 0 means the window is shown, so the click minimizes it, and Main_Resize then sets
        /// Tag 1. Convert.ToInt32 accepts both the designer's string "0" and the int tags set
        /// later.
        /// </summary>
        private void tsmiHideMainUI_Click(object sender, EventArgs e)
        {
            if (Convert.ToInt32(this.tsmiHideMainUI.Tag) == 0)
            {
                base.WindowState = FormWindowState.Minimized;
            }
            else
            {
                base.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Builds the link from MySession.CustomerID and shows the message modally. Only after the
        /// dialog closes is the clipboard cleared and filled with the message, a newline and the
        /// link.
        /// </summary>
        private void tsmiInviteFriends_Click(object sender, EventArgs e)
        {
            string link = "http://www.taskportal.example/register.aspx?id=" + MySession.CustomerID;
            string text = "\n       千人斩注册邀请链接已成功生成，邀请人和被邀请人共同赠送500刀币\n本邀请链接长期有效，邀请您的朋友注册使用，双方赠送500刀币，系统自动发放\n（点击确定【自动复制】到剪贴板，发送给你的朋友，QQ，微信，贴吧，论坛，微博等）";
            MsgBox box = new MsgBox(text, "已复制到剪贴板，Ctrl+V 黏贴发送给你的朋友");
            box.ShowDialog();
            Clipboard.Clear();
            Clipboard.SetDataObject(text + "\n" + link);
        }

        /// <summary>
        /// File.Delete does not throw when the file is absent, so a missing remember file still
        /// lets logout go on. The "Logout" tag skips the close prompt before UI.exe is started
        /// again from the startup folder. Any exception skips the remaining steps.
        /// </summary>
        private void tsmiLogout_Click(object sender, EventArgs e)
        {
            string path = Application.StartupPath + @"\remember";
            try
            {
                File.Delete(path);
                this.Tag = "Logout";
                base.Close();
                Process.Start(Application.StartupPath + @"\UI.exe");
            }
            catch(Exception)
            {
                
            }
        }

        private void tsmiNoFollowSystem_Click(object sender, EventArgs e)
        {
            try
            {
                new StartupHelper().DelStart();
            }
            catch (Exception)
            {
                
            }
        }

        private void tsmiRecharge_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs BLLRefreshTimer.Go on a new thread so the refresh does not block the UI.
        /// </summary>
        private void tsmiRefurbish_Click(object sender, EventArgs e)
        {
            new Thread(BLLRefreshTimer.Go).Start();
        }

        private void tsmiSearch_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same open/close toggle as tsmiDaoBiChongZhi_Click, keyed on the keyword-ranking caption.
        /// </summary>
        public void tsmiSearchRank_Click(object sender, EventArgs e)
        {
            if (this.tsmiSearchRank.Checked)
            {
                this.tsmiSearchRank.Checked = false;
                this.DeleteTabPage("关键词排名查询");
            }
            else
            {
                this.tsmiSearchRank.Checked = true;
                this.AddTabPage("关键词排名查询", new SearchRank());
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.Count - 1;
            }
        }

        /// <summary>
        /// Same toggle pattern, keyed on the listing-time caption.
        /// </summary>
        public void tsmishangxia_Click(object sender, EventArgs e)
        {
            if (this.tsmishangxia.Checked)
            {
                this.tsmishangxia.Checked = false;
                this.DeleteTabPage("上下架时间查询");
            }
            else
            {
                this.tsmishangxia.Checked = true;
                this.AddTabPage("上下架时间查询", new SelectPutawayTime());
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.Count - 1;
            }
        }

        /// <summary>
        /// Sets the two exclusive check marks from StartupHelper.IsExist each time the submenu
        /// opens; if that check throws, the marks keep their previous state.
        /// </summary>
        private void tsmiStartFollowSystem_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                if (StartupHelper.IsExist())
                {
                    this.tsmiFollowSystem.Checked = true;
                    this.tsmiNoFollowSystem.Checked = false;
                }
                else
                {
                    this.tsmiFollowSystem.Checked = false;
                    this.tsmiNoFollowSystem.Checked = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Download must come before MyRead so the freshly fetched file is read. A failure in
        /// either step shows the same network message.
        /// </summary>
        private void tsmiUpdateConfigFile_Click(object sender, EventArgs e)
        {
            try
            {
                ConfigFile.Download();
                ConfigFile.MyRead();
                MessageBox.Show("更新配置文件成功");
            }
            catch (Exception)
            {

                MessageBox.Show("更新配置文件失败，请检查网络连接");
            }

        }

        /// <summary>
        /// Same toggle pattern, keyed on the account-management caption.
        /// </summary>
        public void tsmiWangWangGuanLi_Click(object sender, EventArgs e)
        {
            if (this.tsmiWangWangGuanLi.Checked)
            {
                this.tsmiWangWangGuanLi.Checked = false;
                this.DeleteTabPage("旺旺管理");
            }
            else
            {
                this.tsmiWangWangGuanLi.Checked = true;
                this.AddTabPage("旺旺管理", new WangAccount());
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.Count - 1;
            }
        }

        /// <summary>
        /// Public so that other code can write to it; with AutoSize and no text set in this file,
        /// it takes no space until text is assigned.
        /// </summary>
        public Label lblCurrentIP;

        public Label lblLastIP;

        public MenuStrip menuStrip1;

        private NotifyIcon notifyIcon1;
        /// <summary>
        /// Public so that other code can reach the tabs; indexes 0 and 1 always hold the fixed
        /// publish and task-manager forms.
        /// </summary>
        public TabControl tabControl1;
        public ToolStripMenuItem tsmiAmendPassword;
        public ToolStripMenuItem tsmiBrowseView;
        private ToolStripMenuItem tsmiDaoBiChongZhi;
        private ToolStripMenuItem tsmiExit;
        private ToolStripMenuItem tsmiFollowSystem;
        public ToolStripMenuItem tsmiGetTaskValue;
        private ToolStripMenuItem tsmiHelpAndCourse;
        private ToolStripMenuItem tsmiHideMainUI;
        private ToolStripMenuItem tsmiInviteFriends;
        private ToolStripMenuItem tsmiLogout;
        public ToolStripMenuItem tsmiLookScanner;
        private ToolStripMenuItem tsmiNoFollowSystem;
        private ToolStripMenuItem tsmiRecharge;
        public ToolStripMenuItem tsmiRefurbish;
        public ToolStripMenuItem tsmiSearch;
        private ToolStripMenuItem tsmiSearchRank;
        private ToolStripMenuItem tsmishangxia;
        private ToolStripMenuItem tsmiStartFollowSystem;
        private ToolStripMenuItem tsmiSupplyOfGoods;
        public ToolStripMenuItem tsmiUpdateConfigFile;
        private ToolStripMenuItem tsmiUserManage;
        private ToolStripMenuItem tsmiWangWangGuanLi;
        /// <summary>
        /// Owns the tray icon and context menu and is disposed in Dispose(bool).
        /// </summary>
        private IContainer components = null;
        private ToolStripMenuItem CCleanerToolStripMenuItem;
        private ContextMenuStrip cmsMain;
    }
}
