/*
 * Starts the program with the system: its entry in the current user's Run key of the registry,
 * named after the program and holding the path of the running executable.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace UI.Lib
{
    public class StartupHelper
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string Name = "UI";

        public void SetStart()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.SetValue(Name, Application.ExecutablePath);
            }
        }

        public void DelStart()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.DeleteValue(Name, false);
            }
        }

        public static bool IsExist()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey))
            {
                return key != null && key.GetValue(Name) != null;
            }
        }
    }
}
