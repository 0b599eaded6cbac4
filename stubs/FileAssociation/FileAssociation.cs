// Stand-in for the BrendanGrant.Helpers.FileAssociation library, which no package registry
// serves. Written from Sneak Vault's calls only: it keeps a file type and its program in the
// registry's classes root, laid out as Windows reads them.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace BrendanGrant.Helpers.FileAssociation
{
    /// <summary>The key of a file extension (e.g. ".sneak") in the classes root.</summary>
    public class FileAssociationInfo
    {
        private readonly string extension;

        /// <summary>Refers to the extension's key; nothing is read or written yet.</summary>
        public FileAssociationInfo(string extension)
        {
            this.extension = extension;
        }

        /// <summary>True when the extension's key exists.</summary>
        public bool Exists => Classes.Exists(extension);

        /// <summary>The ProgID in the key's default value, or null when none is stored.</summary>
        public string ProgID => Classes.Get(extension, "");

        /// <summary>The "Content Type" value; empty when none is stored.</summary>
        public string ContentType
        {
            get { return Classes.Get(extension, "Content Type") ?? ""; }
            set { Classes.Set(extension, "Content Type", value); }
        }

        /// <summary>
        /// Full paths of the programs offered for the type, kept in the OpenWithList subkey as
        /// values a, b, c... in the order given by its MRUList value.
        /// </summary>
        public string[] OpenWithList
        {
            get
            {
                string key = extension + @"\OpenWithList";
                var list = new List<string>();
                foreach (char letter in Classes.Get(key, "MRUList") ?? "")
                {
                    list.Add(Classes.Get(key, letter.ToString()) ?? "");
                }
                return list.ToArray();
            }
            set
            {
                string key = extension + @"\OpenWithList", order = "";
                Registry.ClassesRoot.DeleteSubKeyTree(key, false);
                for (int i = 0; i < value.Length; i++)
                {
                    order += (char)('a' + i);
                    Classes.Set(key, order[i].ToString(), value[i]);
                }
                Classes.Set(key, "MRUList", order);
            }
        }

        /// <summary>Creates the key with the given ProgID as its default value.</summary>
        public void Create(string progId)
        {
            Classes.Set(extension, "", progId);
        }
    }

    /// <summary>The key of a ProgID in the classes root: description, verbs and icon.</summary>
    public class ProgramAssociationInfo
    {
        private readonly string progId;

        /// <summary>Refers to the ProgID's key; nothing is read or written yet.</summary>
        public ProgramAssociationInfo(string progId)
        {
            this.progId = progId;
        }

        /// <summary>True when the ProgID's key exists.</summary>
        public bool Exists => Classes.Exists(progId);

        /// <summary>Sets the key's default value, the type's description.</summary>
        public string Description
        {
            set { Classes.Set(progId, "", value); }
        }

        /// <summary>Sets the DefaultIcon subkey's default value to the icon's path.</summary>
        public ProgramIcon DefaultIcon
        {
            set { Classes.Set(progId + @"\DefaultIcon", "", value.Path); }
        }

        /// <summary>Creates the key with a description and one verb.</summary>
        public void Create(string description, ProgramVerb verb)
        {
            Description = description;
            AddVerb(verb);
        }

        /// <summary>Writes shell\&lt;verb&gt;\command with the verb's command line.</summary>
        public void AddVerb(ProgramVerb verb)
        {
            Classes.Set(progId + @"\shell\" + verb.Name + @"\command", "", verb.Command);
        }

        /// <summary>Deletes shell\&lt;name&gt; and its subkeys, if present.</summary>
        public void RemoveVerb(string name)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(progId + @"\shell\" + name, false);
        }
    }

    /// <summary>A verb (e.g. "Open") and the command line it runs.</summary>
    public class ProgramVerb
    {
        public ProgramVerb(string name, string command)
        {
            Name = name;
            Command = command;
        }

        public string Name { get; }
        public string Command { get; }
    }

    /// <summary>The path of the icon shown for the file type.</summary>
    public class ProgramIcon
    {
        public ProgramIcon(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    /// <summary>Reads and writes string values under Registry.ClassesRoot.</summary>
    internal static class Classes
    {
        internal static bool Exists(string path)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(path))
            {
                return key != null;
            }
        }

        internal static string Get(string path, string name)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(path))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        internal static void Set(string path, string name, string value)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(path))
            {
                key.SetValue(name, value ?? "");
            }
        }
    }
}
