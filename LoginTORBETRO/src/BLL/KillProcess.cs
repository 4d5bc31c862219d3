/*
 * Kills each running process named UI or Scanner whose executable path starts with this
 * application's startup folder.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
namespace LoginTORBETRO.BLL
{
    class KillProcess
    {
        public void Go()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                try
                {
                    // MainModule can throw for processes this one may not inspect; the empty catch
                    // skips them and the scan goes on.
                    if (p.MainModule.FileName.StartsWith(Application.StartupPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // ProcessName excludes the .exe extension.
                        if (p.ProcessName.Equals("UI", StringComparison.OrdinalIgnoreCase))
                        {
                            p.Kill();
                        }
                        else if (p.ProcessName.Equals("Scanner", StringComparison.OrdinalIgnoreCase))
                        {
                            p.Kill();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }        
        }
    }
}
