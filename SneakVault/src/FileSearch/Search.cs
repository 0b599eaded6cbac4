/*
 * Runs a paged web search for directory-listing pages that mention a term, scrapes each result
 * page for file links with the wanted extensions, and raises RecievedSearchResultsEvent once per
 * scraped page. Both DoSearch overloads share one loop and differ only in where the query and
 * extension list come from: a SearchType through SharedRoutines, or a CustomTweak. The loop stops
 * after mSearchLimit minutes or when offset reaches totalResults. StopSearch sets mStop, which is
 * read after each page is scraped, and a stopped search returns without raising
 * SearchFinishedEvent.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Web;
using SneakVault.BusinessLogic.CustomTweaks;
using SneakVault.GoogleApi;
using SneakVault.Scrapping;
using SneakVault.Util;

namespace SneakVault.FileSearch
{
    class Search
    {
        public delegate void RecievedSearchResultsEventHandler(SearchItem[] SearchItems);
        public event RecievedSearchResultsEventHandler RecievedSearchResultsEvent;

        public delegate void SearchFinishedEventHandler();
        public event SearchFinishedEventHandler SearchFinishedEvent;

        private GoogleSearch mGoogleSearch;
        private Scrapper mScrapper;
        private bool mStop;
        private int mSearchLimit;

        public Search()
        {
            mGoogleSearch = new GoogleSearchScrapper();
            mScrapper = new Scrapper();
        }

        public void DoSearch(string Term,SearchType searchType, int SeachLimit)
        {
            try
            {
                // A limit of zero or less still runs one page, because the do-while tests the
                // limit only after the first pass.
                mSearchLimit = SeachLimit;
                mStop = false;
                DateTime beginTime = DateTime.Now;
                TimeSpan SearchTime = DateTime.Now - beginTime;
                Int32 offset = 0;
                Int32 totalResults = 0;
                Uri[] uris;

                do
                {

                    string querry = CreateSystemSearchQuery(Term, searchType);

                    querry = HttpUtility.UrlEncode(querry);

                    // totalResults is overwritten by every page, so the last reported count
                    // decides whether another page is fetched.
                    uris = mGoogleSearch.DoGoogleSearch(querry, offset, out totalResults);

                    foreach (Uri uri in uris)
                    {
                        // Scraping finishes before mStop is checked, so a stop during scraping
                        // drops that page's items.
                        SearchItem[] items = mScrapper.GetSearchItemList(uri, SharedRoutines.GetExtensionsByType(searchType));
                        if (!mStop)
                        {
                            FireRecievedSearchResultsEvent(items);
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Moves to the next block of ten results; with totalResults 25 the offsets are
                    // 0, 10 and 20, then offset 30 ends the loop after three pages.
                    offset += 10;

                    SearchTime = DateTime.Now - beginTime;
                    //searchLogic to stop a search over a period of time
                }while (SearchTime.TotalMinutes < mSearchLimit && totalResults > offset);
            }
            catch (Exception e)
            {
                // A missing Debug setting converts to false, so failures are then swallowed
                // silently; either way the finished event still follows.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("DoSearch Failed", e, MethodInfo.GetCurrentMethod().DeclaringType);
            }
            
            // Reached after a normal end or a caught exception, but not after a stop, which
            // returns from inside the loop.
            FireSearchFinishedEvent();
        }

        public void DoSearch(string Term, CustomTweak customTweak, int SeachLimit)
        {
            try
            {
                mSearchLimit = SeachLimit;
                mStop = false;
                DateTime beginTime = DateTime.Now;
                TimeSpan SearchTime = DateTime.Now - beginTime;
                Int32 offset = 0;
                Int32 totalResults = 0;
                Uri[] uris;

                do
                {
                    // The custom query is built and URL-encoded in one step, like the separate
                    // steps of the other overload.
                    string querry = HttpUtility.UrlEncode(CreateCustomSearchQuery(Term, customTweak));

                    uris = mGoogleSearch.DoGoogleSearch(querry, offset, out totalResults);

                    foreach (Uri uri in uris)
                    {
                        // The tweak's own extension list filters links, not a SearchType's.
                        SearchItem[] items = mScrapper.GetSearchItemList(uri, customTweak.TweakExtenstions);
                        if (!mStop)
                        {
                            FireRecievedSearchResultsEvent(items);
                        }
                        else
                        {
                            return;
                        }
                    }

                    offset += 10;

                    SearchTime = DateTime.Now - beginTime;
                    //searchLogic to stop a search over a period of time
                } while (SearchTime.TotalMinutes < mSearchLimit && totalResults > offset);
            }
            catch (Exception e)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    Logger.Logger.Error("DoSearch Failed", e, MethodInfo.GetCurrentMethod().DeclaringType);
            }
            
            FireSearchFinishedEvent();
        }

        private string CreateSystemSearchQuery(string SearchTerm, SearchType searchType)
        {
            string extensions = SharedRoutines.ToGooglePattern(SharedRoutines.GetExtensionsByType(searchType));
            // Argument order matters: {0} is the extension pattern and {1} the term; the query
            // asks for "index.of" titles, excludes htm, html, php and asp, and requires "Last
            // Modified".
            string searchQuery = string.Format(
                "intitle:index.of \"{0}\" +\"{1}\" -htm -html -php -asp \"Last Modified\"",
                extensions,
                SearchTerm);

            return searchQuery;
        }

        private string CreateCustomSearchQuery(string SearchTerm,CustomTweak customTweak)
        {
            
            // TweakCode is used as a format string, with {0} replaced by the term; a malformed
            // format throws into the caller's catch.
            string searchQuery = string.Format(customTweak.TweakCode, SearchTerm);

            return searchQuery;
        }

        /// <summary>
        /// Setting mStop first ensures that, once the aborted calls return, the loop exits instead
        /// of raising more results.
        /// </summary>
        public void StopSearch()
        {
            mStop = true;
            
            mGoogleSearch.AbortSearch();
            mScrapper.CancelScrapping();
        }

        private void FireRecievedSearchResultsEvent(SearchItem[] SearchItems)
        {
            if (RecievedSearchResultsEvent != null)
            {
                RecievedSearchResultsEvent(SearchItems);
            }
        }

        private void FireSearchFinishedEvent()
        {
            if (SearchFinishedEvent != null)
            {
                SearchFinishedEvent();
            }
        }
    }
}
