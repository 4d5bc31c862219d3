/*
 * Dialog that shows a captcha image, accepts a four-character answer and closes itself when its
 * countdown reaches zero. On load, the image comes from a cache file; the refresh link downloads a
 * new image for the stored session id. Two worker threads drive the timing: one counts down once
 * per second into the message label, and the other blinks the title after bad input. Both route UI
 * changes through Invoke and are passed to ThreadPool.AbortThread on dispose. The checkbox writes
 * its inverse onto the publish form's checkbox.
 */
using System;
using System.Threading;
using System.Windows.Forms;
namespace UI
{
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Net;
	using System.Text.RegularExpressions;

	public class Captcha : Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.CheckBox cbNotEnshrine;
		private System.Windows.Forms.PictureBox pictureBox1;
		public TextBox txtInput;
		private Thread Countdown = null;
		private Thread DisplayNotice = null;
		private string SessionID = "";
		/// <summary>
		/// Seconds left before the dialog closes itself. The countdown thread decrements it, and
		/// some constructors replace the default of 30.
		/// </summary>
		private int timeLeft = 30;
        private IContainer components = null;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.LinkLabel lblRefresh;
		private Label lblTitle;

		public Captcha()
		{
            this.InitializeComponent();
		}

		public Captcha(int timeLeft)
		{
            this.InitializeComponent();
            this.timeLeft = timeLeft;
		}

		public Captcha(string sessionID)
		{
            this.InitializeComponent();
            this.SessionID = sessionID;
		}

		public Captcha(int timeLeft, string title)
		{
            this.InitializeComponent();
            this.timeLeft = timeLeft;
            this.lblTitle.Text = title;
		}

		public Captcha(string sessionID, string title)
		{
            this.InitializeComponent();
            this.SessionID = sessionID;
            this.lblTitle.Text = title;
		}

		public Captcha(string sessionID, int timeLeft, string title)
		{
            this.InitializeComponent();
            this.SessionID = sessionID;
            this.timeLeft = timeLeft;
            this.lblTitle.Text = title;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The trimmed input must be exactly four ASCII letters or digits: 'a3Zk' passes, while
			// 'a3Z' and 'a3Z!' fail.
			Regex regex = new Regex("^[0-9a-zA-Z]{4}$");
			if (regex.IsMatch(this.txtInput.Text.Trim()))
			{
				// Setting DialogResult ends a ShowDialog call with OK.
				base.DialogResult = DialogResult.OK;
			}
			else
			{
                this.lblTitle.Text = "必须是4位的字母或数字";
                this.lblTitle.ForeColor = Color.Red;
                this.txtInput.Focus();
                // Every invalid attempt starts a new blink thread, and only the latest one is kept
                // in DisplayNotice.
                this.DisplayNotice = new Thread(new ThreadStart(this.DisplayNotice_Run));
                this.DisplayNotice.Start();
			}
		}

		private void Captcha_Load(object sender, EventArgs e)
		{
			string filename = Application.StartupPath + @"\cache\captcha.jpg";
			if (File.Exists(filename))
			{
				// FileShare.ReadWrite allows opening the cache file while another handle writes
				// it. The bytes are copied to memory so the file can be closed while the Image
				// keeps its own source stream.
				FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				MemoryStream memory = new MemoryStream();
				stream.CopyTo(memory);
				memory.Position = 0;
				this.pictureBox1.Image = Image.FromStream(memory);
				stream.Close();
				stream.Dispose();
			}
            this.Countdown = new Thread(new ThreadStart(this.ShowCountdownMessage));
            this.Countdown.Start();
            base.Activate();
		}

		private void cbNotEnshrine_CheckedChanged(object sender, EventArgs e)
		{
            // Checking 'no more' here unchecks the publish form's box, and unchecking it checks
            // that box.
            FormPool.PublishTaskForm.cbConnectEnshrine.Checked = !this.cbNotEnshrine.Checked;
		}

		private void ChangeState(int i)
		{
			// Even counts show the title and odd counts hide it. Counts 0 to 6 blink it and leave
			// it visible at 6.
			if ((i % 2) == 0)
			{
                this.lblTitle.Visible = true;
			}
			else
			{
                this.lblTitle.Visible = false;
			}
		}

