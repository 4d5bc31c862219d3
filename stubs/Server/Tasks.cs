// Stand-in for the program's server part that keeps published task configurations and their
// tasks: publishing (coins taken), the list by publish date, one configuration for a copy, a
// configuration's counts and tasks, and deleting a configuration or one task (coins given back).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace StandInServer
{
    /// <summary>A published task configuration; it has one task per unit of its 发布量.</summary>
    public class TaskConfig
    {
        public long ID;
        public long CustomerID;
        public string Keyword;
        public string WangWang;
        public DateTime PublishTime;
        public string TimingTime;
        public int Interval;
        public decimal Price;
        public bool Enshrine;
        /// <summary>Taken off the list by a delete; its tasks in work stay.</summary>
        public bool Deleted;
    }

    /// <summary>One task of a configuration. Status: 1 waiting, 2 in work, 3 done, 4 failed, 5 deleted, 6 returned.</summary>
    public class TaskItem
    {
        public long ID;
        public long ConfigID;
        public int Status;
        public string Begin = "";
        public string End = "";
        public string Reason = "";
    }

    public static partial class Store
    {
        public static List<TaskConfig> TaskConfigs = new List<TaskConfig>();
        public static List<TaskItem> Tasks = new List<TaskItem>();

        /// <summary>
        /// taskconfigs.txt: ID|CustomerID|Keyword|WangWang|days since publishing (0 today)|TimingTime|Interval|Price|Enshrine (0/1);
        /// tasks.txt: ID|ConfigID|Status|Begin|End|Reason.
        /// </summary>
        static partial void LoadTasks()
        {
            TaskConfigs.Clear();
            Tasks.Clear();
            foreach (string[] f in Lines("taskconfigs.txt"))
            {
                TaskConfigs.Add(new TaskConfig { ID = long.Parse(f[0]), CustomerID = long.Parse(f[1]), Keyword = f[2], WangWang = f[3], PublishTime = DateTime.Now.AddDays(-int.Parse(f[4])), TimingTime = f[5], Interval = int.Parse(f[6]), Price = decimal.Parse(f[7], CultureInfo.InvariantCulture), Enshrine = f[8] == "1" });
            }
            foreach (string[] f in Lines("tasks.txt"))
            {
                Tasks.Add(new TaskItem { ID = long.Parse(f[0]), ConfigID = long.Parse(f[1]), Status = int.Parse(f[2]), Begin = f[3], End = f[4], Reason = f[5] });
            }
        }

        /// <summary>The account's configuration with that ID, deleted ones too; null when none.</summary>
        public static TaskConfig FindConfig(Account a, string id)
        {
            return a == null ? null : TaskConfigs.Find(c => c.CustomerID == a.CustomerID && c.ID.ToString() == id);
        }

        public static List<TaskItem> TasksOf(TaskConfig c)
        {
            return Tasks.FindAll(t => t.ConfigID == c.ID);
        }

        /// <summary>The counts the list shows: waiting|in work|done|failed|deleted|returned.</summary>
        public static string Counts(TaskConfig c)
        {
            int[] n = new int[7];
            foreach (TaskItem t in TasksOf(c))
            {
                n[t.Status]++;
            }
            return n[1] + "|" + n[2] + "|" + n[3] + "|" + n[4] + "|" + n[5] + "|" + n[6];
        }
    }

    public static partial class Handlers
    {
        /// <summary>
        /// Publishes Amount tasks at Price each: "1|TaskConfigID|balance"; "2|balance" when the
        /// coins don't cover Amount × Price; "0" for an unknown account or a missing field.
        /// </summary>
        [Route("ashxs/PublishTask.ashx")]
        public static string PublishTask(Request r)
        {
            Account a = Store.Find(r);
            int amount, interval;
            decimal price;
            if (a == null || r["Keyword"] == "" || r["WangWang"] == "" || !int.TryParse(r["Amount"], out amount) || amount < 1
                || !int.TryParse(r["Interval"], out interval) || !decimal.TryParse(r["Price"], out price) || price < 0)
            {
                return "0";
            }
            decimal cost = amount * price;
            if (a.Balance < cost)
            {
                return "2|" + a.Balance;
            }
            TaskConfig c = new TaskConfig { ID = NextID(Store.TaskConfigs.ConvertAll(x => x.ID)), CustomerID = a.CustomerID, Keyword = r["Keyword"], WangWang = r["WangWang"], PublishTime = DateTime.Now, TimingTime = r["TimingTime"], Interval = interval, Price = price, Enshrine = r["Enshrine"] == "1" };
            Store.TaskConfigs.Add(c);
            for (int i = 0; i < amount; i++)
            {
                Store.Tasks.Add(new TaskItem { ID = NextID(Store.Tasks.ConvertAll(x => x.ID)), ConfigID = c.ID, Status = 1 });
            }
            Store.ChangeBalance(a, -cost, "发布任务" + c.ID);
            return "1|" + c.ID + "|" + a.Balance;
        }

        /// <summary>
        /// The account's listed configurations published from BeginTime's day to EndTime's day,
        /// latest 定时时间 first, '*'-separated:
        /// ID|Keyword|WangWang|Amount|waiting|in work|done|failed|deleted|returned|TimingTime|Interval|Price.
        /// </summary>
        [Route("ashxs/SearchTaskConfigList.ashx")]
        public static string SearchTaskConfigList(Request r)
        {
            Account a = Store.Find(r);
            DateTime begin, end;
            if (a == null || !DateTime.TryParse(r["BeginTime"], out begin) || !DateTime.TryParse(r["EndTime"], out end))
            {
                return "";
            }
            List<TaskConfig> found = Store.TaskConfigs.FindAll(c => c.CustomerID == a.CustomerID && !c.Deleted && c.PublishTime.Date >= begin.Date && c.PublishTime.Date <= end.Date);
            found.Sort((x, y) => string.CompareOrdinal(y.TimingTime, x.TimingTime));
            List<string> rows = new List<string>();
            foreach (TaskConfig c in found)
            {
                rows.Add(c.ID + "|" + c.Keyword + "|" + c.WangWang + "|" + Store.TasksOf(c).Count + "|" + Store.Counts(c) + "|" + c.TimingTime + "|" + c.Interval + "|" + c.Price);
            }
            return string.Join("*", rows);
        }

        /// <summary>One configuration for publishing a copy: Keyword|WangWang|Amount|TimingTime|Interval|Price|Enshrine; "" when unknown.</summary>
        [Route("ashxs/CopyTaskConfig.ashx")]
        public static string CopyTaskConfig(Request r)
        {
            TaskConfig c = Store.FindConfig(Store.Find(r), r["TaskConfigID"]);
            if (c == null)
            {
                return "";
            }
            return c.Keyword + "|" + c.WangWang + "|" + Store.TasksOf(c).Count + "|" + c.TimingTime + "|" + c.Interval + "|" + c.Price + "|" + (c.Enshrine ? "1" : "0");
        }

        /// <summary>The configuration's six counts; "" when unknown.</summary>
        [Route("ashxs/RefreshTaskConfig.ashx")]
        public static string RefreshTaskConfig(Request r)
        {
            TaskConfig c = Store.FindConfig(Store.Find(r), r["TaskConfigID"]);
            return c == null ? "" : Store.Counts(c);
        }

        /// <summary>The configuration's tasks but the deleted ones, '*'-separated ID|status|begin|end|reason; "" for none.</summary>
        [Route("ashxs/GetChildTaskInfoV1.ashx")]
        public static string GetChildTaskInfoV1(Request r)
        {
            TaskConfig c = Store.FindConfig(Store.Find(r), r["TaskConfigID"]);
            List<string> rows = new List<string>();
            if (c != null)
            {
                foreach (TaskItem t in Store.TasksOf(c))
                {
                    if (t.Status != 5)
                    {
                        rows.Add(t.ID + "|" + t.Status + "|" + t.Begin + "|" + t.End + "|" + t.Reason);
                    }
                }
            }
            return string.Join("*", rows);
        }

        /// <summary>
        /// Deletes one task of the account's configurations: a waiting one gives its price back,
        /// "1|refund"; a failed one goes with nothing to give back (its coins were not spent on
        /// work), "3"; one in work "2"; one done, returned or deleted "4"; unknown "0".
        /// </summary>
        [Route("ashxs/CDTDeleteTask.ashx")]
        public static string CDTDeleteTask(Request r)
        {
            Account a = Store.Find(r);
            TaskItem t = Store.Tasks.Find(x => x.ID.ToString() == r["TaskID"]);
            TaskConfig c = t == null ? null : Store.FindConfig(a, t.ConfigID.ToString());
            if (c == null)
            {
                return "0";
            }
            switch (t.Status)
            {
                case 1:
                    t.Status = 5;
                    Store.ChangeBalance(a, c.Price, "删除任务" + t.ID + "退回");
                    return "1|" + c.Price;
                case 2:
                    return "2";
                case 4:
                    t.Status = 5;
                    return "3";
                default:
                    return "4";
            }
        }

        /// <summary>
        /// Deletes a configuration's waiting tasks and gives back their price. Nothing waiting: "2"
        /// while some are in work, else "1" (taken off the list). Waiting ones deleted: with
        /// nothing to give back (price 0) "1", or "3|deleted" while some are in work (stays
        /// listed); with coins given back "4|deleted|refund", or "5|in work|deleted|refund" while
        /// some are in work. Unknown: "0". Codes 1, 4 and 5 take it off the list.
        /// </summary>
        [Route("ashxs/DeleteTaskConfig.ashx")]
        public static string DeleteTaskConfig(Request r)
        {
            Account a = Store.Find(r);
            TaskConfig c = Store.FindConfig(a, r["TaskConfigID"]);
            if (c == null || c.Deleted)
            {
                return "0";
            }
            int waiting = 0, working = 0;
            foreach (TaskItem t in Store.TasksOf(c))
            {
                if (t.Status == 1)
                {
                    t.Status = 5;
                    waiting++;
                }
                else if (t.Status == 2)
                {
                    working++;
                }
            }
            decimal refund = waiting * c.Price;
            string reply;
            if (waiting == 0)
            {
                reply = working > 0 ? "2" : "1";
            }
            else if (refund == 0)
            {
                reply = working > 0 ? "3|" + waiting : "1";
            }
            else
            {
                Store.ChangeBalance(a, refund, "删除任务" + c.ID + "退回");
                reply = working > 0 ? "5|" + working + "|" + waiting + "|" + refund : "4|" + waiting + "|" + refund;
            }
            c.Deleted = reply[0] == '1' || reply[0] == '4' || reply[0] == '5';
            return reply;
        }

        private static long NextID(List<long> ids)
        {
            long max = 0;
            foreach (long id in ids)
            {
                max = Math.Max(max, id);
            }
            return max + 1;
        }
    }
}
