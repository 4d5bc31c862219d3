using System;
using System.Windows.Forms;
using StandInServer;
using UI;
using UI.Lib;
using Xunit;

namespace Tests
{
    // Run after the parallel tests, one at a time: they change the shared session, and
    // Application.Exit (ShowMessageBox) reaches every open form.
    [CollectionDefinition("Account", DisableParallelization = true)]
    public class AccountCollection
    {
    }

    [Collection("Account")]
    public class AccountTests
    {
        /// <summary>The tests' own account, logged in with its current password.</summary>
        private static Account LogIn()
        {
            StandIn.Start();
            Account a = Store.Accounts.Find(x => x.QQNumber == "10005");
            // The password is read from the Store account rather than written as a literal, so the
            // login still works after the password test has changed it.
            StandIn.LogIn(a.QQNumber, a.Password);
            return a;
        }

        /// <summary>A Main as Program makes it, with its handle for the workers' Invoke (Main_Load not run).</summary>
        private static Main NewMain()
        {
            FormPool.Main = new Main();
            // Reading Handle creates the window handle without showing the form; Control.Invoke
            // from a worker thread throws on a control whose handle has not been created.
            IntPtr handle = FormPool.Main.Handle;
            return FormPool.Main;
        }

        private static string LogInReply(string password)
        {
            // Logs in directly at the server, outside the UI's session. The password is escaped
            // because it may hold '&' (the password test adds "&n"), which the server's Read would
            // otherwise take as the start of another field.
            return LoginTORBETRO.Lib.Http.Post(StandIn.Host + "ashxs/Login.ashx", "key=torbetro&QQNumber=10005&LoginPassword=" + Uri.EscapeDataString(password));
        }

        [Fact]
        public void RefreshShowsTheAccountThenEndsTheProgramAfterALoginElsewhere()
        {
            Account a = LogIn();
            using (ExitGuard guard = new ExitGuard())
            using (Main main = NewMain())
            using (Dialogs d = new Dialogs())
            {
                // The refresh finishes on a worker, so the test waits until lblCurrentIP is filled
                // before it reads the labels.
                Handler.Call(main, "tsmiRefurbish_Click");
                Assert.True(Dialogs.WaitFor(() => main.lblCurrentIP.Text.Length > 0));
                // The balance is shown cut to an integer: a balance of 100.5 shows as 刀币:100.
                Assert.Equal("刀币:" + (int)a.Balance + "  上次登录:" + a.LastIP, main.lblLastIP.Text);
                Assert.Equal("本次登录:127.0.0.1", main.lblCurrentIP.Text);
                Assert.Empty(d.Texts);
                Assert.False(guard.ExitCalled);

                // A second login from outside leaves the UI's session on an older login, so the
                // next refresh has to report the login elsewhere and end the program.
                LogInReply(a.Password);
                Handler.Call(main, "tsmiRefurbish_Click");
                Assert.True(Dialogs.WaitFor(() => guard.ExitCalled));
                Assert.Equal(new[] { "您的账号已经在其他地方登陆" }, d.Texts);
            }
        }

        [Fact]
        public void ShowMessageBoxKeepsTheSameLoginAndEndsOfflineWithItsOwnMessageOnly()
        {
            // No server is needed here: as the test expects, ShowMessageBox treats 7, the
            // session's own login ID, as the same login and 0 as offline.
            MySession.LoginID = 7;
            using (ExitGuard guard = new ExitGuard())
            using (Main main = NewMain())
            using (Dialogs d = new Dialogs())
            {
                main.ShowMessageBox(7);
                Assert.Empty(d.Texts);
                Assert.False(guard.ExitCalled);
                main.ShowMessageBox(0);
                Assert.Equal(new[] { "您的账号已经离线，请重新登录" }, d.Texts);
                Assert.True(guard.ExitCalled);
            }
        }

