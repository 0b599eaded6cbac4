// Stand-in for the event types of the Microsoft Application Blocks Updater, which cannot be had.
// Only the handlers and argument classes the Sneak Vault callers attach to are defined.
using System;

namespace Microsoft.ApplicationBlocks.Updater
{
    public delegate void DownloadStartedEventHandler(object sender, DownloadStartedEventArgs e);
    public delegate void DownloadProgressEventHandler(object sender, DownloadProgressEventArgs e);
    public delegate void DownloadCompletedEventHandler(object sender, ManifestEventArgs e);
    public delegate void DownloadErrorEventHandler(object sender, ManifestErrorEventArgs e);
    public delegate void ActivationInitializingEventHandler(object sender, ManifestEventArgs e);
    public delegate void ActivationStartedEventHandler(object sender, ManifestEventArgs e);
    public delegate void ActivationInitializationAbortedEventHandler(object sender, ManifestEventArgs e);
    public delegate void ActivationErrorEventHandler(object sender, ManifestErrorEventArgs e);
    public delegate void ActivationCompletedEventHandler(object sender, ActivationCompleteEventArgs e);

    public class ManifestEventArgs : EventArgs
    {
        public ManifestEventArgs(Manifest manifest)
        {
            Manifest = manifest;
        }

        public Manifest Manifest { get; }
    }

    public class ManifestErrorEventArgs : ManifestEventArgs
    {
        public ManifestErrorEventArgs(Manifest manifest, Exception exception) : base(manifest)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class DownloadStartedEventArgs : ManifestEventArgs
    {
        public DownloadStartedEventArgs(Manifest manifest) : base(manifest)
        {
        }
    }

    public class DownloadProgressEventArgs : ManifestEventArgs
    {
        public DownloadProgressEventArgs(Manifest manifest, long bytesTransferred, long bytesTotal) : base(manifest)
        {
            BytesTransferred = bytesTransferred;
            BytesTotal = bytesTotal;
        }

        /// <summary>Bytes of the manifest's files fetched so far.</summary>
        public long BytesTransferred { get; }

        /// <summary>Sum of the sizes of the manifest's files; never below BytesTransferred, never 0.</summary>
        public long BytesTotal { get; }
    }

    public class ActivationCompleteEventArgs : ManifestEventArgs
    {
        public ActivationCompleteEventArgs(Manifest manifest) : base(manifest)
        {
        }
    }
}
