/*
 * Lists work log entries for the current session account between two chosen dates, read from the
 * SQLite WorkLog table. The search button disables itself and starts a thread, but that thread
 * immediately invokes the query back onto the UI thread. The query and list filling therefore run
 * there, and the button is re-enabled at the end. The today, week and month labels set the date
 * range and then press search.
 */
namespace UI
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Data.SQLite;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Threading;
	using System.Windows.Forms;
    using Lib;

	public class LogManager : Form
	{
		private Button btn_SelectLog;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private DateTimePicker dateTimePicker1;
		private DateTimePicker dateTimePicker2;
        private IContainer components = null;
		private Label label1;
		private Label label2;
		private Label lbl_SelectMoney_Onemonth;
		private Label lbl_SelectMoney_Oneweek;
		private Label lbl_SelectMoney_Today;
		private ListView listView1;
        private Thread threadBandLV = null;

		public LogManager()
		{
			this.InitializeComponent();
		}

		private void btn_SelectLog_Click(object sender, EventArgs e)
		{
			this.btn_SelectLog.Enabled = false;

            // The field keeps only the latest thread, which Dispose passes to
            // ThreadPool.AbortThread.
            threadBandLV = new Thread(LogInfo);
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

		private void EnableSearchButton()
		{
			btn_SelectLog.Enabled = true;
		}

		private void InitializeComponent()
		{
			this.dateTimePicker2 = new DateTimePicker();
			this.dateTimePicker1 = new DateTimePicker();
			this.btn_SelectLog = new Button();
			this.lbl_SelectMoney_Onemonth = new Label();
			this.lbl_SelectMoney_Oneweek = new Label();
			this.lbl_SelectMoney_Today = new Label();
			this.label2 = new Label();
			this.columnHeader1 = new ColumnHeader();
			this.label1 = new Label();
			this.columnHeader2 = new ColumnHeader();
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
			this.btn_SelectLog.Location = new Point(543, 6);
			this.btn_SelectLog.Margin = new Padding(3, 2, 3, 2);
			this.btn_SelectLog.Name = "btn_SelectLog";
			this.btn_SelectLog.Size = new Size(64, 22);
			this.btn_SelectLog.TabIndex = 19;
			this.btn_SelectLog.Text = "查询";
			this.btn_SelectLog.UseVisualStyleBackColor = true;
			this.btn_SelectLog.Click += new EventHandler(this.btn_SelectLog_Click);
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
			this.columnHeader2.Text = "详情";
			this.columnHeader2.Width = 650;
			this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2 });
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
			base.Controls.Add(this.btn_SelectLog);
			base.Controls.Add(this.lbl_SelectMoney_Onemonth);
			base.Controls.Add(this.lbl_SelectMoney_Oneweek);
			base.Controls.Add(this.lbl_SelectMoney_Today);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.listView1);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "LogManager";
			base.ShowIcon = false;
			base.Load += new EventHandler(this.LogManager_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void lbl_SelectMoney_Onemonth_Click(object sender, EventArgs e)
		{
			// Minus 29 days plus today gives 30 days, because the end bound covers today through
			// 23:59:59.
			dateTimePicker1.Value = DateTime.Now.AddDays(-29.0);
			dateTimePicker2.Value = DateTime.Now;
			btn_SelectLog.PerformClick();
		}

		private void lbl_SelectMoney_Oneweek_Click(object sender, EventArgs e)
		{
			// Minus 6 days plus today gives a seven-day range.
			dateTimePicker1.Value = DateTime.Now.AddDays(-6.0);
			dateTimePicker2.Value = DateTime.Now;
			btn_SelectLog.PerformClick();
		}

		private void lbl_SelectMoney_Today_Click(object sender, EventArgs e)
		{
			dateTimePicker1.Value = DateTime.Now;
			dateTimePicker2.Value = DateTime.Now;
			btn_SelectLog.PerformClick();
		}

		private void LogInfo()
		{
			DelVoid invoke = new DelVoid(LogInfo_Invoke);
			// Invoke blocks this worker until LogInfo_Invoke has finished on the UI thread.
			listView1.Invoke(invoke);
		}

        private void LogInfo_Invoke()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@BeginTime", dateTimePicker1.Value.ToString("yy/MM/dd 00:00:00")),
                new SQLiteParameter("@EndTime", dateTimePicker2.Value.ToString("yy/MM/dd 23:59:59")),
                new SQLiteParameter("@QQNumber", MySession.QQNumber)
            };
            // Rows come back newest first, by descending ID.
            DataTable logInfo = SQLiteDBHelper.ExecuteDataTable("select Time,Message from WorkLog where Time>=@BeginTime and Time<=@EndTime and QQNumber=@QQNumber order by ID desc", parameters);
            ListViewItem lvi = null;
            string message = "";

            listView1.Items.Clear();
            foreach (DataRow dr in logInfo.Rows)
            {
                message = dr["Message"].ToString().Trim();
                lvi = new ListViewItem(new[] { dr["Time"].ToString().Trim(), message });
                // Messages starting with 无法完成任务 show dark red, those starting with 完成任务 show dark
                // green, and all others keep the default color.
                if (message.StartsWith("无法完成任务"))
                {
                    lvi.ForeColor = Color.DarkRed;
                }
                else if (message.StartsWith("完成任务"))
                {
                    lvi.ForeColor = Color.DarkGreen;
                }

                listView1.Items.Add(lvi);
            }
            
            // The table is cleared and disposed once its rows have been copied into list items.
            logInfo.Clear();
            logInfo.Dispose();
            DelVoid del = new DelVoid(this.EnableSearchButton);
            // This code already runs on the UI thread, so Invoke calls EnableSearchButton directly
            // before returning.
            btn_SelectLog.Invoke(del);
        }

		private void LogManager_Load(object sender, EventArgs e)
		{
		}
	}
}
