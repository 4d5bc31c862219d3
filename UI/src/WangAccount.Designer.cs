namespace UI
{
    partial class WangAccount
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmi_addWangAccount = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_DeleteWangAccount = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_updateWangAccount = new System.Windows.Forms.ToolStripMenuItem();
            this.txtWangName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btn_addWangAccount = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_updateWangAccount = new System.Windows.Forms.Button();
            this.lvWangAccount = new System.Windows.Forms.ListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "密码";
            columnHeader2.Width = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_addWangAccount,
            this.tsmi_DeleteWangAccount,
            this.tsmi_updateWangAccount});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStrip1.Size = new System.Drawing.Size(123, 70);
            // 
            // tsmi_addWangAccount
            // 
            this.tsmi_addWangAccount.Name = "tsmi_addWangAccount";
            this.tsmi_addWangAccount.Size = new System.Drawing.Size(122, 22);
            this.tsmi_addWangAccount.Text = "新增一行";
            this.tsmi_addWangAccount.Click += new System.EventHandler(this.tsmi_addWangAccount_Click);
            // 
            // tsmi_DeleteWangAccount
            // 
            this.tsmi_DeleteWangAccount.Name = "tsmi_DeleteWangAccount";
            this.tsmi_DeleteWangAccount.Size = new System.Drawing.Size(122, 22);
            this.tsmi_DeleteWangAccount.Text = "删除此行";
            this.tsmi_DeleteWangAccount.Click += new System.EventHandler(this.tsmi_DeleteWangAccount_Click);
            // 
            // tsmi_updateWangAccount
            // 
            this.tsmi_updateWangAccount.Name = "tsmi_updateWangAccount";
            this.tsmi_updateWangAccount.Size = new System.Drawing.Size(122, 22);
            this.tsmi_updateWangAccount.Text = "修改此行";
            this.tsmi_updateWangAccount.Click += new System.EventHandler(this.tsmi_updateWangAccount_Click);
            // 
            // txtWangName
            // 
            this.txtWangName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtWangName.Location = new System.Drawing.Point(76, 366);
            this.txtWangName.Name = "txtWangName";
            this.txtWangName.Size = new System.Drawing.Size(170, 21);
            this.txtWangName.TabIndex = 2;
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtPassword.Location = new System.Drawing.Point(333, 366);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(170, 21);
            this.txtPassword.TabIndex = 3;
            // 
            // btn_addWangAccount
            // 
            this.btn_addWangAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_addWangAccount.Location = new System.Drawing.Point(192, 400);
            this.btn_addWangAccount.Name = "btn_addWangAccount";
            this.btn_addWangAccount.Size = new System.Drawing.Size(90, 25);
            this.btn_addWangAccount.TabIndex = 4;
            this.btn_addWangAccount.Text = "确认增加";
            this.btn_addWangAccount.UseVisualStyleBackColor = true;
            this.btn_addWangAccount.Click += new System.EventHandler(this.btn_addWangAccount_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 373);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "旺旺名：";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(271, 369);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "密码：";
            // 
            // btn_updateWangAccount
            // 
            this.btn_updateWangAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_updateWangAccount.Enabled = false;
            this.btn_updateWangAccount.Location = new System.Drawing.Point(333, 400);
            this.btn_updateWangAccount.Name = "btn_updateWangAccount";
            this.btn_updateWangAccount.Size = new System.Drawing.Size(90, 25);
            this.btn_updateWangAccount.TabIndex = 8;
            this.btn_updateWangAccount.Text = "确认修改";
            this.btn_updateWangAccount.UseVisualStyleBackColor = true;
            this.btn_updateWangAccount.Click += new System.EventHandler(this.btn_updateWangAccount_Click);
            // 
            // lvWangAccount
            // 
            this.lvWangAccount.AllowColumnReorder = true;
            this.lvWangAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvWangAccount.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader1,
            columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.lvWangAccount.ContextMenuStrip = this.contextMenuStrip1;
            this.lvWangAccount.FullRowSelect = true;
            this.lvWangAccount.GridLines = true;
            this.lvWangAccount.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvWangAccount.HideSelection = false;
            this.lvWangAccount.Location = new System.Drawing.Point(-2, 26);
            this.lvWangAccount.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lvWangAccount.MultiSelect = false;
            this.lvWangAccount.Name = "lvWangAccount";
            this.lvWangAccount.Size = new System.Drawing.Size(773, 335);
            this.lvWangAccount.TabIndex = 21;
            this.lvWangAccount.UseCompatibleStateImageBehavior = false;
            this.lvWangAccount.View = System.Windows.Forms.View.Details;
            this.lvWangAccount.SelectedIndexChanged += new System.EventHandler(this.lvWangAccount_SelectedIndexChanged);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "ID";
            this.columnHeader5.Width = 0;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "旺旺名";
            this.columnHeader1.Width = 159;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "收藏店铺次数";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "收藏商品次数";
            this.columnHeader4.Width = 120;
            // 
            // WangAccount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(771, 440);
            this.Controls.Add(this.lvWangAccount);
            this.Controls.Add(this.txtWangName);
            this.Controls.Add(this.btn_updateWangAccount);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btn_addWangAccount);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WangAccount";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.WangAccount_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmi_addWangAccount;
        private System.Windows.Forms.ToolStripMenuItem tsmi_DeleteWangAccount;
        private System.Windows.Forms.ToolStripMenuItem tsmi_updateWangAccount;
        private System.Windows.Forms.TextBox txtWangName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btn_addWangAccount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_updateWangAccount;
        private System.Windows.Forms.ListView lvWangAccount;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
    }
}
