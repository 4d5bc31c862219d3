/*
 * Lists published task configurations in a Windows Forms window, with their subtasks shown as
 * child rows under each parent row. A parent row has a number in column 0, and a child row has a
 * blank column 0. Searches, timed refresh, batch delete and batch publish each run on a background
 * thread and return results to the window through Invoke. The date labels fill both date pickers
 * and then press the search button. Before a sort, a check-all or a batch action, every parent is
 * collapsed so that the list holds only parent rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MyControl;
using UI.BLL;
using UI.Mod;

namespace UI {
	public class TaskManage : Form {
		public Button btnSearch;

		public CheckBox cbAutoSearchTask;

		private ColumnHeader columnHeader0;

		private ColumnHeader columnHeader1;

		private ColumnHeader columnHeader11;

		private ColumnHeader columnHeader12;

		private ColumnHeader columnHeader13;

		private ColumnHeader columnHeader14;

		private ColumnHeader columnHeader2;

		private ColumnHeader columnHeader3;

		private ColumnHeader columnHeader4;

		private ColumnHeader columnHeader5;

		private ColumnHeader columnHeader6;

		private ColumnHeader columnHeader7;

		private ColumnHeader columnHeader8;

		private ColumnHeader columnHeader9;

		private ContextMenuStrip contextMenuStrip1;

		public DateTimePicker dtpBeginTime;

		public DateTimePicker dtpEndTime;

		internal ImageList imageList1;

		private Label label1;

		private Label label14;

		private Label label5;

		public Label lblOneWeek;

		public Label lblToDay;

		public Label lblTwoDays;

		public ListViewNF lvNF;

		/// <summary>
		/// Mouse position, in list coordinates, of the last left click. Used to tell whether the
		/// click landed on a row's expand area in column 0.
		/// </summary>
		private Point mouseDownPoint;

		private NumericUpDown nudIntervalTimeForSearchTask;

		private StatusStrip statusStrip1;

		private ToolStripMenuItem tsmiCopy;

		private ToolStripMenuItem tsmiDelete;

		public ToolStripMenuItem tsmiDeleteSelected;

		public ToolStripMenuItem tsmiRePublishSelected;

		private ToolStripMenuItem tsmiUpdate;

		private ToolStripStatusLabel tsslMessage;

		public BatchSetConfig bsc = null;

		private IContainer components = null;

		/// <summary>
		/// Index of the column the list is sorted by. Its header text always ends with an arrow
		/// character that sorting strips or replaces. It starts at 11, the scheduled-time column,
		/// whose header ends in a down arrow to match the initial Descending order.
		/// </summary>
		private int sortColumnIndex = 11;

		private SortOrder sortDirect = SortOrder.Descending;

		/// <summary>
		/// Held so that Dispose can abort an unfinished batch delete or batch publish.
		/// </summary>
		public Thread threadForDeleted = null;

		public Thread threadForPublish = null;

		public TaskManage() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Runs on threadForPublish. It always takes the first checked row and unchecks it, on the
		/// UI thread, so CheckedItems shrinks and the loop ends. A row whose configuration can't be
		/// read, or a result of 0, moves straight to the next row, 1 shows a success status and
		/// waits one second, and any other value stops the batch. Afterwards it refreshes the timer
		/// and the list and restores the publish button's text.
		/// </summary>
		private void BatchPublish() {
			while ((int)this.lvNF.Invoke(new Func<int>(() => this.lvNF.CheckedItems.Count)) > 0) {
				bool firstSuccess = BLLCopyTaskConfig.Go((long)this.lvNF.Invoke(new Func<long>(this.UncheckFirstChecked)));
				int result = firstSuccess ? FormPool.PublishTaskForm.PrepareSubmitForBatch() : 0;
				if (result != 0) {
					if (result == 1) {
						DelVoidString d = new DelVoidString(this.SetStatus);
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "-发布成功"
						});
					} else {
						break;
					}
					Thread.Sleep(1000);
				}
			}
			BLLRefreshTimer.Go();
			BLLSearchTaskConfigList.Go();
			FormPool.PublishTaskForm.btnSubmitTask.Invoke(new MethodInvoker(() => FormPool.PublishTaskForm.btnSubmitTask.Text = "发布任务"));
			new DialogMsg("完成批量发布");
		}

		/// <summary>
		/// Disables the button until PrepareSearch has finished, so that two searches cannot
		/// overlap.
		/// </summary>
		private void btnSearchTask_Click(object sender, EventArgs e) {
			this.contextMenuStrip1.Visible = false;
			this.btnSearch.Enabled = false;
			this.btnSearch.Text = "查询中...";
			new Thread(new ThreadStart(this.PrepareSearch)).Start();
		}

		/// <summary>
		/// Checking starts a Refresh loop in the shared ThreadPool.Refresh slot. Unchecking aborts
		/// that thread unless it is already aborted.
		/// </summary>
		private void cbAutoSearchTask_CheckedChanged(object sender, EventArgs e) {
			if (this.cbAutoSearchTask.Checked) {
				ThreadPool.Refresh = new Thread(new ThreadStart(this.Refresh));
				ThreadPool.Refresh.Start();
				return;
			}
			if (ThreadPool.Refresh != null && ThreadPool.Refresh.ThreadState != ThreadState.Aborted) {
				ThreadPool.Refresh.Abort();
			}
		}

		/// <summary>
		/// Disables the menu when no row is selected, because every menu action reads the selected
		/// row.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e) {
			if (this.lvNF.SelectedItems.Count > 0) {
				this.lvNF.ContextMenuStrip.Enabled = true;
				return;
			}
			this.lvNF.ContextMenuStrip.Enabled = false;
		}

		/// <summary>
		/// C, D and R act as shortcuts for the copy, delete and refresh items while the menu is
		/// open.
		/// </summary>
		private void contextMenuStrip1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
			if (e.KeyCode == Keys.C) {
				this.BeginInvoke(new MethodInvoker(this.tsmiCopy.PerformClick));
			}
			if (e.KeyCode == Keys.D) {
				this.BeginInvoke(new MethodInvoker(this.tsmiDelete.PerformClick));
			}
			if (e.KeyCode == Keys.R) {
				this.BeginInvoke(new MethodInvoker(this.tsmiUpdate.PerformClick));
			}
		}

		/// <summary>
		/// Runs on threadForDeleted and drains the checked rows the same way as BatchPublish. Each
		/// reply is a '|'-separated string whose first field is a code. For example, "4|3|12.50"
		/// removes the row and reports 3 deleted and a refund of 12, because the cast truncates.
		/// Only codes 1, 4 and 5 remove the row, on the UI thread. A post that fails counts as code
		/// 0. A code outside 0 to 5 produces no message.
		/// </summary>
		private void DeleteSelected() {
			while ((int)this.lvNF.Invoke(new Func<int>(() => this.lvNF.CheckedItems.Count)) > 0) {
				long taskConfigID = (long)this.lvNF.Invoke(new Func<long>(this.UncheckFirstChecked));
				string result = BLLDeleteTaskConfig.Go(taskConfigID) ?? "0";
				string[] info = result.Split(new char[]{
					'|'
				});
				// Each message goes through SetStatusForDeleted, so it is both shown and appended
				// to the daily log.
				DelVoidString d = new DelVoidString(this.SetStatusForDeleted);
				switch (info[0]) {
					case "0":
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "任务" + taskConfigID + "删除失败，本次任务删除失败，可能服务器繁忙，请稍后再试..."
						});
						break;
					case "1":
						this.lvNF.Invoke(new Action<long>(this.RemoveByTaskConfigID), new object[]{ taskConfigID });
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "任务" + taskConfigID + "删除成功"
						});
						break;
					case "2":
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "任务" + taskConfigID + "删除失败，本条任务已全部被接，任务正在执行中\n\n无法删除，请刷新查看..."
						});
						break;
					case "3":
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "任务" + taskConfigID + "删除" + info[1] + "个。有些在被做，没被删除"
						});
						break;
					case "4":
						this.lvNF.Invoke(new Action<long>(this.RemoveByTaskConfigID), new object[]{ taskConfigID });
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "任务" + taskConfigID + "删除成功，本次共删除未被接的数量" + info[1] + "个，共计成功退回" + (int)decimal.Parse(info[2]) + "刀币"
						});
						break;
					case "5":
						this.lvNF.Invoke(new Action<long>(this.RemoveByTaskConfigID), new object[]{ taskConfigID });
						this.statusStrip1.Invoke(d, new object[]{
							DateTime.Now.ToString() + "任务" + taskConfigID + "删除成功，本次共删除未被接的数量" + info[2] + "个，共计成功退回" + (int)decimal.Parse(info[3]) + "刀币，其中有" + info[1] + "个，无被删除"
						});
						break;
				}
				Thread.Sleep(20);
			}
			MessageBox.Show("完成批量删除");
		}

		/// <summary>
		/// Aborts any batch thread before the components are disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			ThreadPool.AbortThread(this.threadForDeleted);
			ThreadPool.AbortThread(this.threadForPublish);
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void EnableBtnSearch() {
			this.btnSearch.Enabled = true;
			this.btnSearch.Text = "查询/刷新";
		}

		/// <summary>
		/// Walks upward from a child row until it reaches the parent row with a non-blank column 0.
		/// A parent row's own index is returned unchanged.
		/// </summary>
		public int GetFatherTaskItem(int index) {
			int i = index;
			while (FormPool.TaskManage.lvNF.Items[i].SubItems[0].Text.Trim() == "") {
				i--;
			}
			return i;
		}

		private void InitializeComponent() {

			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskManage));
			this.label5 = new Label();
			this.cbAutoSearchTask = new CheckBox();
			this.nudIntervalTimeForSearchTask = new NumericUpDown();
			this.label14 = new Label();
			this.btnSearch = new Button();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.tsmiCopy = new ToolStripMenuItem();
			this.tsmiUpdate = new ToolStripMenuItem();
			this.tsmiDelete = new ToolStripMenuItem();
			this.tsmiDeleteSelected = new ToolStripMenuItem();
			this.tsmiRePublishSelected = new ToolStripMenuItem();
			this.dtpBeginTime = new DateTimePicker();
			this.label1 = new Label();
			this.dtpEndTime = new DateTimePicker();
			this.lblToDay = new Label();
			this.lblTwoDays = new Label();
			this.lblOneWeek = new Label();
			this.imageList1 = new ImageList(this.components);
			this.statusStrip1 = new StatusStrip();
			this.tsslMessage = new ToolStripStatusLabel();
			this.lvNF = new ListViewNF();
			this.columnHeader0 = new ColumnHeader();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader3 = new ColumnHeader();
			this.columnHeader4 = new ColumnHeader();
			this.columnHeader5 = new ColumnHeader();
			this.columnHeader12 = new ColumnHeader();
			this.columnHeader6 = new ColumnHeader();
			this.columnHeader7 = new ColumnHeader();
			this.columnHeader13 = new ColumnHeader();
			this.columnHeader14 = new ColumnHeader();
			this.columnHeader8 = new ColumnHeader();
			this.columnHeader9 = new ColumnHeader();
			this.columnHeader11 = new ColumnHeader();
			this.nudIntervalTimeForSearchTask.BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			base.SuspendLayout();
			this.label5.AutoSize = true;
			this.label5.Location = new Point(7, 10);
			this.label5.Name = "label5";
			this.label5.Size = new Size(65, 12);
			this.label5.TabIndex = 1;
			this.label5.Text = "发布时间从";
			this.cbAutoSearchTask.AutoSize = true;
			this.cbAutoSearchTask.Location = new Point(575, 7);
			this.cbAutoSearchTask.Name = "cbAutoSearchTask";
			this.cbAutoSearchTask.Size = new Size(96, 16);
			this.cbAutoSearchTask.TabIndex = 5;
			this.cbAutoSearchTask.Text = "自动查询每隔";
			this.cbAutoSearchTask.UseVisualStyleBackColor = true;
			this.cbAutoSearchTask.CheckedChanged += new EventHandler(this.cbAutoSearchTask_CheckedChanged);
			this.nudIntervalTimeForSearchTask.Location = new Point(677, 4);
			this.nudIntervalTimeForSearchTask.Maximum = new decimal(new int[]{
				86400,
				0,
				0,
				0
			});
			this.nudIntervalTimeForSearchTask.Minimum = new decimal(new int[]{
				3,
				0,
				0,
				0
			});
			this.nudIntervalTimeForSearchTask.Name = "nudIntervalTimeForSearchTask";
			this.nudIntervalTimeForSearchTask.Size = new Size(37, 21);
			this.nudIntervalTimeForSearchTask.TabIndex = 10;
			this.nudIntervalTimeForSearchTask.Value = new decimal(new int[]{
				5,
				0,
				0,
				0
			});
			this.label14.AutoSize = true;
			this.label14.Location = new Point(720, 8);
			this.label14.Name = "label14";
			this.label14.Size = new Size(29, 12);
			this.label14.TabIndex = 9;
			this.label14.Text = "分种";
			this.btnSearch.Location = new Point(493, 4);
			this.btnSearch.Margin = new Padding(3, 2, 3, 2);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new Size(76, 22);
			this.btnSearch.TabIndex = 15;
			this.btnSearch.Text = "查询/刷新";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new EventHandler(this.btnSearchTask_Click);
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]{
				this.tsmiCopy,
				this.tsmiUpdate,
				this.tsmiDelete,
				this.tsmiDeleteSelected,
				this.tsmiRePublishSelected
			});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new Size(157, 136);
			this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip1_Opening);
			this.contextMenuStrip1.PreviewKeyDown += new PreviewKeyDownEventHandler(this.contextMenuStrip1_PreviewKeyDown);
			this.tsmiCopy.Name = "tsmiCopy";
			this.tsmiCopy.Size = new Size(156, 22);
			this.tsmiCopy.Text = "编辑发布(C)";
			this.tsmiCopy.Click += new EventHandler(this.tsmiCopy_Click);
			this.tsmiUpdate.Name = "tsmiUpdate";
			this.tsmiUpdate.Size = new Size(156, 22);
			this.tsmiUpdate.Text = "刷新查看(R)";
			this.tsmiUpdate.Click += new EventHandler(this.tsmiUpdate_Click);
			this.tsmiDelete.Name = "tsmiDelete";
			this.tsmiDelete.Size = new Size(156, 22);
			this.tsmiDelete.Text = "删除任务(D)";
			this.tsmiDelete.Click += new EventHandler(this.tsmiDelete_Click);
			this.tsmiDeleteSelected.Name = "tsmiDeleteSelected";
			this.tsmiDeleteSelected.Size = new Size(156, 22);
			this.tsmiDeleteSelected.Text = "批量删除(特权)";
			this.tsmiDeleteSelected.Click += new EventHandler(this.tsmiDeleteSelected_Click);
			this.tsmiRePublishSelected.Name = "tsmiRePublishSelected";
			this.tsmiRePublishSelected.Size = new Size(156, 22);
			this.tsmiRePublishSelected.Text = "批量发布(特权)";
			this.tsmiRePublishSelected.Click += new EventHandler(this.tsmiRePublishSelected_Click);
			this.dtpBeginTime.Location = new Point(78, 4);
			this.dtpBeginTime.Margin = new Padding(3, 2, 3, 2);
			this.dtpBeginTime.Name = "dtpBeginTime";
			this.dtpBeginTime.Size = new Size(115, 21);
			this.dtpBeginTime.TabIndex = 18;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(199, 8);
			this.label1.Name = "label1";
			this.label1.Size = new Size(17, 12);
			this.label1.TabIndex = 19;
			this.label1.Text = "到";
			this.dtpEndTime.Location = new Point(222, 4);
			this.dtpEndTime.Margin = new Padding(3, 2, 3, 2);
			this.dtpEndTime.Name = "dtpEndTime";
			this.dtpEndTime.Size = new Size(113, 21);
			this.dtpEndTime.TabIndex = 20;
			this.lblToDay.AutoSize = true;
			this.lblToDay.Cursor = Cursors.Hand;
			this.lblToDay.ForeColor = Color.Red;
			this.lblToDay.Location = new Point(342, 10);
			this.lblToDay.Name = "lblToDay";
			this.lblToDay.Size = new Size(29, 12);
			this.lblToDay.TabIndex = 21;
			this.lblToDay.Text = "今天";
			this.lblToDay.Click += new EventHandler(this.lblToDay_Click);
			this.lblTwoDays.AutoSize = true;
			this.lblTwoDays.Cursor = Cursors.Hand;
			this.lblTwoDays.ForeColor = SystemColors.ControlText;
			this.lblTwoDays.Location = new Point(374, 10);
			this.lblTwoDays.Name = "lblTwoDays";
			this.lblTwoDays.Size = new Size(53, 12);
			this.lblTwoDays.TabIndex = 22;
			this.lblTwoDays.Text = "最近两天";
			this.lblTwoDays.Click += new EventHandler(this.lblTwoDays_Click);
			this.lblOneWeek.AutoSize = true;
			this.lblOneWeek.Cursor = Cursors.Hand;
			this.lblOneWeek.Location = new Point(434, 10);
			this.lblOneWeek.Name = "lblOneWeek";
			this.lblOneWeek.Size = new Size(53, 12);
			this.lblOneWeek.TabIndex = 23;
			this.lblOneWeek.Text = "最近一周";
			this.lblOneWeek.Click += new EventHandler(this.lblOneWeek_Click);
			this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Icon1.ico");
			this.imageList1.Images.SetKeyName(1, "Icon2.ico");
			this.statusStrip1.Items.AddRange(new ToolStripItem[]{
				this.tsslMessage
			});
			this.statusStrip1.Location = new Point(0, 455);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new Size(893, 22);
			this.statusStrip1.TabIndex = 24;
			this.statusStrip1.Text = "statusStrip1";
			this.tsslMessage.Name = "tsslMessage";
			this.tsslMessage.Size = new Size(44, 17);
			this.tsslMessage.Text = "消息：";
			this.lvNF.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.lvNF.BackColor = SystemColors.Window;
			this.lvNF.CheckBoxes = true;
			this.lvNF.Columns.AddRange(new ColumnHeader[]{
				this.columnHeader0,
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3,
				this.columnHeader4,
				this.columnHeader5,
				this.columnHeader12,
				this.columnHeader6,
				this.columnHeader7,
				this.columnHeader13,
				this.columnHeader14,
				this.columnHeader8,
				this.columnHeader9,
				this.columnHeader11
			});
			this.lvNF.ContextMenuStrip = this.contextMenuStrip1;
			this.lvNF.FullRowSelect = true;
			this.lvNF.Location = new Point(0, 37);
			this.lvNF.Margin = new Padding(0);
			this.lvNF.MultiSelect = false;
			this.lvNF.Name = "lvNF";
			this.lvNF.Size = new Size(896, 418);
			this.lvNF.SmallImageList = this.imageList1;
			this.lvNF.TabIndex = 17;
			this.lvNF.UseCompatibleStateImageBehavior = false;
			this.lvNF.View = View.Details;
			this.lvNF.ColumnClick += new ColumnClickEventHandler(this.lvNF_ColumnClick);
			this.lvNF.ItemChecked += new ItemCheckedEventHandler(this.lvNF_ItemChecked);
			this.lvNF.SelectedIndexChanged += new EventHandler(this.lvNF_SelectedIndexChanged);
			this.lvNF.MouseDown += new MouseEventHandler(this.lvNF_MouseDown);
			this.columnHeader0.Text = "序号";
			this.columnHeader0.Width = 57;
			this.columnHeader1.Text = "批号";
			this.columnHeader1.TextAlign = HorizontalAlignment.Center;
			this.columnHeader1.Width = 65;
			this.columnHeader2.Text = "关键词";
			this.columnHeader2.TextAlign = HorizontalAlignment.Center;
			this.columnHeader2.Width = 65;
			this.columnHeader3.Text = "旺旺名或ID";
			this.columnHeader3.TextAlign = HorizontalAlignment.Center;
			this.columnHeader3.Width = 91;
			this.columnHeader4.Text = "发布量";
			this.columnHeader4.TextAlign = HorizontalAlignment.Center;
			this.columnHeader5.Text = "等待";
			this.columnHeader5.TextAlign = HorizontalAlignment.Center;
			this.columnHeader5.Width = 44;
			this.columnHeader12.Text = "正处理";
			this.columnHeader12.Width = 51;
			this.columnHeader6.Text = "完成";
			this.columnHeader6.TextAlign = HorizontalAlignment.Center;
			this.columnHeader6.Width = 45;
			this.columnHeader7.Text = "无法完成";
			this.columnHeader7.TextAlign = HorizontalAlignment.Center;
			this.columnHeader7.Width = 64;
			this.columnHeader13.Text = "删除";
			this.columnHeader13.Width = 36;
			this.columnHeader14.Text = "退回";
			this.columnHeader14.Width = 41;
			this.columnHeader8.Text = "定时时间↓";
			this.columnHeader8.TextAlign = HorizontalAlignment.Center;
			this.columnHeader8.Width = 107;
			this.columnHeader9.Text = "间隔";
			this.columnHeader9.TextAlign = HorizontalAlignment.Center;
			this.columnHeader9.Width = 57;
			this.columnHeader11.Text = "单价";
			this.columnHeader11.TextAlign = HorizontalAlignment.Center;
			this.columnHeader11.Width = 45;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			base.ClientSize = new Size(893, 477);
			base.Controls.Add(this.statusStrip1);
			base.Controls.Add(this.lblTwoDays);
			base.Controls.Add(this.lblOneWeek);
			base.Controls.Add(this.btnSearch);
			base.Controls.Add(this.lblToDay);
			base.Controls.Add(this.dtpEndTime);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.dtpBeginTime);
			base.Controls.Add(this.label5);
			base.Controls.Add(this.lvNF);
			base.Controls.Add(this.cbAutoSearchTask);
			base.Controls.Add(this.nudIntervalTimeForSearchTask);
			base.Controls.Add(this.label14);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "TaskManage";
			this.ShowIcon = false;
			base.Load += new EventHandler(this.TaskManage_Load);
			this.nudIntervalTimeForSearchTask.EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();

		}

		/// <summary>
		/// Starts six days back at midnight and ends today at 23:59:59, so seven calendar days are
		/// covered. The label is disabled only while PerformClick runs, and the search itself
		/// continues on its own thread.
		/// </summary>
		private void lblOneWeek_Click(object sender, EventArgs e) {
			this.lblOneWeek.Enabled = false;
			this.dtpBeginTime.Value = DateTime.Parse(DateTime.Now.AddDays(-6.0).ToString("yyyy/MM/dd 00:00:00"));
			this.dtpEndTime.Value = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd 23:59:59"));
			this.btnSearch.PerformClick();
			this.lblOneWeek.Enabled = true;
		}

		/// <summary>
		/// Covers today from midnight to 23:59:59.
		/// </summary>
		private void lblToDay_Click(object sender, EventArgs e) {
			this.lblToDay.Enabled = false;
			this.dtpBeginTime.Value = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd 00:00:00"));
			this.dtpEndTime.Value = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd 23:59:59"));
			this.btnSearch.PerformClick();
			this.lblToDay.Enabled = true;
		}

		/// <summary>
		/// Covers yesterday from midnight through today.
		/// </summary>
		private void lblTwoDays_Click(object sender, EventArgs e) {
			this.lblTwoDays.Enabled = false;
			this.dtpBeginTime.Value = DateTime.Parse(DateTime.Now.AddDays(-1.0).ToString("yyyy/MM/dd 00:00:00"));
			this.dtpEndTime.Value = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd 23:59:59"));
			this.btnSearch.PerformClick();
			this.lblTwoDays.Enabled = true;
		}

		/// <summary>
		/// Collapses every parent first, so that check-all and sorting see only parent rows.
		/// Setting ImageIndex to 0 marks a row as collapsed.
		/// </summary>
		private void lvNF_ColumnClick(object sender, ColumnClickEventArgs e) {
			int count;
			for (count = 0; count < this.lvNF.Items.Count; count++) {
				this.lvNF.Items[count].ImageIndex = 0;
				this.WindChildTask(this.lvNF.Items[count]);
			}
			switch (e.Column) {
				case 0:
					// The column's Tag records the check-all state: null means the next click
					// checks everything, and true means it unchecks everything.
					if (this.lvNF.Columns[e.Column].Tag != null) {
						for (count = 0; count < this.lvNF.Items.Count; count++) {
							this.lvNF.Items[count].Checked = false;
						}
						this.lvNF.Columns[e.Column].Tag = null;
					} else {
						for (count = 0; count < this.lvNF.Items.Count; count++) {
							this.lvNF.Items[count].Checked = true;
						}
						this.lvNF.Columns[e.Column].Tag = true;
					}
					break;
				// Text columns 1 to 3 sort as strings. Clicking a new column sorts it ascending,
				// appends an up arrow and strips the arrow from the previous column. Clicking the
				// same column again flips the order and swaps the arrow.
				case 1:
				case 2:
				case 3:
					MySorterStr ss = new MySorterStr();
					ss.SortColumn = e.Column;
					this.lvNF.ListViewItemSorter = ss;
					if (e.Column != this.sortColumnIndex) {
						this.sortDirect = (ss.SortOrder = SortOrder.Ascending);
						this.lvNF.Columns[e.Column].Text += "↑";
						string text = this.lvNF.Columns[this.sortColumnIndex].Text;
						this.lvNF.Columns[this.sortColumnIndex].Text = text.Substring(0, text.Length - 1);
					} else if (this.sortDirect == SortOrder.Descending) {
						this.sortDirect = (ss.SortOrder = SortOrder.Ascending);
						string text = this.lvNF.Columns[e.Column].Text;
						this.lvNF.Columns[e.Column].Text = text.Substring(0, text.Length - 1) + "↑";
					} else {
						this.sortDirect = (ss.SortOrder = SortOrder.Descending);
						string text = this.lvNF.Columns[e.Column].Text;
						this.lvNF.Columns[e.Column].Text = text.Substring(0, text.Length - 1) + "↓";
					}
					this.lvNF.Sort();
					// Sorting moves rows, so column 0 is renumbered from 1 in the new order.
					this.ResetIndex();
					this.sortColumnIndex = e.Column;
					break;
				// The scheduled-time column sorts by date with the same arrow rules. Clicks on any
				// other column only collapse the rows.
				case 11:
					MySorterDate sd = new MySorterDate();
					sd.SortColumn = e.Column;
					this.lvNF.ListViewItemSorter = sd;
					if (e.Column != this.sortColumnIndex) {
						this.sortDirect = (sd.SortOrder = SortOrder.Ascending);
						this.lvNF.Columns[e.Column].Text += "↑";
						string text = this.lvNF.Columns[this.sortColumnIndex].Text;
						this.lvNF.Columns[this.sortColumnIndex].Text = text.Substring(0, text.Length - 1);
					} else {
						if (this.sortDirect == SortOrder.Descending) {
							this.sortDirect = (sd.SortOrder = SortOrder.Ascending);
							string text = this.lvNF.Columns[e.Column].Text;
							this.lvNF.Columns[e.Column].Text = text.Substring(0, text.Length - 1) + "↑";
						} else {
							this.sortDirect = (sd.SortOrder = SortOrder.Descending);
							string text = this.lvNF.Columns[e.Column].Text;
							this.lvNF.Columns[e.Column].Text = text.Substring(0, text.Length - 1) + "↓";
						}
					}
					this.lvNF.Sort();
					this.ResetIndex();
					this.sortColumnIndex = e.Column;
					break;
			}
		}

		/// <summary>
		/// Tints every cell of a checked row and restores the window colour when it is unchecked.
		/// </summary>
		private void lvNF_ItemChecked(object sender, ItemCheckedEventArgs e) {
			int i;
			if (e.Item.Checked) {
				for (i = 0; i < e.Item.SubItems.Count; i++) {
					e.Item.SubItems[i].BackColor = SystemColors.GradientActiveCaption;
				}
			} else {
				for (i = 0; i < e.Item.SubItems.Count; i++) {
					e.Item.SubItems[i].BackColor = SystemColors.Window;
				}
			}
		}

		/// <summary>
		/// A left click on a parent row whose Tag is null, with x greater than 20 and inside column
		/// 0, toggles its subtasks. ImageIndex 0 expands the row through BLLExpandChildTask and
		/// ImageIndex 1 collapses it. Any other button disables the copy item on child rows.
		/// </summary>
		private void lvNF_MouseDown(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				this.mouseDownPoint = this.lvNF.PointToClient(Control.MousePosition);
				ListViewItem item = this.lvNF.GetItemAt(this.mouseDownPoint.X, this.mouseDownPoint.Y);
				if (item != null && (item.Tag == null && item.SubItems[0].Text.Trim() != "") && this.mouseDownPoint.X < this.lvNF.Columns[0].Width && this.mouseDownPoint.X > 20) {
					if (item.ImageIndex == 0) {
						item.ImageIndex = 1;
						BLLExpandChildTask.Go(item);
						return;
					}
					item.ImageIndex = 0;
					this.WindChildTask(item);
				}
				return;
			}
			ListViewItem clickedItem = this.lvNF.GetItemAt(e.X, e.Y);
			if (clickedItem != null) {
				if (clickedItem.SubItems[0].Text.Trim() == "") {
					this.tsmiCopy.Enabled = false;
					return;
				}
				this.tsmiCopy.Enabled = true;
			}
		}

		/// <summary>
		/// A row whose column 1 holds that literal text is deselected as soon as it is selected.
		/// </summary>
		private void lvNF_SelectedIndexChanged(object sender, EventArgs e) {
			if (this.lvNF.SelectedItems.Count > 0 && this.lvNF.SelectedItems[0].SubItems[1].Text == "编号") {
				this.lvNF.SelectedItems[0].Selected = false;
			}
		}

		private void MyModel() {
		}

		/// <summary>
		/// Runs on a worker thread, then re-enables the search button on the UI thread through
		/// Invoke.
		/// </summary>
		private void PrepareSearch() {
			BLLSearchTaskConfigList.Go();
			DelVoid d = new DelVoid(this.EnableBtnSearch);
			this.btnSearch.Invoke(d);
		}

		/// <summary>
		/// Loops until it is aborted. The interval is read in minutes and waited one minute at a
		/// time: 5 gives 5 waits of 60 × 1000 ms between searches.
		/// </summary>
		private void Refresh() {
			while (true) {
				BLLSearchTaskConfigList.Go();
				for (int minutes = (int)this.nudIntervalTimeForSearchTask.Value; minutes > 0; minutes--) {
					Thread.Sleep(60 * 1000);
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread for the batches: unchecks the first checked row and returns its ID.
		/// </summary>
		private long UncheckFirstChecked() {
			ListViewItem item = this.lvNF.CheckedItems[0];
			item.Checked = false;
			return long.Parse(item.SubItems[1].Text);
		}

		/// <summary>
		/// Removes only the first row whose column 1 matches the ID.
		/// </summary>
		private void RemoveByTaskConfigID(long taskConfigID) {
			for (int i = 0; i < this.lvNF.Items.Count; i++) {
				if (long.Parse(FormPool.TaskManage.lvNF.Items[i].SubItems[1].Text) == taskConfigID) {
					this.lvNF.Items.Remove(FormPool.TaskManage.lvNF.Items[i]);
					break;
				}
			}
		}

		private void ResetIndex() {
			for (int i = 0; i < this.lvNF.Items.Count; i++) {
				this.lvNF.Items[i].SubItems[0].Text = (i + 1).ToString();
			}
		}

		private void SetStatus(string v) {
			this.tsslMessage.Text = v;
		}

		/// <summary>
		/// Called on the UI thread through Invoke. It appends the message as one line to a per-day
		/// file under delete_task beside the executable, creating the folder or file when it is
		/// missing, and also shows it in the status bar.
		/// </summary>
		private void SetStatusForDeleted(string v) {
			string directory = Application.StartupPath + "\\delete_task";
			if (!Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}
			string logFile = directory + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
			FileStream fstream = null;
			if (File.Exists(logFile)) {
				fstream = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
			} else {
				fstream = new FileStream(logFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
			}
			StreamWriter sw = new StreamWriter(fstream);
			sw.Write(v);
			sw.Write(Environment.NewLine);
			sw.Close();
			fstream.Close();
			this.tsslMessage.Text = v;
		}

		private void TaskManage_Load(object sender, EventArgs e) {
			this.dtpBeginTime.Value = DateTime.Now;
		}

		private void tsmiCopy_Click(object sender, EventArgs e) {
			BLLCopyTaskConfig.Go();
		}

		/// <summary>
		/// A non-blank column 0 marks a parent row, so the whole task configuration is deleted. A
		/// blank one marks a child row, so only that single task is deleted.
		/// </summary>
		private void tsmiDelete_Click(object sender, EventArgs e) {
			int index = this.lvNF.FocusedItem.Index;
			string batchNo = this.lvNF.SelectedItems[0].SubItems[0].Text;
			if (DialogResult.Yes == MessageBox.Show("确认删除吗？", "消息", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk)) {
				if (batchNo.Length > 0) {
					BLLDeleteTaskConfig.Go();
					return;
				}

				BLLDeleteTask.Go();
			}
		}

		/// <summary>
		/// Collapsing first removes the child rows, so the checked rows that DeleteSelected reads
		/// are all parent rows with a task ID in column 1.
		/// </summary>
		private void tsmiDeleteSelected_Click(object sender, EventArgs e) {
			for (int i = 0; i < this.lvNF.Items.Count; i++) {
				this.lvNF.Items[i].ImageIndex = 0;
				this.WindChildTask(this.lvNF.Items[i]);
			}
			if (this.lvNF.CheckedItems.Count == 0) {
				MessageBox.Show("请勾选需要删除的任务序号");
				return;
			}
			if (DialogResult.Yes == MessageBox.Show("请确认是否删除勾选的任务？", "消息", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk)) {
				this.threadForDeleted = new Thread(new ThreadStart(this.DeleteSelected));
				this.threadForDeleted.Start();
			}
		}

		/// <summary>
		/// Publishing starts only when the BatchSetConfig dialog returns OK. The button text set
		/// here is restored at the end of BatchPublish.
		/// </summary>
		private void tsmiRePublishSelected_Click(object sender, EventArgs e) {
			for (int i = 0; i < this.lvNF.Items.Count; i++) {
				this.lvNF.Items[i].ImageIndex = 0;
				this.WindChildTask(this.lvNF.Items[i]);
			}
			if (this.lvNF.CheckedItems.Count == 0) {
				MessageBox.Show("请勾选需要批量发布的任务序号");
				return;
			}
			this.bsc = new BatchSetConfig();
			if (this.bsc.ShowDialog() == DialogResult.OK) {
				FormPool.PublishTaskForm.btnSubmitTask.Text = "发布中...";
				this.threadForPublish = new Thread(new ThreadStart(this.BatchPublish));
				this.threadForPublish.Start();
			}
		}

		private void tsmiUpdate_Click(object sender, EventArgs e) {
			BLLUpdateTaskConfig.Go();
		}

		/// <summary>
		/// Removes the rows that follow lvi for as long as their column 0 is blank. When the last
		/// row is removed, the next index is out of range. The catch absorbs that exception, which
		/// ends the loop.
		/// </summary>
		public void WindChildTask(ListViewItem lvi) {
			try {
	            while (this.lvNF.Items[lvi.Index + 1].SubItems[0].Text.Trim() == "") {
				    this.lvNF.Items.RemoveAt(lvi.Index + 1);
	            }
			} catch (Exception) {
			}
		}
	}
}