		private void DisplayNotice_Run()
		{
			int count = 0;
			DelVoidInt changeState = new DelVoidInt(this.ChangeState);
			while (count < 7)
			{
                // ChangeState runs on the UI thread through Invoke, because this worker thread
                // cannot touch the label directly.
                this.lblTitle.Invoke(changeState, new object[] { count });
				count++;
				Thread.Sleep(200);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Both worker threads are handed to ThreadPool.AbortThread before the controls they
			// Invoke on are disposed.
			ThreadPool.AbortThread(this.Countdown);
			ThreadPool.AbortThread(this.DisplayNotice);
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.txtInput = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.cbNotEnshrine = new System.Windows.Forms.CheckBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblRefresh = new System.Windows.Forms.LinkLabel();
			this.lblTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			base.SuspendLayout();
			this.txtInput.Font = new System.Drawing.Font("宋体", 16F);
			this.txtInput.ForeColor = System.Drawing.Color.Red;
			this.txtInput.Location = new System.Drawing.Point(5, 49);
			this.txtInput.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(106, 32);
			this.txtInput.TabIndex = 0;
			this.txtInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtInput_KeyDown);
			this.pictureBox1.Location = new System.Drawing.Point(5, 21);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(75, 19);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			this.btnOK.Location = new System.Drawing.Point(121, 48);
			this.btnOK.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(67, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.cbNotEnshrine.AutoSize = true;
			this.cbNotEnshrine.Location = new System.Drawing.Point(127, 80);
			this.cbNotEnshrine.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cbNotEnshrine.Name = "cbNotEnshrine";
			this.cbNotEnshrine.Size = new System.Drawing.Size(84, 16);
			this.cbNotEnshrine.TabIndex = 3;
			this.cbNotEnshrine.Text = "不再接收藏";
			this.cbNotEnshrine.UseVisualStyleBackColor = true;
			this.cbNotEnshrine.CheckedChanged += new System.EventHandler(this.cbNotEnshrine_CheckedChanged);
			this.lblMessage.AutoSize = true;
			this.lblMessage.ForeColor = System.Drawing.Color.Red;
			this.lblMessage.Location = new System.Drawing.Point(3, 87);
			this.lblMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(11, 12);
			this.lblMessage.TabIndex = 4;
			this.lblMessage.Text = "b";
			this.lblRefresh.AutoSize = true;
			this.lblRefresh.Location = new System.Drawing.Point(116, 23);
			this.lblRefresh.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblRefresh.Name = "lblRefresh";
			this.lblRefresh.Size = new System.Drawing.Size(89, 12);
			this.lblRefresh.TabIndex = 5;
			this.lblRefresh.TabStop = true;
			this.lblRefresh.Text = "看不清，换一张";
			this.lblRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblRefresh_LinkClicked);
			this.lblTitle.AutoSize = true;
			this.lblTitle.Location = new System.Drawing.Point(40, 0);
			this.lblTitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(77, 12);
			this.lblTitle.TabIndex = 6;
			this.lblTitle.Text = "请输入验证码";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(218, 108);
			base.Controls.Add(this.lblTitle);
			base.Controls.Add(this.lblRefresh);
			base.Controls.Add(this.lblMessage);
			base.Controls.Add(this.cbNotEnshrine);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.pictureBox1);
			base.Controls.Add(this.txtInput);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Captcha";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			base.TopMost = true;
			base.Load += new System.EventHandler(this.Captcha_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void lblMessage_Invoke()
		{
			this.lblMessage.Text = "请输入验证码 " + this.timeLeft + "秒后失败";
		}

		private void lblRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			WebClient wc = new WebClient();
			// The image downloads asynchronously, and the completion handler below swaps in the
			// new picture.
			wc.DownloadDataAsync(new Uri("https://regcheckcode.taobao.com/auction/checkcode?sessionID=" + this.SessionID + "&rad=0.10873314545662949&_r_=1386575805024"));
            wc.DownloadDataCompleted += new DownloadDataCompletedEventHandler(this.webClient_DownloadDataCompleted);
		}

		private void ShowCountdownMessage()
		{
            DelVoid invoke = new DelVoid(this.lblMessage_Invoke);
			// The loop stops at zero or when the label's handle is gone. Because the label shows
			// the value before decrementing, 30 seconds display 30 down to 1.
			while ((this.timeLeft > 0) && this.lblMessage.IsHandleCreated)
			{
                this.lblMessage.Invoke(invoke);
				this.timeLeft--;
				Thread.Sleep(1000);
			}
            if (this.IsHandleCreated)
            {
                // Close is invoked on the UI thread, and only while the form still has a handle.
                this.Invoke(new DelVoid(this.Close));
            }
		}

		private void txtInput_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
                this.btnOK.PerformClick();
			}
		}

		private void webClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			((WebClient)sender).Dispose();
			// A failed or cancelled download keeps the current picture.
			if (e.Error != null || e.Cancelled)
			{
				return;
			}
			MemoryStream stream = new MemoryStream(e.Result);
			// The memory stream is left open because the Image reads from it for as long as it
			// lives.
			this.pictureBox1.Image = Image.FromStream(stream);
		}
	}
}
