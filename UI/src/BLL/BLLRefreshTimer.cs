/*
 * Refreshes what the main window shows of the account: posts the session, and the reply
 * "LoginID|Balance|LastIP|CurrentIP" fills Main's two address labels. The login ID goes to
 * Main.ShowMessageBox on the UI thread, which ends the program when a later login took a new one
 * or the account is offline (0).
 */
using System;
using System.Windows.Forms;
using UI.Lib;
using UI.Mod;

namespace UI.BLL
{
    ///<summary>
    ///刷新信息
    /// </summary>
    public class BLLRefreshTimer
    {
        public static void Go()
        {
            string postdata = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword);
            string response;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/RefreshInfo.ashx", ref postdata);
            }
            catch (Exception)
            {
                server.CanUse = false;
                MessageBox.Show("网络错误，刷新信息失败");
                return;
            }
            FormPool.Main.Invoke(new DelVoidString(Show), new object[] { response });
        }

        private static void Show(string response)
        {
            string[] arr = response.Split('|');
            if (arr.Length >= 4)
            {
                FormPool.Main.lblLastIP.Text = "刀币:" + (int)decimal.Parse(arr[1]) + "  上次登录:" + arr[2];
                FormPool.Main.lblCurrentIP.Text = "本次登录:" + arr[3];
                // Under Mono the window's first control stays stacked under the tab control until
                // it is restacked.
                FormPool.Main.lblCurrentIP.SendToBack();
                FormPool.Main.lblCurrentIP.BringToFront();
            }
            FormPool.Main.ShowMessageBox(long.Parse(arr[0]));
        }
    }
}
