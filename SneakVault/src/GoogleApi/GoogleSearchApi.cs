/*
 * Runs one search request through a GoogleSearchService client and converts each returned result
 * element's URL into a Uri. A request asks for ten results starting at Start; failed requests are
 * retried, and if every attempt fails an empty array comes back.
 */
using System;
using SneakVault.google;
using System.Collections;
namespace SneakVault.GoogleApi
{
	public class GoogleSearchApi : GoogleSearch
	{
        	private const string KEY = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxx";
        	GoogleSearchService mGoogleSearch;
		
        	public GoogleSearchApi()
        	{
            		mGoogleSearch = new GoogleSearchService();
        	}

        	protected override System.Uri[] DoGoogleSearchInternal(string SearchQuery, int Start, out int EstimatedTotalResultsCount)
        	{
            		System.Collections.ArrayList searchResults = new System.Collections.ArrayList();
            		EstimatedTotalResultsCount = 0;
            		// Allows three attempts in total; each caught exception uses one, and the loop
            		// ends when none remain.
            		int iterationCount = 3;
            		do
            		{
                		try
                		{
					  // Each attempt starts from an empty list, so a retry adds no link twice.
					  searchResults.Clear();
					  GoogleSearchResult result = mGoogleSearch.doGoogleSearch(GoogleSearchApi.KEY, SearchQuery, Start, 10, false, "", false, "", "", "");
		
					  EstimatedTotalResultsCount = result.estimatedTotalResultsCount;
                        
					  foreach(ResultElement element in result.resultElements)
                    			  {
                        			  searchResults.Add(new System.Uri(element.URL));
                    			  }
						// Leaves the loop on the first attempt that completes without an
						// exception.
						break;
                		}
                		catch (Exception)
                		{
                    			iterationCount--;
                		}
            		} while(iterationCount > 0);
            		return (System.Uri[])searchResults.ToArray(typeof(System.Uri));
        	}
        	
		public override void AbortSearch()
		{
			// Exceptions from Abort are caught and dropped, so aborting does not throw to the
			// caller.
			try{
			mGoogleSearch.Abort();
			}catch(Exception){}
    		}
	}
}
