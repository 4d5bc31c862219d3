/*
 * Handles the password-change dialog. The checks for blank boxes and a mismatch come first, so no
 * request is sent until both pass. Then one post goes to the server that BLLGetServer picks. The
 * dialog closes only on a reply of "1"; every other outcome shows a message and leaves the boxes
 * filled for another try.
 */
namespace UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Lib;
    using Mod;
    using BLL;

    /// <summary>
    /// 修改密码: the old password, the new one twice. The server checks the old one ("1" changed,
    /// "2" the old one is wrong); on success the session keeps the new one for later posts.
    /// </summary>
    public class ChangePassword : Form
    {
        private Button btnCancel;
        private Button btnOK;
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox txtNewPassword;
        private TextBox txtNewPassword2;
        private TextBox txtOldPassword;

        public ChangePassword()
        {
            this.InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The blank test trims, but the untrimmed text is what gets compared and sent, so
            // leading and trailing spaces count as part of the password.
            if (this.txtOldPassword.Text.Trim() == "" || this.txtNewPassword.Text.Trim() == "" || this.txtNewPassword2.Text.Trim() == "")
            {
                MessageBox.Show("密码不能为空");
                return;
            }
            if (this.txtNewPassword.Text != this.txtNewPassword2.Text)
            {
                MessageBox.Show("两次输入的新密码不一致");
                return;
            }
            // Escaping stops characters such as & or = inside a password from splitting the form
            // fields; "a&b" is sent as "a%26b".
            string postdata = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword)
                            + "&OldPassword=" + Uri.EscapeDataString(this.txtOldPassword.Text) + "&NewPassword=" + Uri.EscapeDataString(this.txtNewPassword.Text);
            string response;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/ChangePassword.ashx", ref postdata);
            }
            catch (Exception)
            {
                // A failed post marks this server unusable, so the next try goes to the next
                // server that Get still accepts.
                server.CanUse = false;
                MessageBox.Show("网络错误，请稍后再试");
                return;
            }
            switch (response)
            {
                case "1":
                    // The session keeps the new password so that later posts that send
                    // MySession.LoginPassword still authenticate.
                    MySession.LoginPassword = this.txtNewPassword.Text;
                    MessageBox.Show("修改密码成功");
                    base.Close();
                    break;
                case "2":
                    MessageBox.Show("原密码错误");
                    break;
                default:
                    MessageBox.Show("修改密码失败，请稍后再试");
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.txtOldPassword = new TextBox();
            this.txtNewPassword = new TextBox();
            this.txtNewPassword2 = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(28, 23);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "原密码：";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(28, 53);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "新密码：";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(28, 83);
            this.label3.Name = "label3";
            this.label3.Size = new Size(77, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "确认新密码：";
            this.txtOldPassword.Location = new Point(110, 19);
            this.txtOldPassword.Name = "txtOldPassword";
            this.txtOldPassword.PasswordChar = '*';
            this.txtOldPassword.Size = new Size(150, 21);
            this.txtOldPassword.TabIndex = 1;
            this.txtNewPassword.Location = new Point(110, 49);
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.PasswordChar = '*';
            this.txtNewPassword.Size = new Size(150, 21);
            this.txtNewPassword.TabIndex = 3;
            this.txtNewPassword2.Location = new Point(110, 79);
            this.txtNewPassword2.Name = "txtNewPassword2";
            this.txtNewPassword2.PasswordChar = '*';
            this.txtNewPassword2.Size = new Size(150, 21);
            this.txtNewPassword2.TabIndex = 5;
            this.btnOK.Location = new Point(74, 118);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(169, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            base.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(308, 160);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtOldPassword);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtNewPassword);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.txtNewPassword2);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ChangePassword";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "修改密码";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
