/*
 * Tests the login window and BLLLogin against the StandIn server, which runs in this process.
 * ShownLogin starts the server, sets the window as Program.WinLogin, shows it and pumps messages
 * until mostSpeedIndex holds a server index. The login tests then set the name and password fields
 * directly, run BLLLogin.Go on this thread and read UI's start arguments from /proc. Dialogs
 * answers the message boxes and ExitGuard catches Application.Exit. The update test raises the
 * server's stored version and restores it in finally, because Store is shared static state.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LoginTORBETRO;
using LoginTORBETRO.BLL;
using LoginTORBETRO.Lib;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        private static Login ShownLogin()
        {
            StandIn.Start();
            Login login = new Login();
            // Set so that code reaching the login window through Program.WinLogin finds this one.
            LoginTORBETRO.Program.WinLogin = login;
            login.Show();
            // mostSpeedIndex stays below zero until the server list has been handled. Pumping
            // messages for up to 10 seconds lets the window's load work finish.
            Assert.True(Dialogs.WaitFor(() => login.mostSpeedIndex >= 0));
            return login;
        }

        [Fact]
        public void ShownFetchesAndDecryptsTheServerList()
        {
            using (Login login = ShownLogin())
            {
                // The StandIn server lists one server, its own address, so the decrypted list is
                // exactly Host.
                Assert.Equal(new[] { StandIn.Host }, login.server);
            }
        }

        [Fact]
        public void ShownWithTheServerListUnreachableSaysSo()
        {
            StandIn.Start();
            // Nothing normally listens on loopback port 1, so fetching the list fails quickly. The
            // finally puts back the address that StandIn.Start set, for later tests.
            LoginTORBETRO.Properties.Settings.Default["ConfigAddress"] = "http://127.0.0.1:1/ip.html";
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (Login login = new Login())
                {
                    login.Show();
                    Assert.True(Dialogs.WaitFor(() => dialogs.Texts.Count > 0));
                    // server stays null when the list could not be fetched.
                    Assert.Null(login.server);
                }
            }
            finally
            {
                LoginTORBETRO.Properties.Settings.Default["ConfigAddress"] = StandIn.Host + "ip.html";
            }
        }

        // The second account's password holds the characters that a form body must escape.
        [Theory]
        [InlineData("10000", "123456", "1")]
        [InlineData("10006", "a&b+c=d%20", "6")]
        public void GoodLoginStartsUIWithTheEncryptedHandOverThenEnds(string qq, string password, string customerID)
        {
            // Kills any UI.exe left from an earlier test, so the lookup below finds only the one
            // this test starts.
            StandIn.Kill("UI.exe");
            // Mono names other Mono processes after its own binary, so a native process named UI
            // stands in for the running UI that BLLLogin waits for.
            string fakeUI = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UI");
            System.IO.File.Copy("/bin/sleep", fakeUI, true);
            // sleep 60 keeps a process named UI alive for the test; the finally kills it.
            Process running = Process.Start(fakeUI, "60");
            using (ExitGuard guard = new ExitGuard())
            using (Login login = ShownLogin())
            using (new Dialogs())
            {
                login.loginName = qq;
                login.password = password;
                try
                {
                    // Go runs the whole login on this thread. The assertions then show that it
                    // started UI.exe with one encrypted argument and called Application.Exit,
                    // which ExitGuard cancelled.
                    new BLLLogin().Go();
                    string[] args = StandIn.Processes("UI.exe").Values.First();
                    // The last argument decrypts to fields split by '|': field 0 is the customer
                    // ID and field 1 is not checked. Then come name, password, window title and
                    // server host. For account 10006 the password returns unchanged, so its
                    // escaped characters survive the form post.
                    string[] handOver = new PasswordHelper().Decrypt(args[args.Length - 1]).Split('|');
                    Assert.Equal(customerID, handOver[0]);
                    Assert.Equal(new[] { qq, password, login.Text, StandIn.Host }, handOver.Skip(2).ToArray());
                    Assert.True(guard.ExitCalled);
                }
                finally
                {
                    // Both processes are killed even when an assertion fails, so later tests find
                    // neither running.
                    running.Kill();
                    StandIn.Kill("UI.exe");
                }
            }
        }

        [Fact]
        public void WrongPasswordShowsItsMessageAndStartsNothing()
        {
            StandIn.Kill("UI.exe");
            using (Login login = ShownLogin())
            using (Dialogs dialogs = new Dialogs())
            {
                login.loginName = "10000";
                login.password = "wrong";
                // After its message BLLLogin resets the page's button, which has no engine here.
                Assert.ThrowsAny<Exception>(() => new BLLLogin().Go());
                Assert.True(dialogs.Saw("用户名或密码错误"));
                // The one-second wait gives a process that starts late time to appear before the
                // check.
                Thread.Sleep(1000);
                Assert.Empty(StandIn.Processes("UI.exe"));
            }
        }

        [Fact]
        public void UpdateCheckStartsTheUpdaterOnlyForANewerVersion()
        {
            using (Login login = ShownLogin())
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.False(Login.checkUpdateLoad());
                Assert.Empty(dialogs.Texts);
                StandInServer.Store.Version = "99.0.0.0";
                try
                {
                    // The updater is not part of this project: starting it fails with a message.
                    Assert.False(Login.checkUpdateLoad());
                    Assert.NotEmpty(dialogs.Texts);
                }
                finally
                {
                    // Restores the shared version, so later tests see no update.
                    StandInServer.Store.Version = "1.0.0.0";
                }
            }
        }
    }
}
