/*
 * 编辑发布: reads one published task configuration from the server and loads it into the 主界面
 * tab (PublishTask), which is then shown. Go() takes the row selected in TaskManage's list; Go(id)
 * is also called from the batch publish thread, so the form is filled through Invoke.
 */
namespace UI.BLL
{
    using System;
    using System.Windows.Forms;
    using Lib;
    using Mod;

    public class BLLCopyTaskConfig
    {
        public static void Go()
        {
            if (!Go(long.Parse(FormPool.TaskManage.lvNF.SelectedItems[0].SubItems[1].Text)))
            {
                MessageBox.Show("读取任务失败，请稍后再试");
            }
        }

        /// <summary>
        /// The reply is 关键词|旺旺名或ID|发布量|定时时间|间隔|单价|收藏, or '' for a configuration
        /// the server doesn't know. Answers whether the form was loaded.
        /// </summary>
        public static bool Go(long taskConfigID)
        {
            string postdata = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword) + "&TaskConfigID=" + taskConfigID;
            string response;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/CopyTaskConfig.ashx", ref postdata);
            }
            catch (Exception)
            {
                server.CanUse = false;
                return false;
            }
            if (response.Length == 0)
            {
                return false;
            }
            FormPool.PublishTaskForm.Invoke(new Action<string[]>(FormPool.PublishTaskForm.LoadTaskConfig), new object[] { response.Split('|') });
            return true;
        }
    }
}
