/*
 * Announces a new version, closes the main form and relaunches the login program with a restart
 * argument, passing the saved password to it.
 */
namespace UI.BLL
{
    using System.Diagnostics;
    using System.Windows.Forms;
    using Lib;

	public class UpdateApp
	{
        public void Go()
        {
            // BeginInvoke queues the dialog on the main form's UI thread without blocking the
            // caller, so Go can run from a worker thread.
            FormPool.Main.BeginInvoke(new MethodInvoker(this.ShowMsgForm));
        }

        void ShowMsgForm()
        {

            // A non-null FindedNewVersion means the notice was already created, so repeated calls
            // do nothing.
            if (FormPool.FindedNewVersion == null)
            {
                FormPool.FindedNewVersion = new DelayMsgBox("发现新版本，程序将重启升级", 10);
                FormPool.FindedNewVersion.ShowDialog();

                // The Tag is set before Close, so it is already in place while the form closes.
                FormPool.Main.Tag = "UpdateSoftware";
                FormPool.Main.Close();

                // The password goes over standard input, out of sight of the command line.
                Process login = Process.Start(new ProcessStartInfo(Application.StartupPath + "\\LoginTORBETRO.exe", "restart") { UseShellExecute = false, RedirectStandardInput = true });
                login.StandardInput.WriteLine(MySession.LoginPassword);
                login.StandardInput.Close();

            }
        }
	}
}
