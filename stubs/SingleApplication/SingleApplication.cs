// Stand-in for the SpecialServices library's SingleApplication, which no package registry
// serves. Written from Sneak Vault's call only: it tells whether another copy of the same
// program is running, through a byte-range lock on a file in the temp folder (fcntl under
// Mono, LockFile on Windows), which other processes see and the system drops when we exit.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace SpecialServices
{
    /// <summary>
    /// Detects another running copy of the entry program.
    /// </summary>
    public static class SingleApplication
    {
        // Kept open, and so locked, for the life of the process.
        private static FileStream lockFile;
        private static readonly object gate = new object();

        /// <summary>
        /// True when another process of the same program (same entry assembly path) holds the
        /// lock; otherwise takes the lock for this process and returns false.
        /// </summary>
        public static bool IsAlreadyRunning()
        {
            lock (gate)
            {
                if (lockFile != null)
                {
                    return false;
                }
                string program = (Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).Location;
                string name;
                using (var sha = SHA256.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(program.ToUpperInvariant()));
                    name = "SpecialServices-" + BitConverter.ToString(hash, 0, 8).Replace("-", "") + ".lock";
                }
                var stream = new FileStream(Path.Combine(Path.GetTempPath(), name), FileMode.OpenOrCreate,
                    FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
                try
                {
                    stream.Lock(0, 1);
                }
                catch (IOException)
                {
                    stream.Dispose();
                    return true;
                }
                lockFile = stream;
                return false;
            }
        }
    }
}
