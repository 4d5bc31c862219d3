/*
 * The dialog of 批量发布: OK starts the batch. What is ticked here replaces, in every copied
 * configuration, the field of the same name before PublishTask.PrepareSubmitForBatch submits it;
 * what is not ticked is published as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UI {
	public class BatchSetConfig : Form {
		private Button btnCancel;

		private Button btnOK;

		public CheckBox cbAmount;

		/// <summary>
		/// This box starts ticked and cbAmount does not, so by default only the timing time is
		/// replaced.
		/// </summary>
		public CheckBox cbTimingTime;

		public DateTimePicker dtpTimingTime;

		/// <summary>
		/// The designer limits this to 1 through 10000 and starts it at 1, so a replaced amount is
		/// never zero.
		/// </summary>
		public NumericUpDown nudAmount;

		private IContainer components = null;

		public BatchSetConfig() {
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// OK and Cancel carry DialogResult values, so ShowDialog returns without any click
		/// handlers.
		/// </summary>
		private void InitializeComponent() {
			this.cbTimingTime = new CheckBox();
			this.dtpTimingTime = new DateTimePicker();
			this.cbAmount = new CheckBox();
			this.nudAmount = new NumericUpDown();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.nudAmount.BeginInit();
			base.SuspendLayout();
			this.cbTimingTime.AutoSize = true;
			this.cbTimingTime.Checked = true;
			this.cbTimingTime.CheckState = CheckState.Checked;
			this.cbTimingTime.Location = new Point(20, 22);
			this.cbTimingTime.Name = "cbTimingTime";
			this.cbTimingTime.Size = new Size(72, 16);
			this.cbTimingTime.TabIndex = 0;
			this.cbTimingTime.Text = "定时时间";
			this.cbTimingTime.UseVisualStyleBackColor = true;
			this.dtpTimingTime.CustomFormat = "yyyy-MM-dd HH:mm";
			this.dtpTimingTime.Format = DateTimePickerFormat.Custom;
			this.dtpTimingTime.Location = new Point(100, 19);
			this.dtpTimingTime.Name = "dtpTimingTime";
			this.dtpTimingTime.Size = new Size(140, 21);
			this.dtpTimingTime.TabIndex = 1;
			this.cbAmount.AutoSize = true;
			this.cbAmount.Location = new Point(20, 56);
			this.cbAmount.Name = "cbAmount";
			this.cbAmount.Size = new Size(60, 16);
			this.cbAmount.TabIndex = 2;
			this.cbAmount.Text = "发布量";
			this.cbAmount.UseVisualStyleBackColor = true;
			this.nudAmount.Location = new Point(100, 53);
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
			this.nudAmount.TabIndex = 3;
			this.nudAmount.Value = new decimal(new int[]{
				1,
				0,
				0,
				0
			});
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(60, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(150, 92);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			base.AcceptButton = this.btnOK;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new Size(270, 132);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.nudAmount);
			base.Controls.Add(this.cbAmount);
			base.Controls.Add(this.dtpTimingTime);
			base.Controls.Add(this.cbTimingTime);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "BatchSetConfig";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "批量发布";
			this.nudAmount.EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
