using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LoginTORBETRO.Lib;
using UI.BLL;
using UI.Lib;

// Windows Forms under Mono wants one thread at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Test helpers: the stand-in server in this process on a free port, with its own copy of the
    /// data folder; the account that UI tests run as; a local database of their own.
    /// </summary>
    public static class StandIn
    {
        public static string Host;
        private static HttpListener listener;

        public static void Start()
        {
            if (listener != null)
            {
                return;
            }
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string data = Path.Combine(Path.GetTempPath(), "standin-" + port);
            Directory.CreateDirectory(data);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData")))
            {
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)), true);
            }
            listener = StandInServer.Program.Start(port, data);
            Host = "http://127.0.0.1:" + port + "/";
            LoginTORBETRO.Properties.Settings.Default["ConfigAddress"] = Host + "ip.html";
        }

        /// <summary>Opens UI's main window for a logged-in account, as UI's Program does.</summary>
        public static UI.Main OpenMain()
        {
            LogIn();
            UI.Main main = new UI.Main();
            UI.FormPool.Main = main;
            main.Show();
            Dialogs.WaitFor(() => main.tabControl1.TabPages.Count == 4);
            return main;
        }

        /// <summary>The IDs of this machine's processes whose command line holds the text, and their arguments.</summary>
        public static Dictionary<int, string[]> Processes(string text)
        {
            Dictionary<int, string[]> found = new Dictionary<int, string[]>();
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                int id;
                if (int.TryParse(Path.GetFileName(folder), out id) && id != System.Diagnostics.Process.GetCurrentProcess().Id)
                {
                    try
                    {
                        string line = File.ReadAllText(folder + "/cmdline");
                        if (line.Contains(text))
                        {
                            found[id] = line.TrimEnd('\0').Split('\0');
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            return found;
        }

        public static void Kill(string text)
        {
            foreach (int id in Processes(text).Keys)
            {
                try
                {
                    System.Diagnostics.Process.GetProcessById(id).Kill();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Logs in as the program does and fills UI's session from the reply; a fresh database file.</summary>
        public static void LogIn(string qq = "10000", string password = "123456")
        {
            Start();
            string[] reply = LoginTORBETRO.Lib.Http.Post(Host + "ashxs/Login.ashx", "key=torbetro&QQNumber=" + qq + "&LoginPassword=" + Uri.EscapeDataString(password)).Split('|');
            MySession.CustomerID = long.Parse(reply[0]);
            MySession.LoginID = long.Parse(reply[1]);
            MySession.QQNumber = qq;
            MySession.LoginPassword = password;
            BLLGetServer.Servers.Clear();
            BLLGetServer.Servers.Add(new UI.Mod.Server { Host = Host, CanUse = true });
            SQLiteDBHelper.DbFile = Path.Combine(Path.GetTempPath(), "ui-test-" + Guid.NewGuid().ToString("N") + ".db");
        }
    }

    /// <summary>
    /// Shown before the code under test: its closing by Application.Exit is cancelled, so Exit
    /// closes nothing and posts no quit message, and the test sees that Exit was called.
    /// </summary>
    public class ExitGuard : Form
    {
        public bool ExitCalled;

        public ExitGuard()
        {
            ShowInTaskbar = false;
            FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.ApplicationExitCall)
                {
                    ExitCalled = true;
                    e.Cancel = true;
                }
            };
            Show();
        }
    }

    /// <summary>Runs a private or public handler of a form, as its control would.</summary>
    public static class Handler
    {
        public static object Call(object target, string name, params object[] args)
        {
            if (args.Length == 0)
            {
                args = new object[] { null, EventArgs.Empty };
            }
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>A form's control or other field, public or private.</summary>
        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }
    }

    /// <summary>
    /// Answers the message boxes and modal windows that the code under test opens, on any thread,
    /// and records their texts.
    /// </summary>
    public class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public DialogResult Answer;
        private readonly System.Threading.Timer timer;

        public Dialogs(DialogResult answer = DialogResult.OK)
        {
            Answer = answer;
            timer = new System.Threading.Timer(Poll, null, 200, 200);
        }

        private void Poll(object state)
        {
            List<Form> forms = new List<Form>();
            try
            {
                foreach (Form f in Application.OpenForms)
                {
                    forms.Add(f);
                }
            }
            catch (InvalidOperationException)
            {
                return;
            }
            foreach (Form form in forms)
            {
                if (!form.Modal || !form.IsHandleCreated || form.Tag as string == "answered")
                {
                    continue;
                }
                form.Tag = "answered";
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                lock (Texts)
                {
                    Texts.Add(text != null ? (string)text.GetValue(form) : form.Text + "\n" + string.Join("\n", form.Controls.Cast<Control>().Select(c => c.Text)));
                }
                form.BeginInvoke(new MethodInvoker(() => { form.DialogResult = Answer; form.Close(); }));
            }
        }

        /// <summary>Pumps this thread's messages until the condition holds or the seconds run out.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        public bool Saw(string part)
        {
            lock (Texts)
            {
                return Texts.Exists(t => t != null && t.Contains(part));
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
