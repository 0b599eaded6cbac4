using System;
using Microsoft.ApplicationBlocks.Updater;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;
using LiveUpdate;
using Microsoft.ApplicationBlocks.Updater.ActivationProcessors;
using SneakVault.Logger;

namespace SneakVault.LiveUpdate
{
    public class LiveUpdateManager
    {
        global::LiveUpdate.Updater mUpdater;

        public LiveUpdateManager()
        {
            try
            {
                // The block calls this static delegate when an update needs the application to
                // exit; it must be set before the updater starts so no activation finds it unset.
                WaitForApplicationExitProcessor.dlgWaitForExit = new WaitForApplicationExitProcessor.WaitForExitEventHandler(LiveUpdateWaitForExit);

                // The config file is rewritten before the updater is created, so the updater reads
                // the new download folder rather than the old one.
                SetTempPath();

                mUpdater = new global::LiveUpdate.Updater();

                mUpdater.LiveUpdateDownloadProgressEvent += new global::LiveUpdate.Updater.LiveUpdateDownloadProgressEventHandler(Instance_LiveUpdateDownloadProgressEvent);
                mUpdater.LiveUpdateActivationProgressEvent += new global::LiveUpdate.Updater.LiveUpdateActivationProgressEventHandler(Instance_LiveUpdateActivationProgressEvent);
                mUpdater.LiveUpdateInternalErrorEvent += new global::LiveUpdate.Updater.LiveUpdateInternalErrorEventHandler(Instance_LiveUpdateInternalErrorEvent);
                mUpdater.LiveUpdateNewUpdatesAvailableEvent += new global::LiveUpdate.Updater.LiveUpdateNewUpdatesAvailableEventHandler(Instance_LiveUpdateNewUpdatesAvailableEvent);
                mUpdater.Start();
            }
            catch (Exception exp)
            {
                // A missing or empty Debug setting converts to false, so failures are only logged
                // when Debug is true; otherwise construction fails silently and no updates run.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("Failed to create live update manager", exp, MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        void LiveUpdateWaitForExit(string ManifestAppId)
        {
            try
            {
                // The updater is stopped first so no further downloads or activations start while
                // the user is told and the host restarts.
                mUpdater.Stop();

                InformUserOfNewUpdates();

                // Nothing happens if no handler is attached; the host has to subscribe or the
                // updates wait for a manual restart.
                FireNewUpdatesNeedRestartEvent(ManifestAppId);
            }
            catch { }
        }

        void Instance_LiveUpdateNewUpdatesAvailableEvent()
        {
        }

        void Instance_LiveUpdateInternalErrorEvent(Exception ex)
        {
        }

        void Instance_LiveUpdateActivationProgressEvent(LiveUpdateActivationProgressEventArgs e)
        {
        }

        void Instance_LiveUpdateDownloadProgressEvent(LiveUpdateDownloadProgressEventArgs e)
        {
        }

        void SetTempPath()
        {
            try
            {
                string sStartupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                string sConfiguration = Path.Combine(sStartupPath, "updaterconfiguration.config");

                System.Xml.XmlDocument xDom = new System.Xml.XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while the file is
                // loaded.
                xDom.XmlResolver = null;
                xDom.Load(sConfiguration);

                // The first child of xmlSerializerSection is taken to carry basePath; if it is
                // missing, the exception is caught below and the configured path stays unchanged.
                System.Xml.XmlNode xNode = xDom.SelectSingleNode("//UpdaterConfiguration/xmlSerializerSection").FirstChild;

                // A program in C:\App downloads to C:\App\Updates.
                xNode.Attributes["basePath"].Value = Path.Combine(sStartupPath, "Updates");
                xDom.Normalize(); // merges all adjecent text nodes
                xDom.Save(sConfiguration);
            }
            catch (Exception exp)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("Failed to SetTempPath", exp, MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        void InformUserOfNewUpdates()
        {
            Util.SharedRoutines.RaiseInformationMessage("New updates !!", "The system downloaded and installed new important updates.\nAll updates will take effect the next time you start Sneak Vault.\nCheers !");
        }

        /// <summary>
        /// Delegate that declares the syntax of the callback function the client must implement to received the NewUpdatesNeedRestartEvent event
        /// </summary>
        public delegate void NewUpdatesNeedRestartEventHandler(string ManifestAppId);

        /// <summary>
        /// When this event is fired, the calling application (client) must restart its self to include the newly installed updates
        /// </summary>
        public event NewUpdatesNeedRestartEventHandler NewUpdatesNeedRestartEvent;

        /// <summary>
        /// Called by the LiveUpdateManager internal class to fire the NewUpdatesNeedRestartEventHandler event
        /// </summary>
        private void FireNewUpdatesNeedRestartEvent(string ManifestAppId)
        {
            if (this.NewUpdatesNeedRestartEvent != null)
                this.NewUpdatesNeedRestartEvent(ManifestAppId);
        }
    }
}
