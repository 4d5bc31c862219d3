/*
 * Counts down once per second from the given seconds. The timer starts on Load, and each tick
 * decrements the count and relabels the button. Reaching zero stops the timer and sets
 * DialogResult, which closes a modal ShowDialog.
 */
namespace UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A modal message that closes itself when its seconds run out; the button shows how many are
    /// left.
    /// </summary>
    public class DelayMsgBox : Form
    {
        private Button btnOK;
        private Label lblMessage;
        private Timer timer1;
        private int seconds;

        public DelayMsgBox(string text, int seconds)
        {
            this.seconds = seconds;
            this.InitializeComponent();
            this.lblMessage.Text = text;
            this.btnOK.Text = "确定(" + seconds + ")";
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnOK = new Button();
            this.timer1 = new Timer();
            this.lblMessage.Location = new Point(12, 20);
            this.lblMessage.Size = new Size(296, 40);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(116, 70);
            this.btnOK.Size = new Size(88, 24);
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(320, 106);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.TopMost = true;
            this.Load += new EventHandler(this.DelayMsgBox_Load);
        }

        private void DelayMsgBox_Load(object sender, EventArgs e)
        {
            this.timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.seconds--;
            this.btnOK.Text = "确定(" + this.seconds + ")";
            // A start of 0 or less still closes on the first tick, one second after Load; a start
            // of 3 closes on the third tick.
            if (this.seconds <= 0)
            {
                this.timer1.Stop();
                this.DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.timer1.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
