namespace UI.BLL
{
    using System.Windows.Forms;
    using Lib;

	public class UpdateApp
	{
        public void Go()
        {
            MethodInvoker MeShowMsgForm = ShowMsgForm;
            FormPool.Main.BeginInvoke(MeShowMsgForm);
        }

        void ShowMsgForm()
        {

            if (FormPool.FindedNewVersion == null)
            {
                FormPool.FindedNewVersion = new DelayMsgBox("发现新版本，程序将重启升级", 10);
                FormPool.FindedNewVersion.ShowDialog();

                FormPool.Main.Tag = "UpdateSoftware";
                FormPool.Main.Close();

                System.Diagnostics.Process.Start(Application.StartupPath + "\\LoginTORBETRO.exe", "restart" + MySession.LoginPassword);

            }
        }
	}
}
