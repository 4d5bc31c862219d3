/*
 * Shows a fixed-size centred dialog with the message above a red hint; its one button returns
 * DialogResult.OK and also answers Enter.
 */
namespace UI
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A modal message with a hint line under it.
    /// </summary>
    public class MsgBox : Form
    {
        private Button btnOK;
        private Label lblHint;
        private Label lblMessage;

        public MsgBox(string text, string hint)
        {
            this.InitializeComponent();
            this.lblMessage.Text = text;
            this.lblHint.Text = hint;
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.lblHint = new Label();
            this.btnOK = new Button();
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Size = new Size(456, 80);
            this.lblHint.ForeColor = Color.Red;
            this.lblHint.Location = new Point(12, 96);
            this.lblHint.Size = new Size(456, 20);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(196, 124);
            this.btnOK.Size = new Size(88, 24);
            this.btnOK.Text = "确定";
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(480, 160);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "提示";
        }
    }
}
