/*
 * Sets up the LiveUpdate updater and relays its restart notice to the application. The constructor
 * registers a static wait-for-exit callback, rewrites basePath in updaterconfiguration.config,
 * creates the updater, attaches four handlers and starts it. When the activation processor calls
 * back, LiveUpdateWaitForExit stops the updater, shows an information message and raises
 * NewUpdatesNeedRestartEvent with the manifest application id. The four attached handlers are
 * empty, so only the wait-for-exit path has any effect.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.ApplicationBlocks.Updater.ActivationProcessors;

namespace SneakVault.LiveUpdate
{
    public class LiveUpdateManager 
    {
        /// <summary>
        /// Stays null if the constructor throws before assigning it. Stop in LiveUpdateWaitForExit
        /// then throws into its empty catch, and the message and event are skipped.
        /// </summary>
        private global::LiveUpdate.Updater mUpdater;

        // Update definitions
        public delegate void NewUpdatesNeedRestartEventHandler(string ManifestAppId);
        /// <summary>
        /// Raised only from LiveUpdateWaitForExit, after the updater has been stopped and the
        /// message shown; handlers receive the manifest application id.
        /// </summary>
        public event NewUpdatesNeedRestartEventHandler NewUpdatesNeedRestartEvent;

        /// <summary>
        /// The order matters: the exit callback is registered and the config file rewritten before
        /// the updater is created, and the handlers are attached before Start.
        /// </summary>
        public LiveUpdateManager()
        {
            // dlgWaitForExit is a static field, so if more than one manager is constructed, only
            // the last one receives the callback.
            try
            {
                // Handle the wait-for-exit notification of the activation processor
                WaitForApplicationExitProcessor.dlgWaitForExit = new WaitForApplicationExitProcessor.WaitForExitEventHandler(LiveUpdateWaitForExit);

                // Change temp directory
                SetTempPath();

                // Create live update manager
                mUpdater = new global::LiveUpdate.Updater();
                
                // Hook live update events
                mUpdater.LiveUpdateDownloadProgressEvent += new global::LiveUpdate.Updater.LiveUpdateDownloadProgressEventHandler(Instance_LiveUpdateDownloadProgressEvent);
                mUpdater.LiveUpdateActivationProgressEvent += new global::LiveUpdate.Updater.LiveUpdateActivationProgressEventHandler(Instance_LiveUpdateActivationProgressEvent);
                mUpdater.LiveUpdateInternalErrorEvent += new global::LiveUpdate.Updater.LiveUpdateInternalErrorEventHandler(Instance_LiveUpdateInternalErrorEvent);
                mUpdater.LiveUpdateNewUpdatesAvailableEvent += new global::LiveUpdate.Updater.LiveUpdateNewUpdatesAvailableEventHandler(Instance_LiveUpdateNewUpdatesAvailableEvent);

                // Kick off updates engine
                mUpdater.Start();
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]) == true)
                    Logger.Logger.Error("Failed to create live update manager", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        #region Events
        private void LiveUpdateWaitForExit(string ManifestAppId)
        {
            try
            {
                // Stop updating
                mUpdater.Stop();

                // Inform user
                InformUserOfNewUpdates();

                // Raised last. If a subscriber throws, the empty catch below swallows the
                // exception.
                FireNewUpdatesNeedRestartEvent(ManifestAppId); 
            }
            catch
            {}
        }

        private void Instance_LiveUpdateNewUpdatesAvailableEvent()
        {
        }

        private void Instance_LiveUpdateInternalErrorEvent(Exception ex)
        {}

        private void Instance_LiveUpdateActivationProgressEvent(global::LiveUpdate.LiveUpdateActivationProgressEventArgs e)
        {}

        private void Instance_LiveUpdateDownloadProgressEvent(global::LiveUpdate.LiveUpdateDownloadProgressEventArgs e)
        {}
        #endregion

        #region Private methods
        private void SetTempPath()
        {
            try
            {
                String AssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                String ConfigFilePath = Path.Combine(AssemblyLocation, "updaterconfiguration.config");
                
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities named in the config file are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(ConfigFilePath);
                // Edits the first child of xmlSerializerSection. If the section, the child or the
                // basePath attribute is missing, the resulting NullReferenceException is caught
                // and the file is not saved.
                XmlNode node = doc.SelectSingleNode("//UpdaterConfiguration/xmlSerializerSection").FirstChild;
                // For example, if the assembly is in C:\App, basePath becomes C:\App\Updates.
                node.Attributes["basePath"].Value = Path.Combine(AssemblyLocation, "Updates");
               
                doc.Normalize();
                // Overwrites the config file in place every time a manager is constructed, so the
                // assembly's directory must be writable.
                doc.Save(ConfigFilePath);
            }
            catch(Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]) == true)
                    Logger.Logger.Error("Failed to SetTempPath", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        private void InformUserOfNewUpdates()
        {
            Util.SharedRoutines.RaiseInformationMessage("New updates !!", "The system downloaded and installed new important updates.\nAll updates will take effect the next time you start Sneak Vault.\nCheers !");
        }

        #endregion

        #region Fire methods
        private void FireNewUpdatesNeedRestartEvent(string ManifestAppId)
        {
            // When no handler is attached, the notice is dropped.
            if (NewUpdatesNeedRestartEvent != null)
                NewUpdatesNeedRestartEvent(ManifestAppId);
        }
        #endregion

    }
}
