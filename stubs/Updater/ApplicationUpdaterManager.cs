// Stand-in for the ApplicationUpdaterManager of the Microsoft Application Blocks Updater, which
// cannot be had. It checks a manifest document for unapplied manifests, downloads their files into
// <basePath>/<manifestId>/ and activates them, raising its events synchronously on the caller's thread.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.ApplicationBlocks.Updater.ActivationProcessors;
using Microsoft.ApplicationBlocks.Updater.Activator;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace Microsoft.ApplicationBlocks.Updater
{
    public class ApplicationUpdaterManager
    {
        private static readonly ApplicationUpdaterManager sInstance = new ApplicationUpdaterManager();

        private ApplicationUpdaterManager()
        {
        }

        public event DownloadStartedEventHandler DownloadStarted;
        public event DownloadProgressEventHandler DownloadProgress;
        public event DownloadCompletedEventHandler DownloadCompleted;
        public event DownloadErrorEventHandler DownloadError;
        public event ActivationInitializingEventHandler ActivationInitializing;
        public event ActivationStartedEventHandler ActivationStarted;
        public event ActivationInitializationAbortedEventHandler ActivationInitializationAborted;
        public event ActivationErrorEventHandler ActivationError;
        public event ActivationCompletedEventHandler ActivationCompleted;

        public static ApplicationUpdaterManager GetUpdater()
        {
            return sInstance;
        }

        /// <summary>
        /// Nothing is left half-activated here (a paused manifest is finished by AppStart, a failed
        /// download is fetched again), so this only deletes the folders of applied manifests.
        /// </summary>
        public void ResumePendingUpdates()
        {
            string basePath = new UpdaterConfigurationView().BasePath;
            foreach (string id in UpdaterStore.ReadApplied(basePath))
            {
                UpdaterStore.DeleteFolder(UpdaterStore.ManifestFolder(basePath, id));
            }
        }

        /// <summary>Returns the manifests at the location that are not recorded as applied.</summary>
        public Manifest[] CheckForUpdates(Uri location)
        {
            var applied = UpdaterStore.ReadApplied(new UpdaterConfigurationView().BasePath);
            return Manifest.Load(location).Where(m => !applied.Contains(m.ManifestId)).ToArray();
        }

        /// <summary>
        /// Downloads each manifest with Apply set; the timeout covers the whole call. A manifest
        /// whose files cannot all be fetched in time raises DownloadError and keeps no folder.
        /// </summary>
        public void Download(Manifest[] manifests, TimeSpan timeout)
        {
            string basePath = new UpdaterConfigurationView().BasePath;
            DateTime deadline = DateTime.UtcNow + timeout;
            foreach (Manifest manifest in manifests.Where(m => m.Apply))
            {
                string folder = UpdaterStore.ManifestFolder(basePath, manifest.ManifestId);
                try
                {
                    DownloadStarted?.Invoke(this, new DownloadStartedEventArgs(manifest));
                    UpdaterStore.DeleteFolder(folder);
                    long total = manifest.Files.Sum(f => SizeOf(manifest.FileUri(f), deadline));
                    long done = 0;
                    byte[] buffer = new byte[8192];
                    foreach (string file in manifest.Files)
                    {
                        string target = manifest.LocalPath(folder, file);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        WebRequest request = WebRequest.Create(manifest.FileUri(file));
                        request.Timeout = Remaining(deadline);
                        using (WebResponse response = request.GetResponse())
                        using (Stream input = response.GetResponseStream())
                        using (Stream output = File.Create(target))
                        {
                            int read;
                            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                output.Write(buffer, 0, read);
                                done += read;
                                total = Math.Max(total, done);
                                DownloadProgress?.Invoke(this, new DownloadProgressEventArgs(manifest, done, total));
                                Remaining(deadline);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UpdaterStore.DeleteFolder(folder);
                    DownloadError?.Invoke(this, new ManifestErrorEventArgs(manifest, ex));
                    continue;
                }
                DownloadCompleted?.Invoke(this, new ManifestEventArgs(manifest));
            }
        }

        /// <summary>Size of the file at the address (HEAD for http); 0 when the server does not say.</summary>
        private static long SizeOf(Uri uri, DateTime deadline)
        {
            WebRequest request = WebRequest.Create(uri);
            if (!uri.IsFile)
            {
                request.Method = "HEAD";
            }
            request.Timeout = Remaining(deadline);
            using (WebResponse response = request.GetResponse())
            {
                return Math.Max(0, response.ContentLength);
            }
        }

        private static int Remaining(DateTime deadline)
        {
            double ms = (deadline - DateTime.UtcNow).TotalMilliseconds;
            if (ms <= 0)
            {
                throw new TimeoutException("The download did not finish in the time allowed.");
            }
            return (int)Math.Min(ms, int.MaxValue);
        }

        /// <summary>
        /// Activates each manifest with Apply set. With a wait-for-exit handler set, the first
        /// manifest to get that far calls it and throws ActivationPausedException; the rest come
        /// up again after the restart. Without one, files are installed into the program folder.
        /// </summary>
        public void Activate(Manifest[] manifests)
        {
            string basePath = new UpdaterConfigurationView().BasePath;
            foreach (Manifest manifest in manifests.Where(m => m.Apply))
            {
                ActivationInitializing?.Invoke(this, new ManifestEventArgs(manifest));
                string folder = UpdaterStore.ManifestFolder(basePath, manifest.ManifestId);
                if (!manifest.Files.All(f => File.Exists(manifest.LocalPath(folder, f))))
                {
                    ActivationInitializationAborted?.Invoke(this, new ManifestEventArgs(manifest));
                    continue;
                }
                ActivationStarted?.Invoke(this, new ManifestEventArgs(manifest));
                var waitForExit = WaitForApplicationExitProcessor.dlgWaitForExit;
                try
                {
                    if (waitForExit != null)
                    {
                        waitForExit(manifest.ManifestId);
                    }
                    else
                    {
                        UpdaterStore.Install(folder, AppDomain.CurrentDomain.BaseDirectory);
                        UpdaterStore.RecordApplied(basePath, manifest.ManifestId);
                    }
                }
                catch (Exception ex)
                {
                    ActivationError?.Invoke(this, new ManifestErrorEventArgs(manifest, ex));
                    continue;
                }
                if (waitForExit != null)
                {
                    throw new ActivationPausedException(manifest.ManifestId);
                }
                ActivationCompleted?.Invoke(this, new ActivationCompleteEventArgs(manifest));
            }
        }
    }
}
