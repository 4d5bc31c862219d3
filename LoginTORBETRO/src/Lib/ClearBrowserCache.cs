/*
 * Starts two hidden rundll32 runs of InetCpl.cpl's ClearMyTracksByProcess, then polls for up to
 * about ten seconds for them to finish.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
namespace LoginTORBETRO.Lib
{
    public class ClearBrowserCache
    {
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        public void Execute()
        {
            
            // ShellExecute returns without waiting, so both runs may overlap.
            ShellExecute(IntPtr.Zero, "open", "rundll32.exe", " InetCpl.cpl,ClearMyTracksByProcess 8", "", ShowCommands.SW_HIDE);
            ShellExecute(IntPtr.Zero, "open", "rundll32.exe", " InetCpl.cpl,ClearMyTracksByProcess 2", "", ShowCommands.SW_HIDE);
            int i = 0;
            do
            {
                // Counts every rundll32 on the machine, not only these two; the loop ends as soon
                // as none remain.
                if (Process.GetProcessesByName("rundll32").Length == 0)
                {
                    break;
                }
                Thread.Sleep(100);
                i = i + 100;
            } while (i <= 10000);
        }
    }
}
