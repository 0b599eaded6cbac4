/*
 * Gives access to application settings through one shared SettingsManager backed by the
 * Properties.Settings store. The incoming folder getter uses the user's Personal folder when no
 * path is stored, creates the directory if it is missing, and falls back to Personal on any
 * failure. Setters save the store at once.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using SneakVault.Logger;
using SneakVault.Properties;
using SneakVault.BusinessLogic.CustomTweaks;

namespace SneakVault.BusinessLogic.Settings
{
    internal class SettingsManager
    { 
        // Singleton implementation
        private static SettingsManager instance = null;
        /// <summary>
        /// The private constructor makes DefaultInstance the only way to get an instance.
        /// </summary>
        private SettingsManager()
        {
        }

        public static SettingsManager DefaultInstance
        {
            get
            {
                // Created on first access; every later call returns that same object.
                if (instance == null)
                {
                    instance = new SettingsManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Folder where downloaded items are initially saved
        /// </summary>
        public string IncomingFolder
        {
            get
            {
                string incomingFolder = Properties.Settings.Default.IncomingFolder;
                try
                {
                    // An empty stored value means no folder has been chosen yet.
                    if (incomingFolder == "")
                    {
                        // Users my documents folder
                        incomingFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }

                    if (!Directory.Exists(incomingFolder))
                    {
                        // CreateDirectory also creates any missing parent folders in the path.
                        Directory.CreateDirectory(incomingFolder);
                    }
                }
                catch (Exception ex)
                {
                    // If checking or creating the folder fails, the Personal folder is returned
                    // instead; the stored setting is left unchanged.
                    incomingFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                        Logger.Logger.Error("Failed to create incoming folder path", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }

                return incomingFolder;
            }
            set
            {
                // Null or empty values are ignored, so this setter cannot clear the stored folder.
                if (value != null && value != string.Empty)
                {
                    Properties.Settings.Default.IncomingFolder = value;
                    Properties.Settings.Default.Save();
                }
            }
        }

        public bool UseInternalBrowser
        {
            get
            {
                return Properties.Settings.Default.UseInternalBrowser;
            }
            set
            {
                Properties.Settings.Default.UseInternalBrowser = value;
                // Saving on every assignment keeps the stored value current without a separate
                // save step.
                Properties.Settings.Default.Save();
            }
        }
    }
}
