using System;
using System.Diagnostics;

namespace Pledge
{
    /// <summary>
    /// Finds another running copy of this program: a process of the same name whose modules
    /// include our main module. Under Mono every managed program runs as mono-sgen, so the module
    /// list tells them apart.
    /// </summary>
    public class DetectProcess
    {
        public static bool AlreadyRunning
        {
            get
            {
                Process current = Process.GetCurrentProcess();
                string module = current.MainModule.ModuleName;
                foreach (Process process in Process.GetProcessesByName(current.ProcessName))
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
