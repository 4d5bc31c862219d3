/*
 * Posts the login name and password to the login handler of the server at mostSpeedIndex and sorts
 * the reply into three outcomes: failure, a per-IP online limit, or success. On failure or limit
 * it shows a message and resets the page's login button. On success it starts UI.exe with an
 * encrypted, pipe-joined argument, rewrites the remember file, waits until Program.HaveRunUI
 * reports true and then exits. All input state is read from Program.WinLogin.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Text;
using System.Security.Cryptography;
using LoginTORBETRO.Lib;

namespace LoginTORBETRO.BLL
{
 public delegate void UpdateState();
    public class BLLLogin
    {
        public void Go()
        {
            // Stays empty if the post throws, so the failure branch below shows the network
            // message set in the catch.
            string result = "";
            string message = "用户名或密码错误，由于系统升级，老用户需要从新注册。给你带来的不便敬请谅解！";
            try {  
                //登陆验证
                result = Http.Post(
                    Program.WinLogin.server[Program.WinLogin.mostSpeedIndex] + "ashxs/Login.ashx",
                "key=torbetro&QQNumber=" + Uri.EscapeDataString(Program.WinLogin.loginName) + "&LoginPassword=" + Uri.EscapeDataString(Program.WinLogin.password));
            }
            catch (Exception)
            {
                message = "网络错误，请稍后再试";
            }
            // A reply is usable only if '|' appears after its first character; IndexOf returns -1
            // when '|' is absent and 0 when the reply starts with it, and both are rejected.
            if ((result.Length == 0) || (result.IndexOf("|") < 1))
            {
                MessageBox.Show(message);
                // Restores the button's color and text so the user can try again.
                HtmlElement he = Program.WinLogin.GetElementByTagName("button");
                he.Style = "color:#fff";
                he.InnerHtml = "登录";
            }
            else if (result.StartsWith("1="))
            {
                // Substring(2) shows everything after the "1=" prefix as the limit.
                MessageBox.Show("同一IP最多允许" + result.Substring(2) + "人在线");
                HtmlElement he = Program.WinLogin.GetElementByTagName("button");
                he.Style = "color:#fff";
                he.InnerHtml = "登录";
            }
            else
            {                
                // Argument fields are the server reply, login name, password, window text,
                // selected server, then the other servers in array order; with three servers and
                // mostSpeedIndex 1 the tail is server[1]|server[0]|server[2].
                StringBuilder builder = new StringBuilder();
                builder.Append(result);
                builder.Append('|');
                builder.Append(Program.WinLogin.loginName);
                builder.Append('|');
                builder.Append(Program.WinLogin.password);
                builder.Append('|');
                builder.Append(Program.WinLogin.Text);
                builder.Append('|');
                builder.Append(Program.WinLogin.server[Program.WinLogin.mostSpeedIndex]);
                for (int i = 0; i < Program.WinLogin.server.Length; i++)
                {
                    if (Program.WinLogin.mostSpeedIndex != i)
                    {
                        builder.Append('|');
                        builder.Append(Program.WinLogin.server[i]);
                    }
                }             
                Process.Start(Application.StartupPath + "\\UI.exe", new PasswordHelper().Encrypt(builder.ToString()));
                builder.Remove(0, builder.Length);
                //记住我
                try
                {
                   // FileMode.Create truncates any existing file, so each successful login
                   // rewrites it completely.
                   FileStream fs = new FileStream(Application.StartupPath + "\\remember", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    StreamWriter sw = new StreamWriter(fs);
                    // Any exception here, including bool.Parse on unexpected attribute text, is
                    // swallowed and the login still proceeds.
                    bool remember = bool.Parse(Program.WinLogin.GetElementByID("cbRember").GetAttribute("checked"));
                    if (remember)
                    {
                        // The password is kept only when remember is checked, protected with DPAPI
                        // for the current user and stored as Base64.
                        sw.Write(Program.WinLogin.loginName + Environment.NewLine + Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Program.WinLogin.password), null, DataProtectionScope.CurrentUser)));
                    }
                    else
                    {
                        // The empty second line keeps the layout fixed: name, password, remember
                        // flag, auto-login flag.
                        sw.Write(Program.WinLogin.loginName + Environment.NewLine);
                   }
                    sw.Write(Environment.NewLine + remember.ToString());
                    sw.Write(Environment.NewLine + bool.Parse(Program.WinLogin.GetElementByID("cbAutoLogin").GetAttribute("checked")).ToString());
                    sw.Close();
                    fs.Close();  
                }
                catch (Exception)
                {
                }
                // Checks every 200 ms with no timeout and waits one more 200 ms after HaveRunUI
                // succeeds before exiting.
                while(true)
                {
                   if (Program.HaveRunUI())
                   {
                       Thread.Sleep(200);
                       break;
                   } 
                   Thread.Sleep(200);
                }                
                Application.Exit();                
            }
        }                       
    }
}
