// Stand-in for the configuration side of the Microsoft Application Blocks Updater, which cannot be
// had. Settings (basePath, manifestUri) are read from the UpdaterConfigurationSection element of
// updaterconfiguration.config beside the program. UpdaterStore keeps the files under basePath and
// is shared with AppStart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

[assembly: InternalsVisibleTo("AppStart")]

namespace Microsoft.ApplicationBlocks.Updater.Configuration
{
    public class UpdaterConfigurationView
    {
        private readonly XmlElement mSection;

        public UpdaterConfigurationView()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updaterconfiguration.config"));
            mSection = doc.SelectSingleNode("//UpdaterConfiguration/xmlSerializerSection/UpdaterConfigurationSection") as XmlElement;
            if (mSection == null)
            {
                throw new InvalidOperationException("updaterconfiguration.config has no UpdaterConfigurationSection.");
            }
        }

        public Uri DefaultManifestUriLocation => new Uri(Required("manifestUri"));

        /// <summary>Absolute download folder; a relative basePath is taken from the program folder.</summary>
        internal string BasePath => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Required("basePath")));

        private string Required(string name)
        {
            string value = mSection.GetAttribute(name);
            if (value.Length == 0)
            {
                throw new InvalidOperationException("updaterconfiguration.config sets no " + name + ".");
            }
            return value;
        }
    }
}

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// Under basePath: one folder of downloaded files per manifest, named by its id, and
    /// applied.txt listing the ids of installed manifests, one a line.
    /// </summary>
    internal static class UpdaterStore
    {
        public static bool IsSafeName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\' }).ToArray()) < 0;
        }

        public static string ManifestFolder(string basePath, string manifestId)
        {
            if (!IsSafeName(manifestId))
            {
                throw new ArgumentException("Bad manifest id '" + manifestId + "'.");
            }
            return Path.Combine(basePath, manifestId);
        }

        public static void DeleteFolder(string folder)
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        public static HashSet<string> ReadApplied(string basePath)
        {
            string path = Path.Combine(basePath, "applied.txt");
            var lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            return new HashSet<string>(lines.Select(l => l.Trim()).Where(l => l.Length > 0), StringComparer.OrdinalIgnoreCase);
        }

        public static void RecordApplied(string basePath, string manifestId)
        {
            if (!ReadApplied(basePath).Contains(manifestId))
            {
                Directory.CreateDirectory(basePath);
                File.AppendAllText(Path.Combine(basePath, "applied.txt"), manifestId + Environment.NewLine);
            }
        }

        /// <summary>Copies every file under source into target, keeping subfolders, overwriting.</summary>
        public static int Install(string source, string target)
        {
            string root = Path.GetFullPath(source).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string[] files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                string destination = Path.Combine(target, file.Substring(root.Length));
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
            }
            return files.Length;
        }
    }
}
