/*
 * Claims the day's award: posts the session and shows what the server granted ("1|amount|
 * balance") or why not ("2": already claimed today), then enables Main's menu item again, which
 * tsmiGetTaskValue_Click disabled before starting this on its own thread.
 */
using System;
using System.Windows.Forms;
using UI.Lib;
using UI.Mod;

namespace UI.BLL
{
    ///<summary>
    ///领取奖励
    /// </summary>
    public class BLLGetAward
    {
        public void Go()
        {
            string postdata = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword);
            string response = "";
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/GetAward.ashx", ref postdata);
            }
            catch (Exception)
            {
                server.CanUse = false;
                response = null;
            }
            if (response == null)
            {
                MessageBox.Show("网络错误，请稍后再试");
            }
            else
            {
                string[] arr = response.Split('|');
                switch (arr[0])
                {
                    case "1":
                        MessageBox.Show("领取成功，获得" + arr[1] + "刀币，现有" + (int)decimal.Parse(arr[2]) + "刀币", "领取奖励");
                        break;
                    case "2":
                        MessageBox.Show("今天已经领取过奖励，请明天再来", "领取奖励");
                        break;
                    default:
                        MessageBox.Show("领取失败，请稍后再试", "领取奖励");
                        break;
                }
            }
            FormPool.Main.Invoke(new DelVoid(this.EnableMenu));
        }

        private void EnableMenu()
        {
            FormPool.Main.tsmiGetTaskValue.Enabled = true;
        }
    }
}
