namespace SneakVault.Scrapping
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;

    using SneakVault.FileSearch;
    using SneakVault.Logger;
    using SneakVault.Util;

    /// <summary>
    /// Finds links to files with the wanted extensions in one downloaded page and guesses each
    /// file's size from nearby text.
    /// </summary>
    public class Scrapper
    {
        private WebClient mClient;

        /// <summary>
        /// To use web client to scrape for search results
        /// </summary>
        public Scrapper()
        {
            mClient = new WebClient();
        }


        /// <summary>
        /// Parse file info from website
        /// </summary>
        /// <param name="uri">Site to scrape</param>
        /// <param name="Extensions">File extension to look for</param>
        /// <returns>SearchItem list</returns>
        public SearchItem[] GetSearchItemList(Uri uri, string[] Extensions)
        {
            ArrayList list = new ArrayList();
            try
            {
                StringBuilder html = new StringBuilder(mClient.DownloadString(uri));
                // Only matches anchors written exactly as <a href="..."> with double quotes and no
                // other attributes; the href must end in one of the extensions.
                Regex r = new Regex(string.Format("<a href=\"(.*?{0})\">", SharedRoutines.ToRegexPattern(Extensions)),
                    RegexOptions.IgnoreCase | RegexOptions.Multiline);


                MatchCollection mc = r.Matches(html.ToString());

                foreach (Match m in mc)
                {
                    if (m.Success)
                    {
                        SearchItem si = new SearchItem();
                        si.OriginalUri = uri;

                        string uriStr = m.Groups[1].Value;
                        Uri matchUri = null;

                        try
                        {
                            // Relative links are resolved against the page address; if the string
                            // is not a valid URI the item keeps a null Uri but is still listed.
                            matchUri = new Uri(uriStr, UriKind.RelativeOrAbsolute);

                            if (!matchUri.IsAbsoluteUri)
                            {
                                Uri newUri = new Uri(uri, matchUri);
                                matchUri = newUri;
                            }
                        }
                        catch { }

                        si.Uri = matchUri;

                        // Size lookup uses the raw href text, not the resolved address, since that
                        // is what appears in the page.
                        si.FileSize = ScrapItemFileSize(uriStr, html);
                        list.Add(si);
                    }
                }



            }
            catch(Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Error("Failed to GetSearchItemList", ex, MethodBase.GetCurrentMethod().DeclaringType);
            }

            // Any download or parse failure returns the items found so far, possibly an empty
            // array, never null.
            return (SearchItem[])list.ToArray(typeof(SearchItem));
        }

        


        /// <summary>
        /// Returns "Unknown" when no size is found. First tries the first digits-and-dots run
        /// ending in m, k or g followed by whitespace after the link, e.g. "1.5m " gives "1.5m".
        /// </summary>
        private string ScrapItemFileSize(string item, StringBuilder html)
        {
            string rs = "Unknown";

            item = MakeRegexSafe(item);

            Regex r = new Regex(string.Format("{0}.*?(((\\.|\\d)+?)[mkg])\\s", item), RegexOptions.IgnoreCase);

            Match m = r.Match(html.ToString());

            if (m.Success)
            {
                try
                { rs = m.Groups[1].Value; }
                catch { rs = "Unknown"; }
            }
            else
            {
                // Fallback form is text like " ~= 700 MB", which gives "700 MB"; (.|\n) lets it
                // span lines.
                r = new Regex(string.Format("{0}(.|\\n)*? ~= (((\\.|\\d)+?) [MGK]B)", item), RegexOptions.IgnoreCase);

                m = r.Match(html.ToString());
                if (m.Success)
                {
                    try
                    { rs = m.Groups[2].Value; }
                    catch { rs = "Unknown"; }
                }
            }

            return rs;
        }

        /// <summary>
        /// Escapes only these characters; others such as ^, $, | or \ in a link pass through
        /// unescaped.
        /// </summary>
        private string MakeRegexSafe(string text)
        {
            string[] charCode = new string[] {"(", ")", "[", "]",
                                               "{", "}", ".", "+",
                                               "?", "*"};

            foreach (string s in charCode)
            {
                if (text.Contains(s))
                    text = text.Replace(s, string.Format(@"\{0}", s));
            }

            return text;
        }

        /// <summary>
        /// Cancel the webclient download action
        /// </summary>
        public void CancelScrapping()
        {
            try
            {
                // Only affects asynchronous operations; the synchronous DownloadString above is
                // not cancelled by this.
                mClient.CancelAsync();
            }
            catch (Exception)
            {
                // Ignore the exception
            }
        }
    }
}
