/*
 * Runs a paged marketplace search inside a hidden WebBrowser and ranks a seller's listings in the
 * results. A click on the search button resets the counters and calls BeginFind, which builds the
 * URL for the chosen site, sort order and page offset, then navigates. DocumentCompleted copies
 * the lowercased page HTML and starts ProcessResult on a new thread. ProcessResult strips
 * highlight markup, scans item and shop link pairs with one regex, and adds rows through Invoke.
 * It then either calls BeginFind again for the next page or ends the run once the page limit is
 * passed. The page counter, the running record count and the hit count live in fields shared
 * across these steps and threads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using UI.BLL;
using UI.Hib;
using System.Threading;

namespace UI
{
    public class SearchRank : Form
    {
        /// <summary>
        /// Has the same signature as AddToList, so the worker thread can pass it to
        /// listView1.Invoke and the row is built on the UI thread.
        /// </summary>
        private delegate void DelAddToList(int pageIndex, int recordIndex, string wangwang, string productName, Color bgColor, string href);

        public SearchRank()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 1-based number of the page being fetched; ProcessResult increments it after each page
        /// and compares it with the page limit.
        /// </summary>
        public int CurPageIndex = 1;
        /// <summary>
        /// Running count of matched listings over every page of the current run; BeginFind turns it
        /// into the &amp;s= offset for the next page.
        /// </summary>
        private int recordIndex = 0;

        /// <summary>
        /// Hits for the seller over the whole run, shown in the final message.
        /// </summary>
        private int findCount = 0;

        private string mywangwang = null;
        private string keyword = null;
        /// <summary>
        /// Lowercased body HTML of the last loaded page, written on the UI thread and then
        /// rewritten by ProcessResult on the worker thread.
        /// </summary>
        private string content = null;

        /// <summary>
        /// Set just before Navigate and cleared on the first DocumentCompleted of the page itself (a
        /// frame's does not count), because that event can fire more than once per navigation; only
        /// one worker starts per page.
        /// </summary>
        private bool canprocess = false;

        private Thread searcher = null;
        /// <summary>
        /// False when the seller field is all digits, in which case listings are matched by the id
        /// in the item URL instead of by shop name.
        /// </summary>
        private bool IsWangWang = true;
        /// <summary>
        /// Groups used later: 1 is the item URL (the http: prefix is optional), 6 the item id
        /// digits, 8 the item link text, 13 the shop's user_number_id, and 15 the shop link text.
        /// The pattern is lowercase because it only ever runs on lowercased HTML.
        /// </summary>
        private Regex regMatchProductItem = new Regex(@"<a[^>]*?href=""((http:)?//((detail\.tmall)|(item\.taobao))\.com/item\.htm\?id=(\d+))([^>]*)?""[^>]*?>([^>]*?)</a>(\S|\s)*?href=""http://store\.taobao\.com/((shop/view_shop\.htm)|(search\.htm))\?[^>]*?user_number_id=(\d+)(&[^>]*)?""[^>]*?>([^<]*?)</a>");

        #region <查询相关>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (this.txtKeyword.Text.Trim().Length == 0)
            {
                MessageBox.Show("请输入关键词");
                return;
            }
            mywangwang = txtMaiJia.Text.Trim();

            keyword = this.txtKeyword.Text;
            // Digits only, such as "12345", selects id matching; any other text, such as "shop01",
            // selects name matching.
            IsWangWang = !Regex.IsMatch(mywangwang, @"^\d+$");
            // The button text doubles as the run state: "查询" starts a run and "停止" stops the
            // running one.
            if (btnSearch.Text == "查询")
            {
                // A new run starts from page 1 with zeroed counters, so offsets and totals never
                // carry over from an earlier run.
                this.CurPageIndex = 1;
                this.recordIndex = 0;
                this.findCount = 0;
                btnSearch.Text = "停止";
                this.BeginFind();

            }
            else
            {
                // The stop branch hands the current worker thread to ThreadPool.AbortThread, drops
                // the page still loading and puts the button back into search mode.
                ThreadPool.AbortThread(searcher);
                canprocess = false;
                btnSearch.Text = "查询";
                lblMessage.Text = "已停止";
            }
        }

        public void SearchCompleted()
        {
            btnSearch.Text = "查询";
        }

        #region <WebBrowser相关>
        /// <summary>
        /// Runs on the UI thread, so the Document is read here and only the HTML string goes to the
        /// worker thread.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (canprocess && e.Url == webBrowser1.Url)
            {
                canprocess = false;
                // Lowercasing makes markup such as class="H" show up as class="h", which is the
                // form the cleanup patterns in ProcessResult expect.
                content = webBrowser1.Document.Body.InnerHtml.ToLower();
                searcher = new Thread(this.ProcessResult);
                searcher.Start();
            }
        }
        #endregion

        public string Replace(string content)
        {
            return Regex.Replace(content, "<span class=\"H\">([^>]*?)</span>", MatchReplace, RegexOptions.None);
        }

        public string ReplaceForTmall(string content)
        {
            return Regex.Replace(content, @"<A[^>]*?href=""//detail\.tmall\.com/item\.htm\?id=\d+[^>]*?on_comment=1[^>]*?""[^>]*?>([^>]*?)</A>", "");
        }

        /// <summary>
        /// Used as a MatchEvaluator: it replaces the whole span with its inner text only.
        /// </summary>
        private string MatchReplace(System.Text.RegularExpressions.Match match)
        {
            return match.Groups[1].Value;
        }
        #endregion

        #region <测试代码>
        /// <summary>
        /// Runs on the worker thread started by DocumentCompleted, and at its end either ends the
        /// run or chains the next page by calling BeginFind on the UI thread.
        /// </summary>
        private void ProcessResult()
        {
            // Highlight spans are removed because the title capture [^>]*? cannot cross a tag, so
            // a highlighted word would stop the item link from matching.
            if (cbWebsite.SelectedIndex == 0)
                content = Regex.Replace(content, @"<span class=""?h""?>([^>]*?)</span>", MatchReplace, RegexOptions.Multiline);
            else
            {
                // On Tmall, links carrying on_comment=1 are removed first, so they are not picked
                // up as the item link of a listing.
                content = Regex.Replace(content, @"<a[^>]*?on_comment=1[^>]*?>([^>]*?)</a>", "", RegexOptions.Multiline);
                content = new Regex(@"<span class=h>([^>]*?)</span>").Replace(content, MatchReplace);
            }
            DelAddToList addToList = AddToList;

            System.Text.RegularExpressions.Match match = null;
            int beginIndex = 0;
            int inPageRecordIndex = 0;
            bool isFound = false;
            string productName = null;
            // Each search starts where the previous match ended, so every item and shop link pair
            // is counted once and in page order.
            while (beginIndex < content.Length)
            {
                match = regMatchProductItem.Match(content, beginIndex);
                // A failed Match has Length 0, so the loop ends when no further listing is found.
                if (match.Length <= 0)
                {
                    break;
                }
                this.recordIndex++;
                // Local, so it restarts at 1 on every page; it forms the "第N位" part of the row,
                // while recordIndex keeps counting across pages.
                inPageRecordIndex++;
                string href = match.Groups[1].Value.Trim();
                string wangwang = match.Groups[15].Value.Trim();
                productName = match.Groups[8].Value.Trim();
                isFound = false;
                if (this.IsWangWang)
                {
                    if (wangwang == mywangwang)
                    {
                        isFound = true;
                        this.findCount++;
                    }
                }
                else
                {
                    // In id mode the trimmed seller text is compared with group 6, the id in the
                    // item URL.
                    if (match.Groups[6].Value.Trim() == mywangwang)
                    {
                        isFound = true;
                        this.findCount++;
                    }
                }

                if (isFound)
                {
                    // Found rows are pink; with "list all" checked, the other rows are added with
                    // a transparent background.
                    listView1.Invoke(addToList, this.CurPageIndex, inPageRecordIndex, wangwang, productName, Color.LightPink, href);
                }
                else
                {
                    if (cbAll.Checked)
                    {
                        listView1.Invoke(addToList, this.CurPageIndex, inPageRecordIndex, wangwang, productName, System.Drawing.Color.Transparent, href);
                    }
                }
                beginIndex = match.Index + match.Value.Length;
            }

            #region <判断有没有找到下一页，如果找到了则继续搜索>
            CurPageIndex++;

            int maxPage;
            // A non-numeric or empty page field falls back to 5 pages.
            if (!int.TryParse(txtPageField.Text, out maxPage))
                maxPage = 5;
            // With a limit of 5, the finish of page 5 raises CurPageIndex to 6, which is greater
            // than 5, so the run ends there; otherwise the next page is requested.
            if (CurPageIndex > maxPage)
            {

                DelVoid searchCompleted = SearchCompleted;
                DelVoidString setMessage = SetMessage;
                btnSearch.Invoke(searchCompleted);
                lblMessage.Invoke(setMessage, "总共为您找到" + this.findCount + "个");
            }
            else
            {
                DelVoid beginFind = BeginFind;
                webBrowser1.Invoke(beginFind);
            }
            #endregion
        }

        /// <summary>
        /// Inserts at index 0, so the newest row is at the top and rows from later pages sit above
        /// earlier ones; the Tag keeps the item URL for double-click.
        /// </summary>
        public void AddToList(int pageIndex, int inPageIndex, string wangwang, string productName, System.Drawing.Color bgColor, string href)
        {

            System.Windows.Forms.ListViewItem item = new ListViewItem(new string[] { 
                "第" + pageIndex + "页，第" + inPageIndex + "位", 
                cbWebsite.SelectedItem.ToString() + "/" + cbSort.SelectedItem.ToString(),
                txtKeyword.Text,
                wangwang, 
                productName });
            item.Tag = href;
            item.BackColor = bgColor;
            listView1.Items.Insert(0, item);
        }

        public void SetMessage(string message)
        {
            this.lblMessage.Text = message;
        }

        /// <summary>
        /// Runs on the UI thread: called from the button handler, and through Invoke from the
        /// worker thread for the next page.
        /// </summary>
        private void BeginFind()
        {
            string searchUrl = null;
            this.lblMessage.Invoke(new DelVoidString(this.SetMessage), "正在查询第" + this.CurPageIndex + "页...");
            string url = null;
            if (this.cbWebsite.SelectedIndex != 0)
            {
                //搜索天猫
                searchUrl = @"http://list.tmall.com/search_product.htm?q=" + GetWordAfterEncoding(Encoding.GetEncoding("gbk"), this.keyword) + "&type=p";
                switch (this.cbSort.SelectedItem.ToString())
                {
                    case "人气": searchUrl += "&sort=rq"; break;
                    case "销量": searchUrl += "&sort=d"; break;
                    case "价格": searchUrl += "&sort=p"; break;
                }
            }
            else
            {
                // Taobao receives the keyword encoded as Tmall does; its sort list also includes
                // "最新", which is missing from the Tmall list.
                searchUrl = @"http://s.taobao.com/search?q=" + GetWordAfterEncoding(Encoding.GetEncoding("gbk"), this.keyword);
                switch (this.cbSort.SelectedItem.ToString())
                {
                    case "人气": searchUrl += "&sort=renqi-desc"; break;
                    case "销量": searchUrl += "&sort=sale-desc"; break;
                    case "最新": searchUrl += "&sort=old_starts"; break;
                    case "价格": searchUrl += "&sort=price-asc"; break;
                }
            }
            if (this.CurPageIndex == 1)
            {
                url = searchUrl;
            }
            else
            {
                // The offset is the running record count; on Taobao it is reduced by 4 first, so
                // 48 records seen gives &s=44, while Tmall would use &s=48.
                int ridx = this.recordIndex;
                if (cbWebsite.SelectedIndex == 0)
                    ridx -= 4;
                url = searchUrl + "&s=" + ridx;
            }
            canprocess = true;
            webBrowser1.Navigate(url);
        }

        /// <summary>
        /// Each byte becomes % plus its uppercase hex digits, so the ASCII letter "a" (0x61)
        /// becomes "%61".
        /// </summary>
        private String GetWordAfterEncoding(Encoding e, string searchValue)
        {
            StringBuilder returnInfo = new StringBuilder();
            byte[] searchValueBytes = e.GetBytes(searchValue);
            foreach (byte b in searchValueBytes)
            {
                returnInfo.Append("%" + Convert.ToString(b, 16).ToUpper());
            }
            return returnInfo.ToString();
        }
        #endregion

        private void SearchRank_Load(object sender, EventArgs e)
        {
            // Setting the site index fires cbWebsite_SelectedIndexChanged, which refills cbSort to
            // match the site before its index is set.
            this.cbWebsite.SelectedIndex = 0;
            this.cbSort.SelectedIndex = 0;
            this.toolTip1.SetToolTip(this.listView1, "双击打开1");
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            FormPool.Main.tsmiSearchRank_Click(null, null);
        }

        private void listView1_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            // The mouse position is turned into form client coordinates, and the tooltip is drawn
            // 15 pixels to the right of the cursor.
            Point myPoint = this.PointToClient(MousePosition);
            this.toolTip1.Show("双击打开", this, myPoint.X + 15, myPoint.Y);
        }

        private void lbClear_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            listView1.Items.Clear();
        }

        private void cbWebsite_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refilled on each site change so the sort choices always match the cases handled by
            // BeginFind for that site.
            cbSort.Items.Clear();
            if (cbWebsite.SelectedIndex == 0)
            {
                cbSort.Items.Add("综合");
                cbSort.Items.Add("人气");
                cbSort.Items.Add("销量");
                cbSort.Items.Add("最新");
                cbSort.Items.Add("价格");
            }
            else
            {
                cbSort.Items.Add("综合");
                cbSort.Items.Add("人气");
                cbSort.Items.Add("销量");
                cbSort.Items.Add("价格");
            }
            cbSort.SelectedIndex = 0;
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo info = listView1.HitTest(e.X, e.Y);
            if (info.Item != null)
            {
                string href = info.Item.Tag.ToString();
                if (!href.StartsWith("http:"))
                    href = "http:" + href;
                System.Diagnostics.Process.Start(href);
            }
        }

        private void SearchRank_Shown(object sender, EventArgs e)
        {
            this.txtKeyword.Focus();
        }

        #region "WinForm自动生成"

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region "Windows 窗体设计器生成的代码"




        /// <summary>
        /// Builds the controls; the WebBrowser is hidden and used only to load result pages, and
        /// the page field starts at "5".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbWebsite = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSort = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMaiJia = new System.Windows.Forms.TextBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.cbAll = new System.Windows.Forms.CheckBox();
            this.txtPageField = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbClear = new System.Windows.Forms.LinkLabel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.columnHeader3 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader4 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader5 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader2 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader1 = (new System.Windows.Forms.ColumnHeader());
            this.listView1 = new MyControl.ListViewNF();
            this.columnHeader6 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader7 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader8 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader9 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader10 = (new System.Windows.Forms.ColumnHeader());
            this.SuspendLayout();
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(532, 6);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(57, 23);
            this.btnSearch.TabIndex = 5;
            this.btnSearch.Text = "查询";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Font = new System.Drawing.Font("宋体", 12F);
            this.txtKeyword.Location = new System.Drawing.Point(220, 2);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(151, 26);
            this.txtKeyword.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(179, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "关键词";
            // 
            // cbWebsite
            // 
            this.cbWebsite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWebsite.FormattingEnabled = true;
            this.cbWebsite.Items.AddRange(new object[] {
            "淘宝",
            "天猫"});
            this.cbWebsite.Location = new System.Drawing.Point(71, 6);
            this.cbWebsite.Name = "cbWebsite";
            this.cbWebsite.Size = new System.Drawing.Size(48, 20);
            this.cbWebsite.TabIndex = 1;
            this.cbWebsite.SelectedIndexChanged += new System.EventHandler(this.cbWebsite_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "查询条件：";
            // 
            // cbSort
            // 
            this.cbSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSort.FormattingEnabled = true;
            this.cbSort.Items.AddRange(new object[] {
            "综合",
            "人气",
            "销量",
            "最新",
            "价格"});
            this.cbSort.Location = new System.Drawing.Point(125, 6);
            this.cbSort.Name = "cbSort";
            this.cbSort.Size = new System.Drawing.Size(48, 20);
            this.cbSort.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(377, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "旺旺或ID";
            // 
            // txtMaiJia
            // 
            this.txtMaiJia.Font = new System.Drawing.Font("宋体", 12F);
            this.txtMaiJia.Location = new System.Drawing.Point(431, 2);
            this.txtMaiJia.Name = "txtMaiJia";
            this.txtMaiJia.Size = new System.Drawing.Size(95, 26);
            this.txtMaiJia.TabIndex = 4;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new System.Drawing.Font("宋体", 10F);
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Location = new System.Drawing.Point(1, 32);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(77, 14);
            this.lblMessage.TabIndex = 12;
            this.lblMessage.Text = "信息提示：";
            // 
            // cbAll
            // 
            this.cbAll.AutoSize = true;
            this.cbAll.Location = new System.Drawing.Point(662, 12);
            this.cbAll.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbAll.Name = "cbAll";
            this.cbAll.Size = new System.Drawing.Size(96, 16);
            this.cbAll.TabIndex = 7;
            this.cbAll.Text = "列出所有商品";
            this.cbAll.UseVisualStyleBackColor = true;
            // 
            // txtPageField
            // 
            this.txtPageField.Location = new System.Drawing.Point(594, 9);
            this.txtPageField.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtPageField.Name = "txtPageField";
            this.txtPageField.Size = new System.Drawing.Size(41, 21);
            this.txtPageField.TabIndex = 6;
            this.txtPageField.Text = "5";


            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(639, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 16;
            this.label3.Text = "页";
            //
            //lbClear
            //
            this.lbClear.AutoSize = true;
            this.lbClear.Location = new System.Drawing.Point(764, 13);
            this.lbClear.Name = "lbClear";
            this.lbClear.Size = new System.Drawing.Size(29, 12);
            this.lbClear.TabIndex = 18;
            this.lbClear.TabStop = true;
            this.lbClear.Text = "清空";
            this.lbClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbClear_LinkClicked);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser1.Location = new System.Drawing.Point(2, 311);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new System.Drawing.Size(858, 200);
            this.webBrowser1.TabIndex = 19;
            this.webBrowser1.Visible = false;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "位置";
            this.columnHeader3.Width = 114;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "条件";
            this.columnHeader4.Width = 86;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "关键词";
            this.columnHeader5.Width = 124;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "旺旺";
            this.columnHeader2.Width = 158;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "标题";
            this.columnHeader1.Width = 355;
            //
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(2, 57);
            this.listView1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new System.Drawing.Size(858, 454);
            this.listView1.TabIndex = 13;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.listView1_ItemMouseHover);
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "位置";
            this.columnHeader6.Width = 62;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "条件";
            this.columnHeader7.Width = 75;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "关键词";
            this.columnHeader8.Width = 104;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "旺旺";
            this.columnHeader9.Width = 232;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "标题";
            this.columnHeader10.Width = 329;
            // 
            // SearchRank
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(863, 510);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.lbClear);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPageField);
            this.Controls.Add(this.cbAll);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtMaiJia);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbSort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbWebsite);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtKeyword);
            this.Controls.Add(this.btnSearch);
            this.Name = "SearchRank";
            this.Load += new System.EventHandler(this.SearchRank_Load);
            this.Shown += new System.EventHandler(this.SearchRank_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }








        #endregion


        #endregion

        /// <summary>
        /// The controls read by BLLSearchRank are public so that it can reach them through its
        /// SearchRank reference.
        /// </summary>
        public System.Windows.Forms.Button btnSearch;
        public System.Windows.Forms.CheckBox cbAll;
        public System.Windows.Forms.ComboBox cbSort;
        public System.Windows.Forms.ComboBox cbWebsite;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel lbClear;
        public System.Windows.Forms.Label lblMessage;
        public MyControl.ListViewNF listView1;
        private System.Windows.Forms.ToolTip toolTip1;
        public System.Windows.Forms.TextBox txtKeyword;
        public System.Windows.Forms.TextBox txtMaiJia;
        public System.Windows.Forms.TextBox txtPageField;
        private System.Windows.Forms.WebBrowser webBrowser1;
    }
}
