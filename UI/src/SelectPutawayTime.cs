/*
 * Looks up when a product listing goes on and off sale by loading its page in a hidden WebBrowser
 * and reading timestamps out of the page source. The query button checks the link and sets the
 * browser's Url; the DocumentCompleted handler then reads the page title and the numbers after
 * "&starts=" and "&ends=", and appends a row with title, link and both times to the list. The
 * query button stays disabled from navigation until that handler runs for the page itself (not
 * for one of its frames), so one lookup is in flight at a time.
 */
namespace UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class SelectPutawayTime : Form
    {
        private Button btn_copyLink;
        private Button btn_SelectPutawayTime;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private IContainer components = null;
        private Label label1;
        private Label lblMessage;
        private ListView listView1;
        private TextBox txt_ProductLink;
        private WebBrowser webBrowser1;

        public SelectPutawayTime()
        {
            this.InitializeComponent();
        }

        private void btn_copyLink_Click(object sender, EventArgs e)
        {
            // Replaces the link text with the clipboard contents rather than appending to it.
            this.txt_ProductLink.Text = Clipboard.GetText();
        }

        private void btn_SelectPutawayTime_Click(object sender, EventArgs e)
        {
            if (this.txt_ProductLink.Text.Trim() == "")
            {
                MessageBox.Show("宝贝链接不得为空");
            }
            else if (this.ValidateUrl(this.txt_ProductLink.Text.Trim()))
            {
                this.btn_SelectPutawayTime.Enabled = false;
                this.lblMessage.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "正在查询，请稍后...";
                // The result arrives later in webBrowser1_DocumentCompleted, which also re-enables
                // the button.
                this.webBrowser1.Url = new Uri(this.txt_ProductLink.Text);
            }
            else
            {
                this.lblMessage.Text = "查询失败，请输入正确的网址";
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            FormPool.Main.tsmishangxia_Click(null, null);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this.webBrowser1.DocumentText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ErrorSearching()
        {
            this.lblMessage.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " 查询失败，检查网速是否太慢或者链接有误，请重试...";
        }

        public string getPutawayTime()
        {
            try
            {
                string marker = "&starts=";
                int index = this.webBrowser1.DocumentText.IndexOf(marker);
                // Takes the 13 characters right after the marker as a millisecond count and
                // divides by 1000 to get whole seconds; a missing marker, short text or non-digits
                // end in the catch.
                long seconds = long.Parse(this.webBrowser1.DocumentText.Substring(index + marker.Length, 13)) / 1000;
                DateTime time = new DateTime(1970, 1, 1, 8, 0, 0, 0);
                // Adds seconds times 10,000,000 ticks per second to a base of 1970-01-01 08:00;
                // for the digits 0000003600000 that is 3600 seconds, giving 09:00 on the base day.
                long ticks = time.Ticks + (seconds * TimeSpan.TicksPerSecond);
                time = new DateTime(ticks);
                // Formatted with the current culture's default date and time pattern.
                return time.ToString();
            }
            catch (Exception)
            {
                // An empty string is how the DocumentCompleted handler learns parsing failed.
                return "";
            }
        }

        /// <summary>
        /// Same parsing as getPutawayTime, but reading the digits after "&amp;ends=".
        /// </summary>
        public string getPutdownTime()
        {
            try
            {
                string marker = "&ends=";
                int index = this.webBrowser1.DocumentText.IndexOf(marker);
                long seconds = long.Parse(this.webBrowser1.DocumentText.Substring(index + marker.Length, 13)) / 1000;
                DateTime time = new DateTime(1970, 1, 1, 8, 0, 0, 0);
                long ticks = time.Ticks + (seconds * TimeSpan.TicksPerSecond);
                time = new DateTime(ticks);
                return time.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txt_ProductLink = new TextBox();
            this.btn_SelectPutawayTime = new Button();
            this.lblMessage = new Label();
            this.btn_copyLink = new Button();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.webBrowser1 = new WebBrowser();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "宝贝链接：";
            this.txt_ProductLink.Location = new Point(79, 12);
            this.txt_ProductLink.Name = "txt_ProductLink";
            this.txt_ProductLink.Size = new Size(418, 21);
            this.txt_ProductLink.TabIndex = 1;
            this.btn_SelectPutawayTime.Location = new Point(503, 10);
            this.btn_SelectPutawayTime.Name = "btn_SelectPutawayTime";
            this.btn_SelectPutawayTime.Size = new Size(75, 23);
            this.btn_SelectPutawayTime.TabIndex = 2;
            this.btn_SelectPutawayTime.Text = "查询";
            this.btn_SelectPutawayTime.UseVisualStyleBackColor = true;
            this.btn_SelectPutawayTime.Click += new EventHandler(this.btn_SelectPutawayTime_Click);
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(46, 43);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(0, 14);
            this.lblMessage.TabIndex = 4;
            this.btn_copyLink.Location = new Point(605, 10);
            this.btn_copyLink.Name = "btn_copyLink";
            this.btn_copyLink.Size = new Size(75, 23);
            this.btn_copyLink.TabIndex = 5;
            this.btn_copyLink.Text = "覆盖粘贴";
            this.btn_copyLink.UseVisualStyleBackColor = true;
            this.btn_copyLink.Click += new EventHandler(this.btn_copyLink_Click);
            this.listView1.BackColor = SystemColors.Control;
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3, this.columnHeader4 });
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new Point(-3, 80);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(904, 453);
            this.listView1.TabIndex = 6;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.columnHeader1.Text = "宝贝标题";
            this.columnHeader1.Width = 320;
            this.columnHeader2.Text = "宝贝链接";
            this.columnHeader2.Width = 290;
            this.columnHeader3.Text = "上架时间";
            this.columnHeader3.Width = 145;
            this.columnHeader4.Text = "下架时间";
            this.columnHeader4.Width = 145;
            this.webBrowser1.Location = new Point(-3, 198);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new Size(889, 317);
            this.webBrowser1.TabIndex = 7;
            this.webBrowser1.Visible = false;
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(898, 527);
            base.Controls.Add(this.webBrowser1);
            base.Controls.Add(this.listView1);
            base.Controls.Add(this.btn_copyLink);
            base.Controls.Add(this.lblMessage);
            base.Controls.Add(this.btn_SelectPutawayTime);
            base.Controls.Add(this.txt_ProductLink);
            base.Controls.Add(this.label1);
            base.Name = "SelectPutawayTime";
            this.ShowIcon = false;
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void Searched()
        {
            this.lblMessage.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " 查询成功，结果如下：";
        }

        private void Searching()
        {
            this.lblMessage.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "正在查询，请稍后...";
        }

        public bool ValidateUrl(string input)
        {
            // Needs the text to begin with http or https, then at least one dot-separated host
            // label; the remainder is optional.
            string pattern = @"^http(s)?://([\w-]+\.)+[\w-]+(//[\w- .//?%&=]*)?";
            return Regex.IsMatch(input, pattern);
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // A page with frames completes once per frame; only the page itself is read.
            if (e.Url != this.webBrowser1.Url)
            {
                return;
            }
            HtmlElementCollection titles = this.webBrowser1.Document.GetElementsByTagName("title");
            string title = "";
            if ((titles.Count > 0) && (titles[0].InnerText != null))
            {
                title = titles[0].InnerText.Trim();
            }
            string putawayTime = this.getPutawayTime();
            string putdownTime = this.getPutdownTime();
            // A row is added only when the title and both times are non-empty; any missing one
            // yields the failure message.
            if ((title == "") || ((putawayTime == "") || (putdownTime == "")))
            {
                this.lblMessage.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " 处理失败，检查网速是否太慢或者链接有误，请重试...";
            }
            else
            {
                // The link column uses the textbox's current text, which may have been edited
                // since navigation began.
                ListViewItem item = new ListViewItem(new string[] { title, this.txt_ProductLink.Text.Trim(), putawayTime, putdownTime });
                this.listView1.Items.Add(item);
                this.lblMessage.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " 查询成功，结果如下：";
            }
            // Re-enabled on both paths so a failed lookup can be retried.
            this.btn_SelectPutawayTime.Enabled = true;
        }
    }
}
