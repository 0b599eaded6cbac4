// Stand-in for the Manifest of the Microsoft Application Blocks Updater, which cannot be had.
//
// Manifest document format (fetched from the configured manifestUri):
//   <manifests>
//     <manifest id="SneakVault-1.0.1" source="http://127.0.0.1:8089/updates/1.0.1/">
//       <file name="SneakVault.exe" />
//       <file name="Tweaks/Default.xml" />
//     </manifest>
//   </manifests>
// id: unique name of the update, also its folder name under basePath (no path characters).
// source: base address of the files, http(s):// or file:, absolute or relative to the document.
// file name: path relative to source and to the program folder, '/' separated, no "..".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;

namespace Microsoft.ApplicationBlocks.Updater
{
    public class Manifest
    {
        internal Manifest(string manifestId, Uri source, string[] files)
        {
            ManifestId = manifestId;
            Source = source;
            Files = files;
        }

        public string ManifestId { get; }

        /// <summary>Base address the files are fetched from; always ends with '/'.</summary>
        public Uri Source { get; }

        /// <summary>File paths relative to Source, '/' separated.</summary>
        public string[] Files { get; }

        /// <summary>Only manifests with Apply set are downloaded and activated.</summary>
        public bool Apply { get; set; }

        internal Uri FileUri(string file) => new Uri(Source, file);

        internal string LocalPath(string folder, string file) => Path.Combine(folder, file.Replace('/', Path.DirectorySeparatorChar));

        /// <summary>Fetches and parses the manifest document; a query on a file: address is dropped.</summary>
        internal static Manifest[] Load(Uri location)
        {
            if (location.IsFile)
            {
                location = new Uri(location.GetLeftPart(UriPartial.Path));
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (WebResponse response = WebRequest.Create(location).GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                doc.Load(stream);
            }
            if (doc.DocumentElement.Name != "manifests")
            {
                throw new FormatException("Manifest document at " + location + " has no <manifests> root.");
            }
            return doc.DocumentElement.SelectNodes("manifest").Cast<XmlElement>().Select(e => Parse(e, location)).ToArray();
        }

        private static Manifest Parse(XmlElement element, Uri location)
        {
            string id = element.GetAttribute("id");
            if (!UpdaterStore.IsSafeName(id))
            {
                throw new FormatException("Manifest id '" + id + "' is not a plain name.");
            }
            string[] files = element.SelectNodes("file").Cast<XmlElement>().Select(f => f.GetAttribute("name")).ToArray();
            string bad = files.FirstOrDefault(n => !n.Split('/').All(UpdaterStore.IsSafeName));
            if (bad != null)
            {
                throw new FormatException("File name '" + bad + "' in manifest '" + id + "' is not a relative path.");
            }
            string source = element.GetAttribute("source");
            return new Manifest(id, new Uri(location, source.Length == 0 ? "./" : source.TrimEnd('/') + "/"), files);
        }
    }
}
