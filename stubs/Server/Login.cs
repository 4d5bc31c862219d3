// Stand-in for the server's login part: the server list, the login page, the login handler and the
// published program version.
using LoginTORBETRO.Lib;

namespace StandInServer
{
    /// <summary>What the login program asks for.</summary>
    public static partial class Handlers
    {
        /// <summary>The server list, encrypted the way the login program decrypts it: this server alone.</summary>
        [Route("ip.html")]
        public static string IpList(Request r)
        {
            return new PasswordHelper().Encrypt(Store.Host);
        }

        [Route("login.aspx")]
        public static string LoginPage(Request r)
        {
            return "<html><head><title>任务平台登录</title></head><body>"
                + "<input id=\"txtLoginName\" type=\"text\" /><input id=\"txtLoginPassword\" type=\"password\" />"
                + "<input id=\"cbRember\" type=\"checkbox\" checked=\"checked\" /><input id=\"cbAutoLogin\" type=\"checkbox\" />"
                + "<button type=\"button\">登录</button><span id=\"version\">" + Store.Version + "</span></body></html>";
        }

        [Route("ad.aspx")]
        public static string Ad(Request r)
        {
            return "<html><body></body></html>";
        }

        /// <summary>
        /// A good QQ number and password get "CustomerID|LoginID", with a login ID that is new at
        /// every login and kept as the account's current one; a bad one gets "0".
        /// </summary>
        [Route("ashxs/Login.ashx")]
        public static string Login(Request r)
        {
            foreach (Account a in Store.Accounts)
            {
                if (a.QQNumber == r["QQNumber"] && a.Password == r["LoginPassword"])
                {
                    a.LastIP = a.CurrentIP;
                    a.CurrentIP = r.RemoteIP;
                    a.LoginID = Store.NewLoginID();
                    return a.CustomerID + "|" + a.LoginID;
                }
            }
            return "0";
        }

        /// <summary>The published version of the program part named in Name.</summary>
        [Route("ashxs/GetVersion.ashx")]
        public static string GetVersion(Request r)
        {
            return Store.Version;
        }
    }
}
