// Stand-in for the login page's part, which needs a browser engine that Mono lacks: starts the
// real Login form as the login program's Main does, and once it has fetched the server list does
// what the page's button does in heLogin_Click. Run from the programs' folder:
// mono LoginPage.exe QQNumber Password
using System;
using System.Threading;
using System.Windows.Forms;
using LoginTORBETRO;
using LoginTORBETRO.BLL;

namespace LoginPage
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            bool createdNew;
            LoginTORBETRO.Program.mutex = new Mutex(true, "loginTORBETRO.exe", out createdNew);
            if (!createdNew)
            {
                MessageBox.Show("已经运行");
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Login login = new Login();
            LoginTORBETRO.Program.WinLogin = login;
            // Runs after Login_Shown, which the form subscribed first.
            login.Shown += (sender, e) =>
            {
                login.loginName = args[0].Replace("@qq.com", "");
                login.password = args[1];
                new Thread(() =>
                {
                    try
                    {
                        new BLLLogin().Go();
                    }
                    catch (Exception)
                    {
                        // After a refused login BLLLogin resets the page's button, which isn't here.
                    }
                }).Start();
            };
            Application.Run(login);
        }
    }
}
