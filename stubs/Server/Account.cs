// Stand-in for the server's account part: what UI.exe asks of the logged-in account (refresh,
// password, award, coin details) and the recharge page, a billing stand-in that takes no payment.
using System;
using System.Text;

namespace StandInServer
{
    public static partial class Handlers
    {
        /// <summary>The coins a day's award grants.</summary>
        public const decimal AwardAmount = 50;

        /// <summary>
        /// "LoginID|Balance|LastIP|CurrentIP" of the account the session names; "0" (offline) when
        /// the session names none.
        /// </summary>
        [Route("ashxs/RefreshInfo.ashx")]
        public static string RefreshInfo(Request r)
        {
            Account a = Store.Find(r);
            if (a == null)
            {
                return "0";
            }
            return a.LoginID + "|" + a.Balance + "|" + a.LastIP + "|" + a.CurrentIP;
        }

        /// <summary>"1" changed; "2" the old password is wrong; "0" the session names no account.</summary>
        [Route("ashxs/ChangePassword.ashx")]
        public static string ChangePassword(Request r)
        {
            Account a = Store.Find(r);
            if (a == null)
            {
                return "0";
            }
            if (a.Password != r["OldPassword"])
            {
                return "2";
            }
            a.Password = r["NewPassword"];
            return "1";
        }

        /// <summary>"1|amount|balance" granted; "2" already granted today; "0" the session names no account.</summary>
        [Route("ashxs/GetAward.ashx")]
        public static string GetAward(Request r)
        {
            Account a = Store.Find(r);
            if (a == null)
            {
                return "0";
            }
            foreach (CoinRecord c in Store.CoinRecords)
            {
                if (c.CustomerID == a.CustomerID && c.Reason == "领取奖励" && c.Time.Date == DateTime.Today)
                {
                    return "2";
                }
            }
            Store.ChangeBalance(a, AwardAmount, "领取奖励");
            return "1|" + AwardAmount + "|" + a.Balance;
        }

        /// <summary>
        /// The account's coin changes from BeginTime to EndTime (days, yyyy-MM-dd), newest first,
        /// one a line: "Time|Amount|Balance|Reason".
        /// </summary>
        [Route("ashxs/GetMoneyDetail.ashx")]
        public static string GetMoneyDetail(Request r)
        {
            Account a = Store.Find(r);
            StringBuilder sb = new StringBuilder();
            DateTime begin, end;
            if (a == null || !DateTime.TryParse(r["BeginTime"], out begin) || !DateTime.TryParse(r["EndTime"], out end))
            {
                return "";
            }
            for (int i = Store.CoinRecords.Count - 1; i >= 0; i--)
            {
                CoinRecord c = Store.CoinRecords[i];
                if (c.CustomerID == a.CustomerID && c.Time.Date >= begin.Date && c.Time.Date <= end.Date)
                {
                    sb.Append(c.Time.ToString("yyyy-MM-dd HH:mm:ss") + "|" + c.Amount + "|" + c.Balance + "|" + c.Reason + "\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The recharge page that WinRecharge fills: a form for the account and an amount. Posted,
        /// it answers that the payment was not made; no coins are added.
        /// </summary>
        [Route("chongzhi.aspx")]
        public static string Recharge(Request r)
        {
            if (r["txtCustomerID"].Length > 0)
            {
                Account a = null;
                foreach (Account x in Store.Accounts)
                {
                    if (x.CustomerID.ToString() == r["txtCustomerID"] && x.QQNumber == r["txtQQNumber"] && x.Password == r["txtLoginPassword"])
                    {
                        a = x;
                    }
                }
                return "<html><head><title>刀币充值</title></head><body><p id=\"result\">"
                    + (a == null ? "账号或密码错误" : "支付未完成，未充值刀币。当前刀币：" + a.Balance)
                    + "</p></body></html>";
            }
            return "<html><head><title>刀币充值</title></head><body><form method=\"post\" action=\"chongzhi.aspx\">"
                + "<input id=\"txtCustomerID\" name=\"txtCustomerID\" type=\"hidden\" /><input id=\"txtQQNumber\" name=\"txtQQNumber\" type=\"hidden\" />"
                + "<input id=\"txtLoginPassword\" name=\"txtLoginPassword\" type=\"hidden\" />"
                + "充值金额：<input id=\"txtMoney\" name=\"txtMoney\" type=\"text\" value=\"100\" /> 元 <input type=\"submit\" value=\"去支付\" />"
                + "</form></body></html>";
        }
    }
}
