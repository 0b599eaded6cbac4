/*
 * Downloads one listing page with a single shared WebClient, finds double-quoted anchor hrefs that
 * end in a wanted extension, resolves relative ones against the page, and reads each file's size
 * from the text that follows its link. A download or parse failure returns whatever items were
 * collected before it, which is an empty array when the download itself fails. Sizes are kept as
 * text exactly as found on the page.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using SneakVault.FileSearch;
using SneakVault.Logger;
using SneakVault.Util;

namespace SneakVault.Scrapping
{
    public class Scrapper
    {
        private WebClient mClient;

        public Scrapper()
        {
            mClient = new WebClient();
        }

        public SearchItem[] GetSearchItemList(Uri uri, string[] Extensions)
        {
            ArrayList searchItems = new ArrayList();

            try
            {
                StringBuilder html = new StringBuilder(mClient.DownloadString(uri));

                // Group 1 takes the shortest href text ending in a match of the extension pattern
                // and then directly `">`, so `<a href="song.mp3">` yields "song.mp3".
                Regex regex = new Regex(string.Format("<a href=\"(.*?{0})\">", SharedRoutines.ToRegexPattern(Extensions)), RegexOptions.Multiline | RegexOptions.IgnoreCase);
                
                MatchCollection matches = regex.Matches(html.ToString());

                foreach (Match match in matches)
                {
                    if (match.Success)
                    {
                        SearchItem searchItem = new SearchItem();
                        searchItem.OriginalUri = uri;
                        string strUri = match.Groups[1].Value;
                        
                        Uri tmpUri=null;

                        try
                        {
                            tmpUri = new Uri(strUri, UriKind.RelativeOrAbsolute);

                            if (!tmpUri.IsAbsoluteUri)
                            {
                                tmpUri = new Uri(uri, tmpUri);
                            }
                        }
                        catch
                        {
                        }

                        // If parsing failed, the item is still added with a null Uri.
                        searchItem.Uri = tmpUri;
                        // The size is looked up by the raw href text, not the resolved Uri.
                        searchItem.FileSize = ScrapItemFileSize(strUri, html);

                        searchItems.Add(searchItem);
                    }
                }
            }
            catch (Exception e)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("Failed to GetSearchItemList", e, MethodInfo.GetCurrentMethod().DeclaringType);
            }
            return (SearchItem[])searchItems.ToArray(typeof(SearchItem));
        }

        private string ScrapItemFileSize(string item, StringBuilder html)
        {
            string size = "Unknown";

            item = MakeRegexSafe(item);

            // Within one line after the name, takes the first run of digits and dots directly
            // followed by m, k or g and whitespace, so `song.mp3">song.mp3</a>  3.4M ` gives
            // "3.4M".
            Regex regex1 = new Regex(string.Format("{0}.*?(((\\.|\\d)+?)[mkg])\\s", item), RegexOptions.IgnoreCase);
            
            Match match=regex1.Match(html.ToString());

            if (match.Success)
            {
                try
                {
                    size = match.Groups[1].Value;
                }
                catch
                {
                    size = "Unknown";
                }
            }
            else
            {
                // Fallback that may cross lines, looking for " ~= " then a number, a space and KB,
                // MB or GB; group 2 holds the whole size, for example "1.5 MB".
                Regex regex2 = new Regex(string.Format("{0}(.|\\n)*? ~= (((\\.|\\d)+?) [MGK]B)", item), RegexOptions.IgnoreCase);
                
                match = regex2.Match(html.ToString());

                if (match.Success)
                {
                    try
                    {
                        size = match.Groups[2].Value;
                    }
                    catch
                    {
                        size = "Unknown";
                    }
                }
            }

            return size;
        }

        private string MakeRegexSafe(string text)
        {
            // Each listed character is prefixed with a backslash so dots, brackets, braces, plus
            // signs, question marks and stars in a file name match as themselves.
            string[] specialChars = new string[]{"(", ")", "[", "]", "{", "}",".","+","?","*"};

            foreach(string c in specialChars)
            {
                if(text.Contains(c))
                    text=text.Replace(c,string.Format("\\{0}",c));
            }

            return text;
        }

        public void CancelScrapping()
        {
            try
            {
                // Any exception from cancelling is ignored, so StopSearch always goes on.
                mClient.CancelAsync();
            }
            catch (Exception)
            {

            }
        }
    }
}