        [Fact]
        public void ChangePasswordChecksTheFieldsAndThenOnlyTheNewPasswordLogsIn()
        {
            Account a = LogIn();
            string old = a.Password, changed = a.Password + "&n";
            using (Dialogs d = new Dialogs())
            using (ChangePassword form = new ChangePassword())
            {
                Handler.Field<TextBox>(form, "txtNewPassword").Text = changed;
                Handler.Field<TextBox>(form, "txtNewPassword2").Text = changed + "x";
                // The four clicks are ordered so that each one meets the next check: the empty old
                // password is reported before the mismatch, the mismatch before the server's check
                // of the old password, and only the last click, with all three fields right,
                // succeeds.
                Handler.Call(form, "btnOK_Click");
                Handler.Field<TextBox>(form, "txtOldPassword").Text = "wrong";
                Handler.Call(form, "btnOK_Click");
                Handler.Field<TextBox>(form, "txtNewPassword2").Text = changed;
                Handler.Call(form, "btnOK_Click");
                Handler.Field<TextBox>(form, "txtOldPassword").Text = old;
                Handler.Call(form, "btnOK_Click");
                Assert.Equal(new[] { "密码不能为空", "两次输入的新密码不一致", "原密码错误", "修改密码成功" }, d.Texts);
                // After the change succeeds, the session holds the new password and the server
                // accepts only that one; its '&' also shows that the UI's post escapes the
                // password.
                Assert.Equal(changed, MySession.LoginPassword);
                Assert.Equal("0", LogInReply(old));
                Assert.NotEqual("0", LogInReply(changed));
            }
        }

        [Fact]
        public void AwardIsGrantedOnceADayAndTheMenuItemComesBack()
        {
            Account a = LogIn();
            decimal before = a.Balance;
            using (Main main = NewMain())
            using (Dialogs d = new Dialogs())
            {
                Handler.Call(main, "tsmiGetTaskValue_Click");
                // The menu item is disabled while the claim runs and is enabled again when it
                // ends, which is what WaitFor waits for.
                Assert.False(main.tsmiGetTaskValue.Enabled);
                Assert.True(Dialogs.WaitFor(() => main.tsmiGetTaskValue.Enabled));
                Assert.True(d.Saw("领取成功，获得" + Handlers.AwardAmount + "刀币"));
                Assert.Equal(before + Handlers.AwardAmount, a.Balance);

                // A second claim on the same day is refused and leaves the balance as it was.
                Handler.Call(main, "tsmiGetTaskValue_Click");
                Assert.True(Dialogs.WaitFor(() => main.tsmiGetTaskValue.Enabled));
                Assert.True(d.Saw("今天已经领取过奖励"));
                Assert.Equal(before + Handlers.AwardAmount, a.Balance);
            }
        }

        [Fact]
        public void CoinDetailsListTheChangesOfTheChosenDays()
        {
            Account a = LogIn();
            // ChangeBalance lowers the balance and adds a record dated now; the hand-made record
            // three days back falls outside today but inside one week.
            Store.ChangeBalance(a, -30, "发布任务");
            Store.CoinRecords.Add(new CoinRecord { CustomerID = a.CustomerID, Time = DateTime.Now.AddDays(-3), Amount = 12, Balance = 1, Reason = "删除任务退回" });
            using (MoneyManager form = new MoneyManager())
            {
                // Shown so that the form's handle exists before the search runs, as NewMain does
                // for Main by reading Handle.
                form.Show();
                ListView list = Handler.Field<ListView>(form, "listView1");
                Button search = Handler.Field<Button>(form, "btn_SelectMoney");
                Handler.Call(form, "lbl_SelectMoney_Today_Click");
                // btn_SelectMoney is enabled again when the search ends, so its state marks the
                // moment the list can be read.
                Assert.True(Dialogs.WaitFor(() => search.Enabled));
                ListViewItem first = list.Items[0];
                Assert.Equal(new[] { "-30", a.Balance.ToString(), "发布任务" }, new[] { first.SubItems[1].Text, first.SubItems[2].Text, first.SubItems[3].Text });
                Assert.Null(list.FindItemWithText("删除任务退回", true, 0));

                Handler.Call(form, "lbl_SelectMoney_Oneweek_Click");
                Assert.True(Dialogs.WaitFor(() => search.Enabled));
                Assert.NotNull(list.FindItemWithText("删除任务退回", true, 0));
            }
        }
    }
}
