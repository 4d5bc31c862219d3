using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using LoginTORBETRO.Lib;
using UI.BLL;
using UI.Lib;

namespace UI
{
    static class Program
    {
        public static Mutex mutex;

        /// <summary>
        /// 应用程序的主入口点。The argument is the login program's encrypted hand-over: the
        /// server's reply (customer ID, login ID), then QQ number, password, window title and the
        /// servers, fastest first. Without it the login program is started instead.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Process.Start(Application.StartupPath + "\\LoginTORBETRO.exe");
                return;
            }
            bool createdNew;
            mutex = new Mutex(true, "UI.exe", out createdNew);
            if (!createdNew)
            {
                MessageBox.Show("已经运行");
                return;
            }
            string[] session = new PasswordHelper().Decrypt(args[0]).Split('|');
            MySession.CustomerID = long.Parse(session[0]);
            MySession.LoginID = long.Parse(session[1]);
            MySession.QQNumber = session[2];
            MySession.LoginPassword = session[3];
            for (int i = 5; i < session.Length; i++)
            {
                BLLGetServer.Servers.Add(new Mod.Server { Host = session[i], CanUse = true });
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FormPool.Main = new Main();
            FormPool.Main.Text = session[4];
            Application.Run(FormPool.Main);
            // Under Mono the tray icon's finalizer keeps the process from ending on its own.
            Environment.Exit(0);
        }
    }
}
