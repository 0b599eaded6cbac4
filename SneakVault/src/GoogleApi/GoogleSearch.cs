/*
 * Defines a search contract whose public DoGoogleSearch forwards its arguments unchanged to the
 * subclass's DoGoogleSearchInternal; subclasses also supply AbortSearch.
 */
using System;
namespace SneakVault.GoogleApi
{
	   public abstract class GoogleSearch 
    	{
        	protected abstract System.Uri[] DoGoogleSearchInternal(string SearchQuery, int Start, out int EstimatedTotalResultsCount);
		
        	public System.Uri[] DoGoogleSearch(string SearchQuery, int Start, out int EstimatedTotalResultsCount)
        	{
			return DoGoogleSearchInternal(SearchQuery, Start,out EstimatedTotalResultsCount);
        	}
		
		public abstract void AbortSearch();
	}
}
