using System;
using System.Diagnostics;

namespace Pledge
{
    /// <summary>
    /// Finds another running copy of this program: a process whose modules include our main
    /// module. Under Mono other managed programs are listed as mono-sgen, not by their name, so
    /// every process's module list is asked.
    /// </summary>
    public class DetectProcess
    {
        public static bool AlreadyRunning
        {
            get
            {
                Process current = Process.GetCurrentProcess();
                string module = current.MainModule.ModuleName;
                foreach (Process process in Process.GetProcesses())
                {
                    if (process.Id == current.Id)
                        continue;
                    try
                    {
                        foreach (ProcessModule m in process.Modules)
                            if (string.Equals(m.ModuleName, module, StringComparison.OrdinalIgnoreCase))
                                return true;
                    }
                    catch (Exception)
                    {
                        // a process that ended or can't be read is not ours
                    }
                }
                return false;
            }
        }
    }
}
