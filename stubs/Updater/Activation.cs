// Stand-in for the activation pieces of the Microsoft Application Blocks Updater, which cannot be
// had: the pause exception and the wait-for-application-exit step that Sneak Vault hooks.
using System;

namespace Microsoft.ApplicationBlocks.Updater.Activator
{
    /// <summary>
    /// Thrown by Activate when a manifest's activation waits for the program to exit; AppStart
    /// finishes it by installing the downloaded files.
    /// </summary>
    public class ActivationPausedException : Exception
    {
        public ActivationPausedException(string manifestId)
            : base("Activation of manifest '" + manifestId + "' is paused until the application exits.")
        {
            ManifestId = manifestId;
        }

        public string ManifestId { get; }
    }
}

namespace Microsoft.ApplicationBlocks.Updater.ActivationProcessors
{
    public class WaitForApplicationExitProcessor
    {
        public delegate void WaitForExitEventHandler(string ManifestAppId);

        /// <summary>
        /// Called with the manifest id when activation reaches the wait-for-exit step. When null,
        /// Activate installs the files at once instead of pausing.
        /// </summary>
        public static WaitForExitEventHandler dlgWaitForExit;
    }
}
