/*
 * Shows a server-hosted login page in a WebBrowser and drives it from code. When the form is
 * shown, the decrypted server list is timed and the fastest host's login.aspx is loaded. A page
 * that loads without error text gets click handlers, saved credentials and a thread that checks
 * for a newer updater. Worker threads reach page elements through GetElementByID and
 * GetElementByTagName, which marshal onto the browser's thread. SoftUpdate reads server and
 * mostSpeedIndex through Program.WinLogin, so Login_Shown must have finished first.
 */
using CCWin;
using LoginTORBETRO.BLL;
using LoginTORBETRO.Lib;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace LoginTORBETRO
{
    public class Login : Form
    {
        private CheckBox cbRememberPassword;
        private IContainer components = null;
        private Thread checkUpdateThread;
        /// <summary>
        /// Counts pages that showed the error text; after two, DocumentCompleted does nothing more.
        /// </summary>
        private int failedLoads = 0;
        private Thread loadDataThread;
        public string loginName;
        private Thread loginThread;
        public string password;
        public string[] server;
        private WebBrowser webBrowser1;
        /// <summary>
        /// Stays -1 until Login_Shown has timed the servers; indexing server with it before then
        /// throws.
        /// </summary>
        public int mostSpeedIndex = -1;

        public Login()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Checking auto-login also checks remember-password; unchecking it leaves that box as it
        /// is.
        /// </summary>
        private void cbAutoLogin_Click(object sender, HtmlElementEventArgs e)
        {
            if (GetElementByID("cbAutoLogin").GetAttribute("checked") == "True")
            {
                GetElementByID("cbRember").SetAttribute("checked", "true");
            }
        }

        /// <summary>
        /// Runs on checkUpdateThread, so every change to the page goes through Invoke. While the
        /// button reads 检查新版本, heLogin_Click ignores clicks, since it starts a login only on the
        /// exact label 登录.
        /// </summary>
        private void CheckUpdate()
        {
            try
            {
                new KillProcess().Go();
                HtmlElement button = GetElementByTagName("button");
                this.Invoke(new DelegateVoid(() => button.InnerHtml = "检查新版本"));
                
                if (Login.checkUpdateLoad())
                {
                    Environment.Exit(0);
                    return;
                }
                this.Invoke(new DelegateVoid(() =>
                {
                    // Restoring this label is what lets heLogin_Click start a login;
                    // JudgeAutoLogin may then click the button itself.
                    button.InnerHtml = "登录";
                    button.Style = "color:#fff";
                    JudgeAutoLogin();
                }));
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message+ exception.StackTrace);
            }
        }

        /// <summary>
        /// Compares the running executable's assembly version with the version the server publishes
        /// for "update", and starts torbetro.Update.exe when the server's is newer. Returns true
        /// only when that process was started; any exception shows its message and stack trace in
        /// two boxes and returns false, so CheckUpdate goes on to login.
        /// </summary>
        public static bool checkUpdateLoad()
        {
            bool updateStarted = false;
            SoftUpdate update = new SoftUpdate(Application.ExecutablePath, "update");
            try
            {
                if (update.IsUpdate)
                {
                    // The working directory is the startup path with each "program" removed, e.g.
                    // C:\app\program becomes C:\app\; Replace is case-sensitive.
                    Process process = new Process
                    {
                        StartInfo =
                        {
                            FileName=  "torbetro.Update.exe",
                            WorkingDirectory = Application.StartupPath.Replace("program", ""),
                             CreateNoWindow = true
                        }
                    };
                    process.Start();
                    updateStarted = true;
                }
            }
            catch (Exception exception)
            {
                MessageBoxEx.Show(exception.Message);
                MessageBoxEx.Show(exception.StackTrace);
                updateStarted = false;
            }
            return updateStarted;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Releases the mutex Main took; the empty catch absorbs the exception ReleaseMutex
                // throws when the calling thread does not own it.
                Program.mutex.ReleaseMutex();
            }
            catch (Exception)
            {
            }
            if ((this.checkUpdateThread != null) && (this.checkUpdateThread.ThreadState != System.Threading.ThreadState.Aborted))
            {
                this.checkUpdateThread.Abort();
            }
            if ((this.loadDataThread != null) && (this.loadDataThread.ThreadState != System.Threading.ThreadState.Aborted))
            {
                this.loadDataThread.Abort();
            }
            if ((this.loginThread != null) && (this.loginThread.ThreadState != System.Threading.ThreadState.Aborted))
            {
                this.loginThread.Abort();
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Callable from any thread: Invoke runs the lookup on the browser's thread and blocks
        /// until it returns. The result is null when the page has no element with that id.
        /// </summary>
        public HtmlElement GetElementByID(string id)
        {
            DelHEStr method = new DelHEStr(this.GetElementByID_Invoke);
            return (this.webBrowser1.Invoke(method, new object[] { id }) as HtmlElement);
        }

        private HtmlElement GetElementByID_Invoke(string id)
        {
            return this.webBrowser1.Document.GetElementById(id);
        }

        /// <summary>
        /// Returns the first element with the tag; the page's first button is the login button
        /// throughout this class.
        /// </summary>
        public HtmlElement GetElementByTagName(string tagName)
        {
            DelHEStr method = new DelHEStr(this.GetElementByTagName_Invoke);
            return (this.webBrowser1.Invoke(method, new object[] { tagName }) as HtmlElement);
        }

        private HtmlElement GetElementByTagName_Invoke(string tagName)
        {
            return this.webBrowser1.Document.GetElementsByTagName(tagName)[0];
        }

        private void heLogin_Click(object sender, HtmlElementEventArgs e)
        {
            this.loginName = GetElementByID("txtLoginName").GetAttribute("value").Replace("@qq.com", "");
            this.password = GetElementByID("txtLoginPassword").GetAttribute("value");
            HtmlElement button = this.GetElementByTagName("button");
            //登录
            if ((this.loginName.Length != 0) && ((this.password.Length != 0) && (button.InnerHtml == "登录")))
            {
                // With the label no longer 登录, further clicks are ignored while the login thread
                // runs.
                button.Style = "color:yellow";
                button.InnerHtml = "登录中...";
                this.loginThread = new Thread(new BLLLogin().Go);
                loginThread.Start();
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Login));
            this.cbRememberPassword = new System.Windows.Forms.CheckBox();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // cbRememberPassword
            // 
            this.cbRememberPassword.AutoSize = true;
            this.cbRememberPassword.BackColor = System.Drawing.Color.Transparent;
            this.cbRememberPassword.Checked = true;
            this.cbRememberPassword.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRememberPassword.Location = new System.Drawing.Point(7, 138);
            this.cbRememberPassword.Name = "cbRememberPassword";
            this.cbRememberPassword.Size = new System.Drawing.Size(72, 16);
            this.cbRememberPassword.TabIndex = 2;
            this.cbRememberPassword.Text = "记住密码";
            this.cbRememberPassword.UseVisualStyleBackColor = false;
            this.cbRememberPassword.Visible = false;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(17, 14);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(301, 238);
            this.webBrowser1.TabIndex = 6;
            this.webBrowser1.Url = new System.Uri("", System.UriKind.Relative);
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // Login
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(301, 238);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.cbRememberPassword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Login";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Login_Load);
            this.Shown += new System.EventHandler(this.Login_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Returns the trimmed HTML of the version element, or "" when it is missing, empty, or its
        /// text after the last '/' equals OldVersion. With "files/1.2.3", OldVersion "1.2.3" gives
        /// "" and "1.2.2" gives "files/1.2.3"; with no '/', LastIndexOf gives -1 and the whole text
        /// is compared.
        /// </summary>
        private string Judge(string OldVersion)
        {
            HtmlElement version = this.GetElementByID("version");
            if (version == null)
            {
                return "";
            }
            if (version.InnerHtml == null)
            {
                return "";
            }
            string innerHtml = version.InnerHtml.Trim();
            if (innerHtml.Length == 0)
            {
                return "";
            }
            if (innerHtml.Substring(innerHtml.LastIndexOf("/") + 1) == OldVersion)
            {
                return "";
            }
            return innerHtml;
        }

        private void JudgeAutoLogin()
        {
            // Called inside Invoke from CheckUpdate. Clicking the button raises heLogin_Click,
            // which logs in with whatever the fields hold.
            if (bool.Parse(GetElementByID("cbAutoLogin").GetAttribute("checked")))
            {
                GetElementByTagName("button").InvokeMember("click");
            }
            else
            {
                string[] commandLineArgs = Environment.GetCommandLineArgs();
                // Index 0 is the program itself, so a restart is flagged by the first real
                // argument beginning with "restart".
                if ((commandLineArgs.Length > 1) && commandLineArgs[1].StartsWith("restart", StringComparison.Ordinal))
                {
                    // UI.exe hands the password on over standard input, out of the command line.
                    string restartPassword = Console.In.ReadLine();
                    // An empty or missing line keeps the password that loadData filled in.
                    if (!string.IsNullOrEmpty(restartPassword))
                    {
                        GetElementByID("txtLoginPassword").SetAttribute("value", restartPassword);
                    }
                    GetElementByTagName("button").InvokeMember("click");
                    
                }
            }
        }

        private void lblForgetPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(server[mostSpeedIndex] + "forget-password.aspx");
        }

        private void lblRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(server[mostSpeedIndex] + "register.aspx");
        }

        private void loadData()
        {
            // The remember file holds up to four lines: login name, protected password in Base64,
            // remember flag, auto-login flag. Each line is read only when the ones before it
            // exist.
            string path = Application.StartupPath + @"\remember";
            if (File.Exists(path))
            {
                FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader reader = new StreamReader(stream);
                string line = reader.ReadLine();
                if (line != null)
                {
                    this.GetElementByID("txtLoginName").SetAttribute("value", line);
                    line = reader.ReadLine();
                    // Base64 never contains '-', so a line with one is taken as no password and
                    // left undecoded.
                    if ((line != null) && !line.Contains("-"))
                    {
                        try
                        {
                            // DataProtectionScope.CurrentUser means only the same Windows user can
                            // unprotect the bytes; data protected by anyone else throws
                            // CryptographicException.
                            this.GetElementByID("txtLoginPassword").SetAttribute("value", Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(line), null, DataProtectionScope.CurrentUser)));
                        }
                        catch (Exception e) when (e is FormatException || e is CryptographicException)
                        {
                            // No password kept, or one kept as plain text before: it is typed again.
                        }
                        line = reader.ReadLine();
                        if (line != null)
                        {
                            // "False" clears the remember box by emptying checked; bool.Parse
                            // throws on any text other than true or false.
                            if (!bool.Parse(line))
                            {
                                this.GetElementByID("cbRember").SetAttribute("checked", "");
                            }
                            line = reader.ReadLine();
                            if ((line != null) && bool.Parse(line))
                            {
                                this.GetElementByID("cbAutoLogin").SetAttribute("checked", "true");
                            }
                        }
                    }
                }
                reader.Close();
                reader.Dispose();
                stream.Close();
                stream.Dispose();
            }
        }

        private void Login_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs once the form is first shown. The configured address returns an encrypted
        /// comma-separated host list, which PasswordHelper decrypts. Each host is timed with
        /// BLLGetServerNetworkSpeed and the lowest time wins, ties keeping the earlier host: times
        /// 120, 80, 80 choose index 1.
        /// </summary>
        private void Login_Shown(object sender, EventArgs e)
        {
            try
            {
                this.server = new PasswordHelper().Decrypt(Http.Get(Properties.Settings.Default.ConfigAddress)).Split(new char[] { ',' });
                int fastestTime = BLLGetServerNetworkSpeed.Go(this.server[0]);
                this.mostSpeedIndex = 0;
                for (int i = 1; i < this.server.Length; i++)
                {
                    int time = BLLGetServerNetworkSpeed.Go(this.server[i]);
                    if (time < fastestTime)
                    {
                        fastestTime = time;
                        this.mostSpeedIndex = i;
                    }
                }
                // The prefix is added only after timing, so the speed checks receive bare hosts.
                for (int j = 0; j < this.server.Length; j++)
                {
                    this.server[j] = "http://" + this.server[j] + "/";
                }
                // Navigating raises webBrowser1_DocumentCompleted once the page has loaded.
                this.webBrowser1.Url = new Uri(this.server[this.mostSpeedIndex] + "login.aspx");
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// FileMode.Create truncates, so the version file ends up holding only fileName.
        /// </summary>
        private void SaveNewVersion(string fileName)
        {
            FileStream stream = new FileStream(Application.StartupPath + @"\version", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(fileName);
            writer.Close();
            stream.Close();
        }

        /// <summary>
        /// A body containing 无法显示 counts as a failed load: the cache is cleared and ad.aspx is
        /// requested with a 14-digit timestamp query, so each retry URL differs. A good page gets
        /// the login and auto-login handlers, the saved credentials and a new update-check thread.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.failedLoads < 2)
            {
                if (!webBrowser1.Document.Body.InnerText.Contains("无法显示"))
                {
                    this.Text = webBrowser1.Document.Title;
                    webBrowser1.Document.GetElementsByTagName("button")[0].Click += new HtmlElementEventHandler(heLogin_Click);
                    webBrowser1.Document.GetElementById("cbAutoLogin").Click += new HtmlElementEventHandler(cbAutoLogin_Click);
                    loadData();
                    checkUpdateThread = new Thread(CheckUpdate);
                    checkUpdateThread.Start();
                }
                else
                {
                    new ClearBrowserCache().Execute();
                    webBrowser1.Url = new Uri(server[mostSpeedIndex] + "ad.aspx?t=" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                    failedLoads++;
                }
            }
        }

    }	
}
