/*
 * Cancels the task selected in the task manager list on the remote server and reports the outcome
 * in message boxes. The task ID is read from the selected row's second column and posted with the
 * session credentials to the server from BLLGetServer. The reply is split on '|', and its first
 * field is a status code.
 */
using System;
using System.Windows.Forms;
using UI.Mod;
using UI.Lib;

namespace UI.BLL
{
    ///<summary>
    ///删除任务控件
    /// </summary>
    public class BLLDeleteTask
    {
        public static void Go()
        {
            // Throws if no row is selected or the second column is not a whole number, since index
            // 0 and long.Parse are used unchecked.
            long taskID = long.Parse(FormPool.TaskManage.lvNF.SelectedItems[0].SubItems[1].Text);
            string response = null;
            string postdata = "key=YOUR_API_KEY&CustomerID="
                            + MySession.CustomerID
                            + "&QQNumber="
                            + MySession.QQNumber
                            + "&LoginPassword="
                            + Uri.EscapeDataString(MySession.LoginPassword)
                            + "&TaskID="
                            + taskID
                            ;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/CDTDeleteTask.ashx", ref postdata);
            }
            catch (Exception)
            {
                // On a failed post, sets this server's CanUse to false before giving up.
                server.CanUse = false;
                MessageBox.Show("网络错误");
                return;
            }
            string[] arr = response.Split('|');
            switch (arr[0])
            {
                case "0":
                    MessageBox.Show("任务" + taskID + "，删除失败，可能服务器繁忙，请稍后再试...", "任务删除失败");
                    break;
                case "1":
                    BLLSearchTaskConfigList.Go();
                    // Codes 1 and 3 both refresh the list, but only 1 carries a refund in the
                    // second field. It is truncated, e.g. "12.8" shows as 12. Unknown codes show
                    // nothing.
                    MessageBox.Show("删除成功，共计成功退回" + (int)decimal.Parse(arr[1]) + "刀币", "任务删除成功");
                    break;
                case "2":
                    MessageBox.Show("任务" + taskID + "，正在执行中\n\n无法删除，请刷新查看...", "任务删除失败");
                    break;
                case "3":
                    BLLSearchTaskConfigList.Go();
                    MessageBox.Show("删除成功");
                    break;
                case "4":
                    MessageBox.Show("任务" + taskID + "，任务执行完或已回收\n\n无法删除，请刷新查看...任务状态", "任务删除失败");
                    break;
            }
        }
    }
}
