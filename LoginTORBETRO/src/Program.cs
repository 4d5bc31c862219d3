/*
 * Starts the login form as a single instance: a named mutex, created already owned, lets only the
 * first process continue, and a later one shows a message and returns. The form is kept in
 * WinLogin so other classes can read its server list, and Login.Dispose releases the mutex.
 * HaveRunUI tells whether a process named UI or GJB, in any letter case, is running.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
namespace LoginTORBETRO
{
    static class Program
    {
        public static Login WinLogin = null;
        public static Mutex mutex;
        #region "IsHaveUI"
        public static bool HaveRunUI() 
        {
            Process[] processes = Process.GetProcesses();
            try
            {
                foreach (Process p in processes)
                {
                    try 
                    {
                        // Reading ProcessName can throw for a process that has exited meanwhile;
                        // the empty catch skips such a process.
                        if (p.ProcessName.Equals("UI", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        else if (p.ProcessName.Equals("GJB", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                // Disposes every fetched Process, also when a match returns early.
                foreach (Process p in processes)
                {
                    p.Dispose();
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                bool createdNew;
                mutex = new Mutex(true, "loginTORBETRO.exe", out createdNew);

                if (!createdNew)
                {
                    MessageBox.Show("已经运行");
                    return;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                WinLogin = new Login();
                Application.Run(WinLogin);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message+ex.StackTrace);
            }
        }

    }
}
