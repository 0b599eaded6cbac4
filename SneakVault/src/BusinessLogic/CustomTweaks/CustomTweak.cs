/*
 * Holds a tweak's name, description, code and extension list, and converts it to and from an XML
 * string with XmlSerializer. ToXml and FromXml both catch every exception and return null on
 * failure. They write to the log only when the Debug app setting converts to true.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Configuration;
using System.Reflection;

namespace SneakVault.BusinessLogic.CustomTweaks
{
    /// <summary>
    /// XmlSerializer writes the public read/write properties below, using the property names as
    /// element names, so renaming a property changes the XML and breaks reading text written
    /// earlier.
    /// </summary>
    [Serializable]
    public class CustomTweak
    {
        private string mTweakCode;
        private string mTweakName;
        private string mTweakDescription;
        private string[] mTweakExtensions;

        public CustomTweak(string Name, string Description, string Code, string[] Extensions)
        {
            this.mTweakName = Name;
            this.mTweakDescription = Description;
            this.mTweakCode = Code;
            this.mTweakExtensions = Extensions;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor: it creates the object here and then
        /// sets each property, so fields missing from the XML stay null.
        /// </summary>
        public CustomTweak()
        { }

        public string TweakCode
        {
            get { return mTweakCode; }
            set { mTweakCode = value; }
        }

        public string TweakName
        {
            get { return mTweakName; }
            set { mTweakName = value; }
        }

        public string TweakDescription
        {
            get { return mTweakDescription; }
            set { mTweakDescription = value; }
        }

        public string[] TweakExtenstions
        {
            get { return mTweakExtensions; }
            set { mTweakExtensions = value; }
        }
        
        /// <summary>
        /// Lists and combo boxes show the tweak by its name; this returns null when no name has
        /// been set.
        /// </summary>
        public override string ToString()
        {
            return this.mTweakName;
        }

        /// <summary>
        /// StringWriter reports UTF-16, so the XML declaration says utf-16. Returns null on failure,
        /// not the part written so far.
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CustomTweak));
                StringWriter sw = new StringWriter(sb);
                serializer.Serialize(sw, this);
            }
            catch (Exception ex)
            {
                // AppSettings returns null for a missing key, and Convert.ToBoolean(null) is
                // false, so logging stays off unless Debug is set to true.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]) == true)
                    Logger.Logger.Error("Failed to serialize custom tweak", ex, MethodBase.GetCurrentMethod().DeclaringType);
                return null;
            }
            return sb.ToString();
        }

        public static CustomTweak FromXml(string XML)
        {
            // Stays null when the input is null, is not well-formed XML, or does not match this
            // type, so callers must check for null.
            CustomTweak CT = null;
            try
            {
                StringReader sr = new StringReader(XML);
                XmlSerializer serializer = new XmlSerializer(typeof(CustomTweak));
                CT = (CustomTweak)serializer.Deserialize(sr);
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]) == true)
                    Logger.Logger.Error("Failed to desirialize custom tweak", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }
            return CT;
        }
    }
}
