/*
 * Searches the task configurations published in TaskManage's date range and lists them in lvNF,
 * one parent row each. Called from worker threads (search button, timed search, batch publish)
 * and from the UI thread (after a delete), so the controls are read and filled through Invoke.
 */
namespace UI.BLL
{
    using System;
    using System.Windows.Forms;
    using Lib;
    using Mod;

    public class BLLSearchTaskConfigList
    {
        /// <summary>True while a search runs.</summary>
        public static bool isSearching;

        public static void Go()
        {
            isSearching = true;
            TaskManage tm = FormPool.TaskManage;
            string postdata = (string)tm.Invoke(new Func<string>(() =>
                "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID
                + "&QQNumber=" + MySession.QQNumber
                + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword)
                + "&BeginTime=" + tm.dtpBeginTime.Value.ToString("yyyy-MM-dd")
                + "&EndTime=" + tm.dtpEndTime.Value.ToString("yyyy-MM-dd")));
            string response;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/SearchTaskConfigList.ashx", ref postdata);
            }
            catch (Exception)
            {
                server.CanUse = false;
                isSearching = false;
                MessageBox.Show("查询任务失败，请检查网络连接");
                return;
            }
            tm.Invoke(new DelVoidString(Fill), new object[] { response });
            isSearching = false;
        }

        /// <summary>
        /// The reply is '*'-separated configurations of
        /// ID|关键词|旺旺名或ID|发布量|等待|正处理|完成|无法完成|删除|退回|定时时间|间隔|单价; '' for none.
        /// </summary>
        private static void Fill(string response)
        {
            ListView lv = FormPool.TaskManage.lvNF;
            lv.ListViewItemSorter = null;
            lv.BeginUpdate();
            lv.Items.Clear();
            if (response.Length > 0)
            {
                foreach (string config in response.Split('*'))
                {
                    string[] f = config.Split('|');
                    ListViewItem item = new ListViewItem(new[] { (lv.Items.Count + 1).ToString(), f[0], f[1], f[2], f[3], f[4], f[5], f[6], f[7], f[8], f[9], f[10], f[11], f[12] });
                    item.ImageIndex = 0;
                    lv.Items.Add(item);
                }
            }
            lv.EndUpdate();
        }
    }
}
