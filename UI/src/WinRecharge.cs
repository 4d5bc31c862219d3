/*
 * Shows a borderless form whose hidden browser loads the server's recharge page on Load, fills its
 * customer ID, QQ number and login password fields from the session after loading, then shows the
 * browser.
 */
namespace UI
{
    #region using

    using System;
    using System.Windows.Forms;

    #endregion

    public class WinRecharge : System.Windows.Forms.Form
    {
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.ComponentModel.IContainer components = null;
        private System.Threading.Thread threadSubmit = null;

        public WinRecharge()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Stops the submit thread through UI.ThreadPool before the form's components are
            // released.
            UI.ThreadPool.AbortThread(threadSubmit);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.Margin = new System.Windows.Forms.Padding(0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(17, 14);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(714, 273);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.Url = new System.Uri("", System.UriKind.Relative);
            this.webBrowser1.Visible = false;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // WinRecharge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(714, 273);
            this.Controls.Add(this.webBrowser1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WinRecharge";
            this.Text = "WinRecharge";
            this.Load += new System.EventHandler(this.WinRecharge_Load);
            this.ResumeLayout(false);

        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            webBrowser1.Document.GetElementById("txtCustomerID").SetAttribute("value", UI.Lib.MySession.CustomerID.ToString());
            webBrowser1.Document.GetElementById("txtQQNumber").SetAttribute("value", UI.Lib.MySession.QQNumber);
            webBrowser1.Document.GetElementById("txtLoginPassword").SetAttribute("value", UI.Lib.MySession.LoginPassword);
            // The browser stays hidden from InitializeComponent until here, so the page appears
            // only after its fields are filled.
            webBrowser1.Visible = true;
        }

        private void WinRecharge_Load(object sender, EventArgs e)
        {
            UI.Mod.Server server = UI.BLL.BLLGetServer.Get();
            // Host is joined directly to the page name, so it must end with a path separator to
            // form the right address.
            webBrowser1.Url = new System.Uri(server.Host + "chongzhi.aspx");
        }
    }
}
