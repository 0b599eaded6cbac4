/*
 * Holds one found file link: its resolved Uri, or null when the href could not be parsed, the
 * listing page it came from, and its scraped size text or "Unknown".
 */
using System;

namespace SneakVault.FileSearch
{
    public class SearchItem
    {
        private Uri mUri;
        private string mFileSise;
        private Uri mOriginalUri;

        public Uri Uri
        {
            get { return mUri; }
            set { mUri = value; }
        }
        public string FileSize
        {
            get { return mFileSise; }
            set { mFileSise = value; }
        }
        public Uri OriginalUri
        {
            get { return mOriginalUri; }
            set { mOriginalUri = value; }
        }
    }
}
