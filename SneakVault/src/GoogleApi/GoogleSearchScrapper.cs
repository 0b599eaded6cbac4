/*
 * Builds a search address from the GoogleSearchAddress setting or the default, downloads the
 * result page over HTTP, and pulls the result links and the estimated total out of its HTML with
 * two regular expressions. While DoGoogleSearchInternal runs, mRequest holds the live request so
 * that AbortSearch, called from another thread, can cut the blocking download short. The field is
 * cleared when the call ends, whether it succeeded or failed. Redirector links are unwrapped to
 * their target, relative links are resolved against the request address, and only http and https
 * addresses are kept.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace SneakVault.GoogleApi
{
    /// <summary>
    /// Reads one page of results from the search engine's classic HTML result page. The address
    /// comes from the GoogleSearchAddress app setting.
    /// </summary>
    public class GoogleSearchScrapper : GoogleSearch
    {
        private const string DEFAULT_ADDRESS = "https://www.google.com/search";

        /// <summary>
        /// Group 1 is the href of the first anchor after each div with class "g". Singleline lets
        /// the lazy .*? cross line breaks.
        /// </summary>
        private static readonly Regex ResultRegex = new Regex("<div class=\"g\"[^>]*>.*?<a\\s+[^>]*?href=\"([^\"]+)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// For "About 1,230,000 results", group 1 is "1,230,000".
        /// </summary>
        private static readonly Regex TotalRegex = new Regex("(?:About\\s+)?([\\d,.]+)\\s+results?\\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// Set before the blocking GetResponse so that AbortSearch can reach it.
        /// </summary>
        private HttpWebRequest mRequest;

        /// <summary>
        /// SearchQuery is already URL-encoded and goes into the address as is. A failed request
        /// throws after it is logged.
        /// </summary>
        protected override Uri[] DoGoogleSearchInternal(string SearchQuery, int Start, out int EstimatedTotalResultsCount)
        {
            ArrayList results = new ArrayList();
            EstimatedTotalResultsCount = 0;

            try
            {
                string address = ConfigurationManager.AppSettings["GoogleSearchAddress"];
                if (string.IsNullOrEmpty(address))
                    address = DEFAULT_ADDRESS;

                Uri requestUri = new Uri(string.Format("{0}?q={1}&start={2}&num=10", address, SearchQuery, Start));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUri);
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)";
                mRequest = request;

                string html;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    html = reader.ReadToEnd();
                }

                foreach (Match match in ResultRegex.Matches(html))
                {
                    // Decoding turns &amp; into & before the query string is parsed.
                    string href = HttpUtility.HtmlDecode(match.Groups[1].Value);

                    // The real engine links through its redirector: /url?q=<target>&sa=...
                    if (href.StartsWith("/url?", StringComparison.OrdinalIgnoreCase))
                        href = HttpUtility.ParseQueryString(href.Substring(5))["q"] ?? href;

                    Uri uri;
                    // Resolving against requestUri turns relative links into absolute ones.
                    // Schemes such as mailto or javascript are dropped.
                    if (Uri.TryCreate(requestUri, href, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                        results.Add(uri);
                }

                Match total = TotalRegex.Match(html);
                long count;
                // Both separators are stripped, so "1,230,000" and "1.230.000" each become
                // 1230000. The long is clamped to int.MaxValue. With no match, the count falls
                // back to the number of links on this page.
                if (total.Success && long.TryParse(total.Groups[1].Value.Replace(",", "").Replace(".", ""), out count))
                    EstimatedTotalResultsCount = (int)Math.Min(count, int.MaxValue);
                else
                    EstimatedTotalResultsCount = results.Count;
            }
            catch (Exception ex)
            {
                // Logs only when the Debug setting reads true. The bare throw keeps the original
                // stack trace.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("DoGoogleSearchInternal Failed", ex, MethodBase.GetCurrentMethod().DeclaringType);
                throw;
            }
            finally
            {
                // Clearing the field stops a later AbortSearch from touching a finished request.
                mRequest = null;
            }

            return (Uri[])results.ToArray(typeof(Uri));
        }

        /// <summary>
        /// The field is copied to a local so that the finally block nulling it between the check
        /// and the call does no harm. Any exception from Abort is ignored.
        /// </summary>
        public override void AbortSearch()
        {
            try
            {
                HttpWebRequest request = mRequest;
                if (request != null)
                    request.Abort();
            }
            catch (Exception)
            {
            }
        }
    }
}
