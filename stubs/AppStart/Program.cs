// Stand-in for the AppStart program of the Microsoft Application Blocks Updater, which cannot be
// had. Usage: AppStart.exe <process id> <ManifestAppId> "<exe path>"
// Waits for the process to end, copies <basePath>/<ManifestAppId>/ into its own folder, records the
// manifest as applied and starts the exe again. basePath comes from updaterconfiguration.config
// beside AppStart.exe, which sits beside SneakVault.exe.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.ApplicationBlocks.Updater;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace AppStart
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int pid;
            if (args.Length != 3 || !int.TryParse(args[0], out pid))
            {
                Console.Error.WriteLine("Usage: AppStart.exe <process id> <ManifestAppId> \"<exe path>\"");
                return 2;
            }
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            int result = 0;
            try
            {
                WaitForExit(pid);
                string basePath = new UpdaterConfigurationView().BasePath;
                string source = UpdaterStore.ManifestFolder(basePath, args[1]);
                if (!Directory.Exists(source))
                {
                    throw new DirectoryNotFoundException("No downloaded files at " + source);
                }
                int count = UpdaterStore.Install(source, folder);
                UpdaterStore.RecordApplied(basePath, args[1]);
                Console.WriteLine("Installed {0} file(s) of {1} into {2}", count, args[1], folder);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Update not installed: " + ex.Message);
                result = 1;
            }
            // Started again even when installing failed, so the program is never left closed.
            // Under Mono the path handed over is the runtime itself (e.g. /usr/bin/mono-sgen), so a
            // path that is not a .exe is given SneakVault.exe beside AppStart to run.
            ProcessStartInfo start = new ProcessStartInfo(args[2]) { UseShellExecute = false, WorkingDirectory = folder };
            if (!string.Equals(Path.GetExtension(args[2]), ".exe", StringComparison.OrdinalIgnoreCase))
            {
                start.Arguments = "\"" + Path.Combine(folder, "SneakVault.exe") + "\"";
            }
            try
            {
                Process.Start(start).Dispose();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Could not restart " + args[2] + ": " + ex.Message);
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Polls, since under Mono Process.WaitForExit does not wait for a process that is not a
        /// child of this one. Gives up after two minutes.
        /// </summary>
        private static void WaitForExit(int pid)
        {
            for (DateTime deadline = DateTime.UtcNow.AddMinutes(2); DateTime.UtcNow < deadline; Thread.Sleep(250))
            {
                try
                {
                    using (Process process = Process.GetProcessById(pid))
                    {
                        if (process.HasExited)
                        {
                            return;
                        }
                    }
                }
                catch (ArgumentException)
                {
                    return; // no longer running
                }
            }
            throw new TimeoutException("Process " + pid + " did not exit.");
        }
    }
}
