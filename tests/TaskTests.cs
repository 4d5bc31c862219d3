/*
 * Exercises publishing and the task list against the StandIn server's in-memory Store, which the
 * tests also read directly for balances, configurations and tasks. Each test gets a fresh Main
 * from StandIn.OpenMain, with a new login and a new database file. It also gets its own
 * PublishTask and TaskManage, registered in FormPool. Most tests invoke handlers by reflection and
 * then either assert at once or pump messages with Dialogs.WaitFor until background work ends.
 * Dialogs answers every box and records its text for matching.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using StandInServer;
using UI;
using UI.BLL;
using Xunit;

namespace Tests
{
    /// <summary>Publishing (主界面) and the task list (任务管理), U1-U6, against the stand-in server.</summary>
    [Collection("UI")]
    public class TaskTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so these windows are never shared between
        /// tests.
        /// </summary>
        private readonly Main main;
        private readonly TaskManage tm;
        private readonly PublishTask pt;

        public TaskTests()
        {
            // BLLRefreshTimer reports to the main window; the two tabs stand on their own here, so
            // that both are shown at once.
            main = StandIn.OpenMain();
            FormPool.PublishTaskForm = pt = new PublishTask();
            FormPool.TaskManage = tm = new TaskManage();
            pt.Show();
            tm.Show();
        }

        /// <summary>
        /// The two tabs are disposed first. Main is closed before it is disposed, so its closing
        /// handler runs.
        /// </summary>
        public void Dispose()
        {
            tm.Dispose();
            pt.Dispose();
            main.Close();
            main.Dispose();
        }

        /// <summary>
        /// Reads the balance of account 10000, the one LogIn uses, straight from Store rather than
        /// through the program.
        /// </summary>
        private static decimal Coins()
        {
            return Store.Accounts.Find(a => a.QQNumber == "10000").Balance;
        }

        /// <summary>Clicks a date label (lblToDay_Click, ...) and waits for the search to end.</summary>
        private void Search(string label = "lblOneWeek_Click")
        {
            Handler.Call(tm, label, null, EventArgs.Empty);
            // The search button is disabled while a search runs, so its return to enabled marks
            // the end of the search.
            Assert.True(Dialogs.WaitFor(() => tm.btnSearch.Enabled));
        }

        private ListViewItem Row(long id)
        {
            foreach (ListViewItem item in tm.lvNF.Items)
            {
                // Configuration rows carry a row number in column 0 and their ID in column 1.
                // Child rows leave column 0 empty, so they are skipped. Returns null when nothing
                // matches.
                if (item.SubItems[0].Text != "" && item.SubItems[1].Text == id.ToString())
                {
                    return item;
                }
            }
            return null;
        }

        private void Select(ListViewItem item)
        {
            // Both selection and focus are set, so the row counts as chosen whichever of the two
            // the handlers read.
            item.Selected = true;
            tm.lvNF.FocusedItem = item;
        }

        /// <summary>Tells whether a row was checked or unchecked, or the publish button's text set, off the windows' thread.</summary>
        private Func<bool> OffThread()
        {
            // The calling thread is taken as the windows' thread. The handlers stay attached for
            // the rest of the test and flag any event raised from another thread.
            Thread ui = Thread.CurrentThread;
            bool off = false;
            tm.lvNF.ItemChecked += (s, e) => off |= Thread.CurrentThread != ui;
            pt.btnSubmitTask.TextChanged += (s, e) => off |= Thread.CurrentThread != ui;
            return () => off;
        }

        private long Publish(string keyword, int amount, decimal price)
        {
            pt.txtKeyword.Text = keyword;
            pt.txtWangWang.Text = "shop";
            pt.nudAmount.Value = amount;
            pt.nudPrice.Value = price;
            // The click submits at once. Store then holds the new configuration, and FindLast
            // picks the newest one with this keyword. After a refused submit it returns an earlier
            // configuration's ID.
            pt.btnSubmitTask.PerformClick();
            return Store.TaskConfigs.FindLast(c => c.Keyword == keyword).ID;
        }

        [Fact]
        public void U1_PublishChecksFieldsTakesCoinsAndRefusesWhenTooFew()
        {
            using (Dialogs d = new Dialogs())
            {
                decimal before = Coins();
                pt.txtKeyword.Text = "";
                pt.btnSubmitTask.PerformClick();
                Assert.True(d.Saw("请输入关键词"));
                Assert.Equal(before, Coins());

                // 3 tasks at 2.5 coins cost 7.5, taken at once, and each new task has status 1.
                long id = Publish("u1", 3, 2.5m);
                Assert.True(d.Saw("发布成功，批号" + id));
                Assert.Equal(before - 7.5m, Coins());
                Assert.Equal(3, Store.Tasks.FindAll(t => t.ConfigID == id && t.Status == 1).Count);

                // 10000 × 100 = 1,000,000 coins is refused, so the balance stays at before − 7.5.
                Publish("u1", 10000, 100m);
                Assert.True(d.Saw("刀币不足"));
                Assert.Equal(before - 7.5m, Coins());
            }
        }

        [Fact]
        public void U2_DateLabelsListConfigurationsInColumnOrder()
        {
            // Configuration 2 is in today's range. Its subitems 1-4 and 11-13 must match the Store
            // data, and configuration 3 is absent.
            Search("lblToDay_Click");
            Assert.False(BLLSearchTaskConfigList.isSearching);
            ListViewItem row = Row(2);
            Assert.Equal(new[] { "2", "运动鞋", "鞋城旗舰店", "3" }, new[] { row.SubItems[1].Text, row.SubItems[2].Text, row.SubItems[3].Text, row.SubItems[4].Text });
            Assert.Equal(new[] { "2026-12-18 10:30", "3", "1.5" }, new[] { row.SubItems[11].Text, row.SubItems[12].Text, row.SubItems[13].Text });
            Assert.Equal(0, row.ImageIndex);
            Assert.Equal("1", tm.lvNF.Items[0].SubItems[0].Text);
            Assert.Null(Row(3));

            // Configuration 3 appears only with the two-day range. Row numbers run from 1, so the
            // last row's number equals the row count.
            Search("lblTwoDays_Click");
            Assert.NotNull(Row(3));
            Assert.Equal(tm.lvNF.Items.Count.ToString(), tm.lvNF.Items[tm.lvNF.Items.Count - 1].SubItems[0].Text);
        }

        [Fact]
        public void U3_RowExpandsToItsTasksCollapsesAndRefreshesCounts()
        {
            Search();
            ListViewItem row = Row(2);
            // Inserted child rows start with a header row (label in column 1), followed by one row
            // per task, so row.Index + 4 is the third task.
            row.ImageIndex = 1;
            BLLExpandChildTask.Go(row);
            Assert.Equal("编号", tm.lvNF.Items[row.Index + 1].SubItems[1].Text);
            Assert.Equal("等待处理", tm.lvNF.Items[row.Index + 4].SubItems[4].Text);
            tm.WindChildTask(row);
            // After WindChildTask the next row is either absent or another configuration row, so
            // the children are gone.
            Assert.True(row.Index == tm.lvNF.Items.Count - 1 || tm.lvNF.Items[row.Index + 1].SubItems[0].Text != "");

            // The server moves one task on; R on a child row refreshes its parent's counts and tasks.
            Store.Tasks.Find(t => t.ID == 6).Status = 3;
            BLLExpandChildTask.Go(row);
            row.ImageIndex = 1;
            // row.Index + 2 is task 6, the first child. Refreshing it reloads the parent, whose
            // counts in subitems 5-7 become 2, 0 and 1.
            Select(tm.lvNF.Items[row.Index + 2]);
            Handler.Call(tm, "tsmiUpdate_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "2", "0", "1" }, new[] { row.SubItems[5].Text, row.SubItems[6].Text, row.SubItems[7].Text });
            Assert.Equal("处理完成", tm.lvNF.Items[row.Index + 2].SubItems[4].Text);
        }

        [Fact]
        public void U4_DeleteOneTaskAConfigAndCheckedRowsGivesCoinsBackAndLogs()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                // 2 tasks at 3 coins each. Deleting one waiting task returns 3, and deleting the
                // configuration returns the other 3 and removes its row: before + 6.
                long id = Publish("u4", 2, 3m);
                Search();
                decimal before = Coins();
                BLLExpandChildTask.Go(Row(id));
                Select(tm.lvNF.Items[Row(id).Index + 2]);
                Handler.Call(tm, "tsmiDelete_Click", null, EventArgs.Empty);
                Assert.True(d.Saw("删除成功，共计成功退回3刀币"));
                Assert.Equal(before + 3, Coins());

                Select(Row(id));
                Handler.Call(tm, "tsmiDelete_Click", null, EventArgs.Empty);
                Assert.True(d.Saw("本次共删除未被接的数量1个，共计成功退回3刀币"));
                Assert.Equal(before + 6, Coins());
                Assert.Null(Row(id));

                long a = Publish("u4a", 1, 1m), b = Publish("u4b", 2, 1m);
                Search();
                Row(a).Checked = true;
                Row(b).Checked = true;
                // Batch delete reports when it finishes, and OffThread shows that every row check
                // it changed was raised on the windows' thread.
                Func<bool> offThread = OffThread();
                Handler.Call(tm, "tsmiDeleteSelected_Click", null, EventArgs.Empty);
                Assert.True(Dialogs.WaitFor(() => d.Saw("完成批量删除")));
                Assert.False(offThread());
                Assert.Null(Row(a));
                Assert.Null(Row(b));
                // Deletions go to a log file per day under delete_task beside the running program:
                // a returns 1 × 1 coin, and b returns 2 × 1.
                string log = File.ReadAllText(Application.StartupPath + "/delete_task/" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                Assert.Contains("任务" + a + "删除成功，本次共删除未被接的数量1个，共计成功退回1刀币", log);
                Assert.Contains("任务" + b + "删除成功，本次共删除未被接的数量2个，共计成功退回2刀币", log);
            }
        }

        /// <summary>The delete codes follow the tasks' states: in work, done, failed; a configuration partly in work.</summary>
        [Fact]
        public void DeleteCodesFollowTaskStatus()
        {
            using (Dialogs d = new Dialogs())
            {
                Search();
                BLLExpandChildTask.Go(Row(1));
                // first is configuration 1's first task row, so first + 1 to first + 3 are tasks
                // 2, 3 and 4. Two are refused; the failed task is deleted without a refund, so the
                // balance is unchanged.
                int first = Row(1).Index + 2;
                Select(tm.lvNF.Items[first + 1]);
                BLLDeleteTask.Go();
                Assert.True(d.Saw("任务2，正在执行中"));
                Select(tm.lvNF.Items[first + 2]);
                BLLDeleteTask.Go();
                Assert.True(d.Saw("任务3，任务执行完或已回收"));
                decimal before = Coins();
                Select(tm.lvNF.Items[first + 3]);
                BLLDeleteTask.Go();
                Assert.True(d.Saw("删除成功"));
                Assert.Equal(before, Coins());
            }
        }

        [Fact]
        public void U5_CopyLoadsTheRowAndBatchPublishesCopies()
        {
            using (Dialogs d = new Dialogs())
            {
                long a = Publish("u5a", 1, 2m), b = Publish("u5b", 2, 1m);
                // The keyword is cleared first, so its value after Copy must come from the row.
                pt.txtKeyword.Text = "";
                Search();
                Select(Row(a));
                Handler.Call(tm, "tsmiCopy_Click", null, EventArgs.Empty);
                Assert.Equal("u5a", pt.txtKeyword.Text);
                Assert.Equal(2m, pt.nudPrice.Value);

                decimal before = Coins();
                Row(a).Checked = true;
                Row(b).Checked = true;
                Func<bool> offThread = OffThread();
                // Republishing copies each checked configuration with its amount and price: 1 × 2
                // + 2 × 1 = 4 coins.
                Handler.Call(tm, "tsmiRePublishSelected_Click", null, EventArgs.Empty);
                Assert.True(Dialogs.WaitFor(() => d.Saw("完成批量发布"), 20));
                Assert.False(offThread());
                Assert.Equal(2, Store.TaskConfigs.FindAll(c => c.Keyword == "u5a").Count);
                Assert.Equal(2, Store.TaskConfigs.FindAll(c => c.Keyword == "u5b").Count);
                Assert.Equal(before - 4, Coins());
            }
        }

        /// <summary>PrepareSubmitForBatch, on a worker thread: the batch settings apply; an empty field goes on; too few coins stop.</summary>
        [Fact]
        public void BatchSubmitAppliesSettingsAndTellsTheBatchWhetherToGoOn()
        {
            using (Dialogs d = new Dialogs())
            {
                // The batch settings override the form. Amount 2 replaces the form's amount, and
                // the timing time is stored as yyyy-MM-dd HH:mm.
                tm.bsc = new BatchSetConfig();
                tm.bsc.cbAmount.Checked = true;
                tm.bsc.nudAmount.Value = 2;
                tm.bsc.dtpTimingTime.Value = new DateTime(2027, 1, 2, 3, 4, 0);
                // Runs the method on a new thread as a batch would, pumping this thread's messages
                // until it ends so that work handed to the windows can run. Results: 1 submitted,
                // 0 an empty keyword (the batch goes on), 2 too few coins (the batch stops).
                Func<int> submit = () => { int r = -1; Thread t = new Thread(() => r = pt.PrepareSubmitForBatch()); t.Start(); Dialogs.WaitFor(() => !t.IsAlive); return r; };
                pt.txtKeyword.Text = "batch";
                pt.txtWangWang.Text = "shop";
                Assert.Equal(1, submit());
                TaskConfig c = Store.TaskConfigs.FindLast(x => x.Keyword == "batch");
                Assert.Equal("2027-01-02 03:04", c.TimingTime);
                Assert.Equal(2, Store.TasksOf(c).Count);

                pt.txtKeyword.Text = "";
                Assert.Equal(0, submit());
                pt.txtKeyword.Text = "batch";
                tm.bsc.nudAmount.Value = 10000;
                pt.nudPrice.Value = 100;
                // 2 tasks at 100 coins cost 200. The test expects the "too few coins" code 2 with
                // its message, so the account must hold less than 200.
                Assert.Equal(2, submit());
                Assert.True(d.Saw("刀币不足"));
            }
        }

        /// <summary>The timed search waits a long interval that the box allows, 40000 minutes.</summary>
        [Fact]
        public void TimedSearchWaitsALongInterval()
        {
            // 40000 minutes must be accepted: Refresh on its own thread must raise no exception
            // within 3 seconds.
            Handler.Field<NumericUpDown>(tm, "nudIntervalTimeForSearchTask").Value = 40000;
            Exception error = null;
            Thread refresh = new Thread(() => { try { typeof(TaskManage).GetMethod("Refresh", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tm, null); } catch (Exception e) { error = e; } });
            refresh.Start();
            Assert.False(Dialogs.WaitFor(() => error != null, 3));
            refresh.Abort();
        }

        [Fact]
        public void U6_ColumnClicksSortByTextAndDateAndCheckAll()
        {
            Search();
            // The first click on column 2 sorts ascending and puts an arrow on that header,
            // leaving the timing header's text plain; a second click reverses the order.
            Handler.Call(tm, "lvNF_ColumnClick", tm.lvNF, new ColumnClickEventArgs(2));
            Assert.True(string.Compare(tm.lvNF.Items[0].SubItems[2].Text, tm.lvNF.Items[1].SubItems[2].Text) <= 0);
            Assert.EndsWith("↑", tm.lvNF.Columns[2].Text);
            Assert.Equal("定时时间", tm.lvNF.Columns[11].Text);
            Handler.Call(tm, "lvNF_ColumnClick", tm.lvNF, new ColumnClickEventArgs(2));
            Assert.True(string.Compare(tm.lvNF.Items[0].SubItems[2].Text, tm.lvNF.Items[1].SubItems[2].Text) >= 0);

            // Column 11 sorts by parsed date, and column 0 still reads 1 on the first row
            // afterwards.
            Handler.Call(tm, "lvNF_ColumnClick", tm.lvNF, new ColumnClickEventArgs(11));
            int last = tm.lvNF.Items.Count - 1;
            Assert.True(DateTime.Parse(tm.lvNF.Items[0].SubItems[11].Text) <= DateTime.Parse(tm.lvNF.Items[last].SubItems[11].Text));
            Assert.Equal("1", tm.lvNF.Items[0].SubItems[0].Text);

            // Clicking column 0 checks every row, and a second click unchecks them all.
            Handler.Call(tm, "lvNF_ColumnClick", tm.lvNF, new ColumnClickEventArgs(0));
            Assert.Equal(tm.lvNF.Items.Count, tm.lvNF.CheckedItems.Count);
            Handler.Call(tm, "lvNF_ColumnClick", tm.lvNF, new ColumnClickEventArgs(0));
            Assert.Empty(tm.lvNF.CheckedItems);
        }
    }
}
