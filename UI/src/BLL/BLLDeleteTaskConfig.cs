/*
 * Deletes a posted task configuration on the server, either the one selected in the
 * task-management list or one given by ID. Both overloads post the session's customer ID, QQ
 * number and password with the task ID to the same handler on the server from BLLGetServer, and
 * mark that server unusable when the post throws. The UI overload reads the pipe-separated reply,
 * refreshes the task list through BLLSearchTaskConfigList whenever something was deleted, and
 * shows counts and refund; the other hands the raw reply back to its caller.
 */
namespace UI.BLL
{
    using System;
    using System.Windows.Forms;
    using UI.Lib;
    using UI.Mod;

    public class BLLDeleteTaskConfig
    {
        public static void Go()
        {
            // The task ID comes from the second column of the first selected row; with no row
            // selected, SelectedItems[0] throws before any request is made.
            string postData = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword) + "&TaskConfigID=" + FormPool.TaskManage.lvNF.SelectedItems[0].SubItems[1].Text;
            string response = null;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/DeleteTaskConfig.ashx", ref postData);
            }
            catch (Exception)
            {
                server.CanUse = false;
                MessageBox.Show("网络错误，无法执行删除", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Fields are positional: "4|n|amount" has the deleted count at index 1 and the refund
            // at 2, while "5|k|n|amount" shifts both by one, with index 1 holding the count the
            // message reports as not deleted.
            string[] fields = response.Split(new char[] { '|' });
            // A code outside 0 to 5 shows no message at all.
            switch (fields[0])
            {
                case "0":
                    MessageBox.Show("本次任务删除失败，可能服务器繁忙，请稍后再试...", "任务删除失败");
                    break;

                case "1":
                    BLLSearchTaskConfigList.Go();
                    MessageBox.Show("删除成功");
                    break;

                case "2":
                    MessageBox.Show("本条任务已全部被接，任务正在执行中\n\n无法删除，请刷新查看...", "任务删除失败");
                    break;

                case "3":
                    BLLSearchTaskConfigList.Go();
                    MessageBox.Show("删除" + fields[1] + "个。有些在被做，没被删除");
                    break;

                case "4":
                    BLLSearchTaskConfigList.Go();
                    // The refund is parsed as a decimal and truncated, so "12.9" is shown as 12.
                    MessageBox.Show("删除成功，本次共删除未被接的数量" + fields[1] + "个，共计成功退回" + (int)decimal.Parse(fields[2]) + "刀币", "任务删除成功");
                    break;

                case "5":
                    BLLSearchTaskConfigList.Go();
                    MessageBox.Show("删除成功，本次共删除未被接的数量" + fields[2] + "个，共计成功退回" + (int)decimal.Parse(fields[3]) + "刀币\n\n其中有" + fields[1] + "个，无被删除", "任务删除成功");
                    break;
            }
        }

        /// <summary>
        /// Returns the raw reply, or null when the post throws, so a caller must check for null
        /// before splitting it.
        /// </summary>
        public static string Go(long taskConfigID)
        {
            string postData = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword) + "&TaskConfigID=" + taskConfigID;
            Server server = BLLGetServer.Get();
            try
            {
                return Http.Post(server.Host + "ashxs/DeleteTaskConfig.ashx", ref postData);
            }
            catch (Exception)
            {
                server.CanUse = false;
                return null;
            }
        }
    }
}
