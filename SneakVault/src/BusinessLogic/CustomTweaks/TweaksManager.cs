/*
 * Stores a Tweaks object in a binary file next to the running assembly and reads it back. Loading
 * never returns null: a missing or unreadable file gives a new empty Tweaks. Saving writes the
 * whole object and, once the file was opened, raises a static event so listeners can reload the
 * list.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

using SneakVault.Logger;

namespace SneakVault.BusinessLogic.CustomTweaks
{
    public class TweaksManager
    {
        public delegate void TweakListChangedEventHandler();

        /// <summary>
        /// Static, so subscribers are told of saves made through any TweaksManager instance.
        /// </summary>
        public static event TweakListChangedEventHandler TweakListChangedEvent;

        private const string TWEAKS_FILE_NAME = "tweaks.dat";

        public Tweaks LoadTweakList()
        {
            Tweaks result = null;
            FileStream fileStream = null;
            try
            {
                // The path is built from the executing assembly's folder, not from the current
                // working directory.
                string filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                filePath = Path.Combine(filePath, TWEAKS_FILE_NAME);

                if (File.Exists(filePath))
                {
                    fileStream = File.OpenRead(filePath);

                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    result = (Tweaks)binaryFormatter.Deserialize(fileStream);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only when the Debug app setting is true; a missing setting
                // converts to false and the error is dropped.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("Failed to deserialize Tweaks", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();

                // Doing this in finally covers both a missing file and a failed deserialize, so
                // callers always get an object.
                if (result == null)
                    result = new Tweaks();
            }

            return result;
        }

        public void SaveTweakList(Tweaks inTweaks)
        {
            FileStream fileStream = null;
            try
            {
                if (inTweaks != null)
                {
                    string filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    filePath = Path.Combine(filePath, TWEAKS_FILE_NAME);

                    // File.Create replaces any existing file, so each save rewrites the whole
                    // list.
                    fileStream = File.Create(filePath);

                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(fileStream, inTweaks);
                }
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("Failed to serialize Tweaks", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }
            finally
            {
                // The event is raised whenever a file was opened, even if Serialize then threw; a
                // null argument opens nothing and raises nothing.
                if (fileStream != null)
                {
                    fileStream.Close();

                    FireTweakListChangedEvent();
                }
            }
        }


        private static void FireTweakListChangedEvent()
        {
            // A null delegate means no subscribers, so nothing is invoked.
            if (TweakListChangedEvent != null)
                TweakListChangedEvent();
        }
    }
}
