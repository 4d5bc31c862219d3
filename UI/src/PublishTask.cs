/*
 * The 主界面 tab: the fields of one task configuration and the button that publishes it. A
 * publish posts the configuration with the session to the server, which takes 发布量 × 单价
 * coins. BLLCopyTaskConfig loads a published configuration into the fields, and TaskManage's
 * batch publish submits them again through PrepareSubmitForBatch from its own thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UI.BLL;
using UI.Lib;

namespace UI {
	public class PublishTask : Form {
		public Button btnSubmitTask;

		public CheckBox cbConnectEnshrine;

		public DateTimePicker dtpTimingTime;

		private Label label1;

		private Label label2;

		private Label label3;

		private Label label4;

		private Label label5;

		private Label label6;

		private Label label7;

		public NumericUpDown nudAmount;

		public NumericUpDown nudInterval;

		public NumericUpDown nudPrice;

		public TextBox txtKeyword;

		public TextBox txtWangWang;

		private IContainer components = null;

		public PublishTask() {
			this.InitializeComponent();
		}

		private void btnSubmitTask_Click(object sender, EventArgs e) {
			string postdata = this.GetPostData();
			if (postdata == null) {
				return;
			}
			string[] arr = this.Submit(postdata);
			if (arr == null) {
				MessageBox.Show("网络错误，发布失败");
				return;
			}
			this.ShowResult(arr);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The post for the fields as they stand, or null after a message naming the empty field.
		/// </summary>
		private string GetPostData() {
			if (this.txtKeyword.Text.Trim() == "") {
				MessageBox.Show("请输入关键词");
				return null;
			}
			if (this.txtWangWang.Text.Trim() == "") {
				MessageBox.Show("请输入旺旺名或ID");
				return null;
			}
			return "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID
				+ "&QQNumber=" + MySession.QQNumber
				+ "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword)
				+ "&Keyword=" + Uri.EscapeDataString(this.txtKeyword.Text.Trim())
				+ "&WangWang=" + Uri.EscapeDataString(this.txtWangWang.Text.Trim())
				+ "&Amount=" + this.nudAmount.Value
				+ "&TimingTime=" + Uri.EscapeDataString(this.dtpTimingTime.Value.ToString("yyyy-MM-dd HH:mm"))
				+ "&Interval=" + this.nudInterval.Value
				+ "&Price=" + this.nudPrice.Value
				+ "&Enshrine=" + (this.cbConnectEnshrine.Checked ? "1" : "0");
		}

		/// <summary>
		/// Runs on the UI thread through Invoke: the batch dialog's settings go into the fields
		/// first, then the post is read from them.
		/// </summary>
		private string GetPostDataForBatch() {
			BatchSetConfig bsc = FormPool.TaskManage.bsc;
			if (bsc != null) {
				if (bsc.cbTimingTime.Checked) {
					this.dtpTimingTime.Value = bsc.dtpTimingTime.Value;
				}
				if (bsc.cbAmount.Checked) {
					this.nudAmount.Value = bsc.nudAmount.Value;
				}
			}
			return this.GetPostData();
		}

		private void InitializeComponent() {
			this.label1 = new Label();
			this.txtKeyword = new TextBox();
			this.label2 = new Label();
			this.txtWangWang = new TextBox();
			this.label3 = new Label();
			this.nudAmount = new NumericUpDown();
			this.label4 = new Label();
			this.dtpTimingTime = new DateTimePicker();
			this.label5 = new Label();
			this.nudInterval = new NumericUpDown();
			this.label6 = new Label();
			this.nudPrice = new NumericUpDown();
			this.label7 = new Label();
			this.cbConnectEnshrine = new CheckBox();
			this.btnSubmitTask = new Button();
			this.nudAmount.BeginInit();
			this.nudInterval.BeginInit();
			this.nudPrice.BeginInit();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(30, 30);
			this.label1.Name = "label1";
			this.label1.Size = new Size(41, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "关键词";
			this.txtKeyword.Location = new Point(110, 26);
			this.txtKeyword.Name = "txtKeyword";
			this.txtKeyword.Size = new Size(200, 21);
			this.txtKeyword.TabIndex = 1;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(30, 62);
			this.label2.Name = "label2";
			this.label2.Size = new Size(65, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "旺旺名或ID";
			this.txtWangWang.Location = new Point(110, 58);
			this.txtWangWang.Name = "txtWangWang";
			this.txtWangWang.Size = new Size(200, 21);
			this.txtWangWang.TabIndex = 3;
			this.label3.AutoSize = true;
			this.label3.Location = new Point(30, 94);
			this.label3.Name = "label3";
			this.label3.Size = new Size(41, 12);
			this.label3.TabIndex = 4;
			this.label3.Text = "发布量";
			this.nudAmount.Location = new Point(110, 90);
			this.nudAmount.Maximum = new decimal(new int[]{
				10000,
				0,
				0,
				0
			});
			this.nudAmount.Minimum = new decimal(new int[]{
				1,
				0,
				0,
				0
			});
			this.nudAmount.Name = "nudAmount";
			this.nudAmount.Size = new Size(80, 21);
			this.nudAmount.TabIndex = 5;
			this.nudAmount.Value = new decimal(new int[]{
				1,
				0,
				0,
				0
			});
			this.label4.AutoSize = true;
			this.label4.Location = new Point(30, 126);
			this.label4.Name = "label4";
			this.label4.Size = new Size(53, 12);
			this.label4.TabIndex = 6;
			this.label4.Text = "定时时间";
			this.dtpTimingTime.CustomFormat = "yyyy-MM-dd HH:mm";
			this.dtpTimingTime.Format = DateTimePickerFormat.Custom;
			this.dtpTimingTime.Location = new Point(110, 122);
			this.dtpTimingTime.Name = "dtpTimingTime";
			this.dtpTimingTime.Size = new Size(140, 21);
			this.dtpTimingTime.TabIndex = 7;
			this.label5.AutoSize = true;
			this.label5.Location = new Point(30, 158);
			this.label5.Name = "label5";
			this.label5.Size = new Size(65, 12);
			this.label5.TabIndex = 8;
			this.label5.Text = "间隔(分钟)";
			this.nudInterval.Location = new Point(110, 154);
			this.nudInterval.Maximum = new decimal(new int[]{
				1440,
				0,
				0,
				0
			});
			this.nudInterval.Name = "nudInterval";
			this.nudInterval.Size = new Size(80, 21);
			this.nudInterval.TabIndex = 9;
			this.nudInterval.Value = new decimal(new int[]{
				5,
				0,
				0,
				0
			});
			this.label6.AutoSize = true;
			this.label6.Location = new Point(30, 190);
			this.label6.Name = "label6";
			this.label6.Size = new Size(29, 12);
			this.label6.TabIndex = 10;
			this.label6.Text = "单价";
			this.nudPrice.DecimalPlaces = 1;
			this.nudPrice.Increment = new decimal(new int[]{
				1,
				0,
				0,
				65536
			});
			this.nudPrice.Location = new Point(110, 186);
			this.nudPrice.Minimum = new decimal(new int[]{
				1,
				0,
				0,
				65536
			});
			this.nudPrice.Name = "nudPrice";
			this.nudPrice.Size = new Size(80, 21);
			this.nudPrice.TabIndex = 11;
			this.nudPrice.Value = new decimal(new int[]{
				1,
				0,
				0,
				0
			});
			this.label7.AutoSize = true;
			this.label7.Location = new Point(196, 190);
			this.label7.Name = "label7";
			this.label7.Size = new Size(29, 12);
			this.label7.TabIndex = 12;
			this.label7.Text = "刀币";
			this.cbConnectEnshrine.AutoSize = true;
			this.cbConnectEnshrine.Location = new Point(110, 218);
			this.cbConnectEnshrine.Name = "cbConnectEnshrine";
			this.cbConnectEnshrine.Size = new Size(48, 16);
			this.cbConnectEnshrine.TabIndex = 13;
			this.cbConnectEnshrine.Text = "收藏";
			this.cbConnectEnshrine.UseVisualStyleBackColor = true;
			this.btnSubmitTask.Location = new Point(110, 250);
			this.btnSubmitTask.Name = "btnSubmitTask";
			this.btnSubmitTask.Size = new Size(100, 28);
			this.btnSubmitTask.TabIndex = 14;
			this.btnSubmitTask.Text = "发布任务";
			this.btnSubmitTask.UseVisualStyleBackColor = true;
			this.btnSubmitTask.Click += new EventHandler(this.btnSubmitTask_Click);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(893, 477);
			base.Controls.Add(this.btnSubmitTask);
			base.Controls.Add(this.cbConnectEnshrine);
			base.Controls.Add(this.label7);
			base.Controls.Add(this.nudPrice);
			base.Controls.Add(this.label6);
			base.Controls.Add(this.nudInterval);
			base.Controls.Add(this.label5);
			base.Controls.Add(this.dtpTimingTime);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.nudAmount);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.txtWangWang);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.txtKeyword);
			base.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "PublishTask";
			this.ShowIcon = false;
			this.nudAmount.EndInit();
			this.nudInterval.EndInit();
			this.nudPrice.EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Loads a configuration as CopyTaskConfig.ashx gives it
		/// (关键词|旺旺名或ID|发布量|定时时间|间隔|单价|收藏) and shows this tab.
		/// </summary>
		public void LoadTaskConfig(string[] arr) {
			this.txtKeyword.Text = arr[0];
			this.txtWangWang.Text = arr[1];
			this.nudAmount.Value = decimal.Parse(arr[2]);
			this.dtpTimingTime.Value = DateTime.Parse(arr[3]);
			this.nudInterval.Value = decimal.Parse(arr[4]);
			this.nudPrice.Value = decimal.Parse(arr[5]);
			this.cbConnectEnshrine.Checked = arr[6] == "1";
			TabPage page = this.Parent as TabPage;
			if (page != null) {
				(page.Parent as TabControl).SelectedTab = page;
			}
		}

		/// <summary>
		/// Runs on TaskManage's batch thread. 0: a field is empty or the server refused this
		/// configuration, go on with the next row; 1: published; 2: too few coins, and 3: network
		/// error, both stop the batch.
		/// </summary>
		public int PrepareSubmitForBatch() {
			string postdata = (string)this.Invoke(new Func<string>(this.GetPostDataForBatch));
			if (postdata == null) {
				return 0;
			}
			string[] arr = this.Submit(postdata);
			if (arr == null) {
				MessageBox.Show("网络错误，批量发布停止");
				return 3;
			}
			if (arr[0] == "1") {
				return 1;
			}
			if (arr[0] == "2") {
				this.ShowResult(arr);
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Code "1|TaskConfigID|balance" published, "2|balance" too few coins, "0" refused.
		/// </summary>
		private void ShowResult(string[] arr) {
			switch (arr[0]) {
				case "0":
					MessageBox.Show("发布失败，请检查任务设置后再试", "任务发布失败");
					break;
				case "1":
					MessageBox.Show("发布成功，批号" + arr[1] + "，剩余" + arr[2] + "刀币", "任务发布成功");
					break;
				case "2":
					MessageBox.Show("刀币不足，发布量×单价超过剩余的" + arr[1] + "刀币，请充值", "任务发布失败");
					break;
			}
		}

		/// <summary>
		/// The server's reply split on '|', or null when the post fails.
		/// </summary>
		private string[] Submit(string postdata) {
			UI.Mod.Server server = BLLGetServer.Get();
			try {
				return Http.Post(server.Host + "ashxs/PublishTask.ashx", ref postdata).Split('|');
			} catch (Exception) {
				server.CanUse = false;
				return null;
			}
		}
	}
}
