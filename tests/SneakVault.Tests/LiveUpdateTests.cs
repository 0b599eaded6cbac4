/*
 * Runs the LiveUpdate Updater against manifests written by Support.WriteManifest and records every
 * event it raises into lists that the assertions read. The updater's events add to mDownloads
 * while the test thread reads it, so both sides lock it. StartUpdater replaces the static
 * wait-for-exit delegate, so reaching that step records the manifest id and sets mWaited instead
 * of waiting on a process. Dispose stops the updater and points the manifest location back at an
 * address that cannot be reached, so later tests in the collection start without this test's
 * manifest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LiveUpdate;
using Microsoft.ApplicationBlocks.Updater.ActivationProcessors;
using Xunit;
using DownloadState = LiveUpdate.LiveUpdateDownloadProgressEventArgs.State;
using ActivationState = LiveUpdate.LiveUpdateActivationProgressEventArgs.State;

namespace SneakVault.Tests
{
    /// <summary>
    /// The LiveUpdate library's Updater, set up as LiveUpdateManager sets it up, against manifests
    /// on this machine.
    /// </summary>
    [Collection("app")]
    public class LiveUpdateTests : IDisposable
    {
        private readonly List<DownloadState> mDownloads = new List<DownloadState>();
        private readonly List<ActivationState> mActivations = new List<ActivationState>();
        private readonly List<Exception> mErrors = new List<Exception>();
        /// <summary>
        /// The replaced wait-for-exit step sets this event.
        /// </summary>
        private readonly ManualResetEvent mWaited = new ManualResetEvent(false);
        private string mWaitedFor;
        private Updater mUpdater;

        private void StartUpdater(string manifestUri)
        {
            Support.SetManifestUri(manifestUri);
            // The field is static, so each StartUpdater call overwrites the previous test's
            // delegate. It is assigned before the Updater is created.
            WaitForApplicationExitProcessor.dlgWaitForExit = id => { mWaitedFor = id; mWaited.Set(); };
            mUpdater = new Updater();
            mUpdater.LiveUpdateDownloadProgressEvent += e => { lock (mDownloads) mDownloads.Add(e.ProgressState); };
            mUpdater.LiveUpdateActivationProgressEvent += e => mActivations.Add(e.ProgressState);
            mUpdater.LiveUpdateInternalErrorEvent += e => mErrors.Add(e);
            mUpdater.Start();
        }

        public void Dispose()
        {
            mUpdater.Stop();
            Support.SetManifestUri("http://127.0.0.1:1/manifest.xml");
        }

        [Fact]
        public void DownloadsBothFilesThenActivatesUntilTheProgramExits()
        {
            // A fresh id per run means files left in Updates/<id> by an earlier run cannot satisfy
            // the size check.
            string id = "SV-" + Guid.NewGuid().ToString("N");
            StartUpdater(Support.WriteManifest(id, "SneakVault.txt", "readme.txt"));

            Assert.True(mWaited.WaitOne(20000), "the wait-for-exit step was not reached");
            Assert.Equal(id, mWaitedFor);
            foreach (string file in new[] { "SneakVault.txt", "readme.txt" })
                Assert.Equal(20000, new FileInfo(Path.Combine(Support.BinDir, "Updates", id, file)).Length);
            lock (mDownloads)
            {
                // Only the ends are fixed: the first event is a start, the last is a completion,
                // and at least one progress event comes somewhere in between.
                Assert.Equal(DownloadState.DownloadStarted, mDownloads[0]);
                Assert.Contains(DownloadState.DownloadProgress, mDownloads);
                Assert.Equal(DownloadState.DownloadCompleted, mDownloads[mDownloads.Count - 1]);
            }
            Assert.Equal(new[] { ActivationState.ActivationInitializing, ActivationState.ActivationStarted }, mActivations.ToArray());
        }

        [Fact]
        public void AManifestWithAFileThatCannotBeFetchedIsNotActivated()
        {
            // missing.bin cannot be fetched, so this manifest's download ends with DownloadError.
            StartUpdater(Support.WriteManifest("SV-" + Guid.NewGuid().ToString("N"), "readme.txt", "missing.bin"));

            Assert.True(Support.WaitFor(() => { lock (mDownloads) return mDownloads.Contains(DownloadState.DownloadError); }));
            // Waits a second so that a late activation would show up before the test checks that
            // none happened.
            Thread.Sleep(1000);
            Assert.Empty(mActivations);
            Assert.Null(mWaitedFor);
        }

        [Fact]
        public void AManifestThatFailedIsActivatedWithTheOthersOnceALaterCheckFetchesIt()
        {
            string first = "SV-" + Guid.NewGuid().ToString("N");
            string uri = Support.WriteManifest(first, "readme.txt");
            string document = new Uri(uri).LocalPath;
            // A second manifest is spliced into the document. It names later.txt, which does not
            // exist yet, so the first check fetches readme.txt but fails on later.txt.
            File.WriteAllText(document, File.ReadAllText(document).Replace("</manifests>",
                "<manifest id=\"SV-" + Guid.NewGuid().ToString("N") + "\" source=\"files/\"><file name=\"later.txt\" /></manifest></manifests>"));
            StartUpdater(uri);
            Assert.True(Support.WaitFor(() => { lock (mDownloads) return mDownloads.Contains(DownloadState.DownloadError); }));
            // The check has ended once mWorking is false, and only then does the null below prove
            // the first manifest was not activated alone.
            Assert.True(Support.WaitFor(() => !Support.Field<bool>(mUpdater, "mWorking")));
            Assert.Null(mWaitedFor);

            // Now that later.txt exists, calling CheckAndUpdate directly runs a check without
            // waiting for the updater's timer.
            File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(document), "files", "later.txt"), new byte[100]);
            Support.Call(mUpdater, "CheckAndUpdate", new object[] { null }); // the timer's next check

            // This is asserted without a wait, so the direct call reaches the wait-for-exit step
            // before it returns.
            Assert.Equal(first, mWaitedFor);
        }

        [Fact]
        public void AnUnreachableManifestLocationRaisesTheInternalErrorAgainAfterAStopAndStart()
        {
            StartUpdater("http://127.0.0.1:1/manifest.xml");

            // A failed check raises the internal error event before any download event.
            Assert.True(Support.WaitFor(() => mErrors.Count > 0));
            lock (mDownloads)
                Assert.Empty(mDownloads);

            mUpdater.Stop();
            // The error count is taken only after the running check ends, so a late error from the
            // first run cannot be counted as coming from the restart.
            Assert.True(Support.WaitFor(() => !Support.Field<bool>(mUpdater, "mWorking")));
            int errors = mErrors.Count;
            mUpdater.Start();
            Assert.True(Support.WaitFor(() => mErrors.Count > errors), "no check after the start");
        }
    }
}
