/*
 * Queries the account's coin records between two chosen days and fills the list with them. A click
 * disables the button, stores both days as yyyy-MM-dd strings and starts a worker thread.
 * MoneyInfo posts the request and hands the reply to the UI thread through Invoke, where
 * MoneyInfo_Invoke fills the list and enables the button again. The three shortcut labels set both
 * pickers and then click the button.
 */
namespace UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Threading;
	using System.Windows.Forms;
    using Lib;
    using Mod;
    using BLL;

	/// <summary>
	/// 刀币明细查询: the account's coin changes between two days, from the server's reply
	/// "Time|Amount|Balance|Reason" a line, newest first.
	/// </summary>
	public class MoneyManager : Form
	{
		private Button btn_SelectMoney;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private DateTimePicker dateTimePicker1;
		private DateTimePicker dateTimePicker2;
        private IContainer components = null;
		private Label label1;
		private Label label2;
		private Label lbl_SelectMoney_Onemonth;
		private Label lbl_SelectMoney_Oneweek;
		private Label lbl_SelectMoney_Today;
		private ListView listView1;
        /// <summary>
        /// Worker of the latest query; it stays null until the first query, and Dispose passes it
        /// to ThreadPool.AbortThread.
        /// </summary>
        private Thread threadBandLV = null;
        private string beginTime;
        private string endTime;

		public MoneyManager()
		{
			this.InitializeComponent();
		}

		private void btn_SelectMoney_Click(object sender, EventArgs e)
		{
			// The button stays disabled until MoneyInfo_Invoke runs, so it cannot start a second
			// query while one is running.
			this.btn_SelectMoney.Enabled = false;
            beginTime = dateTimePicker1.Value.ToString("yyyy-MM-dd");
            endTime = dateTimePicker2.Value.ToString("yyyy-MM-dd");

            threadBandLV = new Thread(MoneyInfo);
            threadBandLV.Start();
		}

		protected override void Dispose(bool disposing)
		{
			ThreadPool.AbortThread(threadBandLV);
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.dateTimePicker2 = new DateTimePicker();
			this.dateTimePicker1 = new DateTimePicker();
			this.btn_SelectMoney = new Button();
			this.lbl_SelectMoney_Onemonth = new Label();
			this.lbl_SelectMoney_Oneweek = new Label();
			this.lbl_SelectMoney_Today = new Label();
			this.label2 = new Label();
			this.columnHeader1 = new ColumnHeader();
			this.label1 = new Label();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader3 = new ColumnHeader();
			this.columnHeader4 = new ColumnHeader();
			this.listView1 = new ListView();
			base.SuspendLayout();
			this.dateTimePicker2.CustomFormat = "yyyy年M月d日";
			this.dateTimePicker2.Format = DateTimePickerFormat.Custom;
			this.dateTimePicker2.Location = new Point(271, 7);
			this.dateTimePicker2.Margin = new Padding(3, 2, 3, 2);
			this.dateTimePicker2.Name = "dateTimePicker2";
			this.dateTimePicker2.Size = new Size(120, 21);
			this.dateTimePicker2.TabIndex = 13;
			this.dateTimePicker1.CustomFormat = "yyyy年M月d日";
			this.dateTimePicker1.Format = DateTimePickerFormat.Custom;
			this.dateTimePicker1.Location = new Point(70, 6);
			this.dateTimePicker1.Margin = new Padding(3, 2, 3, 2);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new Size(124, 21);
			this.dateTimePicker1.TabIndex = 12;
			this.btn_SelectMoney.Location = new Point(543, 6);
			this.btn_SelectMoney.Margin = new Padding(3, 2, 3, 2);
			this.btn_SelectMoney.Name = "btn_SelectMoney";
			this.btn_SelectMoney.Size = new Size(64, 22);
			this.btn_SelectMoney.TabIndex = 19;
			this.btn_SelectMoney.Text = "查询";
			this.btn_SelectMoney.UseVisualStyleBackColor = true;
			this.btn_SelectMoney.Click += new EventHandler(this.btn_SelectMoney_Click);
			this.lbl_SelectMoney_Onemonth.AutoSize = true;
			this.lbl_SelectMoney_Onemonth.Location = new Point(496, 12);
			this.lbl_SelectMoney_Onemonth.Name = "lbl_SelectMoney_Onemonth";
			this.lbl_SelectMoney_Onemonth.Size = new Size(41, 12);
			this.lbl_SelectMoney_Onemonth.TabIndex = 18;
			this.lbl_SelectMoney_Onemonth.Text = "近一月";
			this.lbl_SelectMoney_Onemonth.Click += new EventHandler(this.lbl_SelectMoney_Onemonth_Click);
			this.lbl_SelectMoney_Oneweek.AutoSize = true;
			this.lbl_SelectMoney_Oneweek.Location = new Point(432, 12);
			this.lbl_SelectMoney_Oneweek.Name = "lbl_SelectMoney_Oneweek";
			this.lbl_SelectMoney_Oneweek.Size = new Size(41, 12);
			this.lbl_SelectMoney_Oneweek.TabIndex = 17;
			this.lbl_SelectMoney_Oneweek.Text = "近一周";
			this.lbl_SelectMoney_Oneweek.Click += new EventHandler(this.lbl_SelectMoney_Oneweek_Click);
			this.lbl_SelectMoney_Today.AutoSize = true;
			this.lbl_SelectMoney_Today.ForeColor = Color.Red;
			this.lbl_SelectMoney_Today.Location = new Point(397, 12);
			this.lbl_SelectMoney_Today.Name = "lbl_SelectMoney_Today";
			this.lbl_SelectMoney_Today.Size = new Size(29, 12);
			this.lbl_SelectMoney_Today.TabIndex = 16;
			this.lbl_SelectMoney_Today.Text = "今天";
			this.lbl_SelectMoney_Today.Click += new EventHandler(this.lbl_SelectMoney_Today_Click);
			this.label2.AutoSize = true;
			this.label2.Location = new Point(200, 12);
			this.label2.Name = "label2";
			this.label2.Size = new Size(65, 12);
			this.label2.TabIndex = 15;
			this.label2.Text = "截止日期：";
			this.columnHeader1.Text = "时间";
			this.columnHeader1.Width = 169;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(10, 8);
			this.label1.Name = "label1";
			this.label1.Size = new Size(65, 12);
			this.label1.TabIndex = 14;
			this.label1.Text = "起始日期：";
			this.columnHeader2.Text = "刀币";
			this.columnHeader2.Width = 80;
			this.columnHeader3.Text = "余额";
			this.columnHeader3.Width = 80;
			this.columnHeader4.Text = "详情";
			this.columnHeader4.Width = 490;
			this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3, this.columnHeader4 });
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new Point(-1, 34);
			this.listView1.Margin = new Padding(3, 2, 3, 2);
			this.listView1.Name = "listView1";
			this.listView1.Size = new Size(754, 424);
			this.listView1.TabIndex = 11;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = View.Details;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(751, 455);
			base.Controls.Add(this.dateTimePicker2);
			base.Controls.Add(this.dateTimePicker1);
			base.Controls.Add(this.btn_SelectMoney);
			base.Controls.Add(this.lbl_SelectMoney_Onemonth);
			base.Controls.Add(this.lbl_SelectMoney_Oneweek);
			base.Controls.Add(this.lbl_SelectMoney_Today);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.listView1);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "MoneyManager";
			base.ShowIcon = false;
			base.Load += new EventHandler(this.MoneyManager_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void lbl_SelectMoney_Onemonth_Click(object sender, EventArgs e)
		{
			// AddDays(-29) plus today gives 30 days counted inclusively, just as the week
			// shortcut's -6 gives 7.
			dateTimePicker1.Value = DateTime.Now.AddDays(-29.0);
			dateTimePicker2.Value = DateTime.Now;
			btn_SelectMoney.PerformClick();
		}

		private void lbl_SelectMoney_Oneweek_Click(object sender, EventArgs e)
		{
			dateTimePicker1.Value = DateTime.Now.AddDays(-6.0);
			dateTimePicker2.Value = DateTime.Now;
			btn_SelectMoney.PerformClick();
		}

		private void lbl_SelectMoney_Today_Click(object sender, EventArgs e)
		{
			dateTimePicker1.Value = DateTime.Now;
			dateTimePicker2.Value = DateTime.Now;
			btn_SelectMoney.PerformClick();
		}

		private void MoneyInfo()
		{
            string postdata = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword)
                            + "&BeginTime=" + beginTime + "&EndTime=" + endTime;
            string response;
            Server server = BLLGetServer.Get();
            // Any exception from the post marks this server unusable and leaves response null,
            // which the UI step reports as a network error.
            try
            {
                response = Http.Post(server.Host + "ashxs/GetMoneyDetail.ashx", ref postdata);
            }
            catch (Exception)
            {
                server.CanUse = false;
                response = null;
            }
			DelVoidString invoke = new DelVoidString(MoneyInfo_Invoke);
			// Invoke runs the list update on the thread that owns listView1 and blocks this worker
			// until it returns.
			listView1.Invoke(invoke, new object[] { response });
		}

        private void MoneyInfo_Invoke(string response)
        {
            ListViewItem lvi = null;

            listView1.Items.Clear();
            if (response == null)
            {
                MessageBox.Show("网络错误，请稍后再试");
            }
            else
            {
                // Blank lines, such as the one after a trailing newline, are dropped; each
                // remaining line becomes one row with its '|' fields as columns in order.
                foreach (string line in response.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    lvi = new ListViewItem(line.Split('|'));
                    // The second field, the amount, picks the colour: a leading minus gives dark
                    // red, anything else dark green. Each line needs at least two fields for this
                    // lookup.
                    lvi.ForeColor = lvi.SubItems[1].Text.StartsWith("-") ? Color.DarkRed : Color.DarkGreen;
                    listView1.Items.Add(lvi);
                }
            }
            // Runs on both paths, so a failed query leaves the button usable.
            btn_SelectMoney.Enabled = true;
        }

		private void MoneyManager_Load(object sender, EventArgs e)
		{
		}
	}
}
