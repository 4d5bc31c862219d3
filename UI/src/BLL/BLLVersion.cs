namespace UI.BLL
{
    using System;
    using Lib;
    using Mod;

    public class BLLVersion
    {
        /// <summary>
        /// The start-up check, on the UI thread before the tabs exist: a program version that the
        /// server publishes newer than this one's goes through UpdateApp; otherwise the config
        /// files are brought up to date. A failure leaves things as they are, so the window
        /// still opens.
        /// </summary>
        public void Initial()
        {
            string postData = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID + "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" + Uri.EscapeDataString(MySession.LoginPassword) + "&Name=update";
            string response;
            Server server = BLLGetServer.Get();
            try
            {
                response = Http.Post(server.Host + "ashxs/GetVersion.ashx", ref postData);
            }
            catch (Exception)
            {
                server.CanUse = false;
                return;
            }
            if (new Version(response.Trim()) > typeof(BLLVersion).Assembly.GetName().Version)
            {
                new UpdateApp().Go();
                return;
            }
            try
            {
                ConfigFile.Download();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empties the local versions, so that the next check fetches every config file again.
        /// </summary>
        public void InitialLocalVersion()
        {
            ConfigFileVersion.UpdateConfigFileVersion(new string[] { "", "", "", "", "", "" });
        }
    }
}
