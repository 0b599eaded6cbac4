/*
 * Drives the search panel and MainWindow through their real controls, reaching them by name and
 * clicking their buttons, against the search engine process that the shared fixture runs. Each
 * search fills in the term and type, waits until the search button is enabled again and then reads
 * the result rows. In a row, the text is the file name and subitems 1 to 3 hold the size text, the
 * file address and the address of the listing folder. The fixture's log of received requests lets
 * a test check the query that was sent, or that no query was sent. The Stop test replaces the
 * engine with a silent listener on the same port and starts the engine again afterwards, so later
 * tests in the collection find it running.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using SneakVault.BusinessLogic.CustomTweaks;
using SneakVault.BusinessLogic.Settings;
using SneakVault.FileSearch;
using SneakVault.Scrapping;
using SneakVault.UI;
using SneakVault.Util;
using Xunit;

namespace SneakVault.Tests
{
    /// <summary>
    /// The search panel against the search engine stand-in, and what MainWindow does with a result.
    /// </summary>
    [Collection("app")]
    public class SearchTests
    {
        /// <summary>
        /// Shared by every class in the "app" collection, so a test that stops the engine has to
        /// start it again before it returns.
        /// </summary>
        private readonly SearchEngineFixture mEngine;

        public SearchTests(SearchEngineFixture engine)
        {
            mEngine = engine;
        }

        /// <summary>
        /// Sets the term, the type and, when one is given, the tweak chosen by its name, then
        /// clicks search and takes the button being enabled again as the end of the search. The
        /// tweak name has to match exactly one item in the tweaks box, or Single throws; a null
        /// tweak leaves the box as it is.
        /// </summary>
        private static ListViewItem[] Search(SearchUI ui, string term, SearchType type, string tweak = null)
        {
            Support.Find<TextBox>(ui, "textBoxTerm").Text = term;
            Support.Find<ComboBox>(ui, "comboBoxSearchType").SelectedItem = type;
            if (tweak != null)
            {
                var tweaks = Support.Find<ComboBox>(ui, "comboBoxTweaks");
                tweaks.SelectedItem = tweaks.Items.Cast<CustomTweak>().Single(t => t.TweakName == tweak);
            }
            Button search = Support.Find<Button>(ui, "buttonSearch");
            search.PerformClick();
            // Allows 30 seconds; on time-out the assertion fails with this message rather than
            // reading a half-filled list.
            Assert.True(Support.WaitFor(() => search.Enabled, 30000), "the search did not finish");
            return Support.Find<ListView>(ui, "listViewResults").Items.Cast<ListViewItem>().ToArray();
        }

        [Fact]
        public void AudioSearchListsTheFilesOfTheListingsHoldingTheTerm()
        {
            var ui = new SearchUI();
            using (Support.Host(ui))
            {
                var rows = Search(ui, "moonlight", SearchType.Audio);

                // Removing the engine address from subitem 3 leaves the relative listing folder,
                // so the two listings that hold "moonlight" give these two distinct paths, sorted
                // so that the order of the results does not matter.
                Assert.Equal(new[] { "music/classical/", "pub/audio/" }, rows.Select(r => r.SubItems[3].Text.Replace(SearchEngineFixture.Address, "")).Distinct().OrderBy(p => p));
                Assert.All(rows, r => Assert.Contains(Path.GetExtension(r.Text), new[] { ".mp3", ".wma", ".ogg" }));
                // One row traced in full: the name, the size text as the listing shows it, and the
                // file address made of engine address plus folder plus name.
                Assert.Contains(rows, r => r.Text == "moonlight_sonata.mp3" && r.SubItems[1].Text == "400K"
                    && r.SubItems[2].Text == SearchEngineFixture.Address + "music/classical/moonlight_sonata.mp3");
            }
        }

        [Fact]
        public void AnEmptyTermGivesAnErrorAndNoSearch()
        {
            var ui = new SearchUI();
            using (Support.Host(ui))
            {
                // Counted before the click, so the check below shows that the empty term sent no
                // request at all, whatever earlier tests in the collection sent.
                int requests = mEngine.SearchRequests.Length;
                // The error appears as a modal box; CloseDialogs closes it on a timer so the click
                // returns, and hands back the box's text.
                var dialogs = Support.CloseDialogs(() => Support.Find<Button>(ui, "buttonSearch").PerformClick());

                Assert.Single(dialogs, d => d.StartsWith("Insufficient parameters"));
                // The button stays enabled, which shows the panel never entered its searching
                // state.
                Assert.True(Support.Find<Button>(ui, "buttonSearch").Enabled);
                Assert.Equal(requests, mEngine.SearchRequests.Length);
            }
        }

        [Fact]
        public void StopEndsARunningSearch()
        {
            // An engine that takes the request and never answers stands at the configured address.
            mEngine.Dispose();
            var engine = Support.SilentServer(18089);
            var ui = new SearchUI();
            try
            {
                using (Support.Host(ui))
                {
                    bool finished = false;
                    // Hooked on the panel's private search object to learn when the request itself
                    // ends, because the buttons change as soon as Stop is pressed.
                    Support.Field<Search>(ui, "mSearch").SearchFinishedEvent += () => finished = true;
                    Support.Find<TextBox>(ui, "textBoxTerm").Text = "moonlight";
                    Support.Find<Button>(ui, "buttonSearch").PerformClick();
                    // Pending turns true once a connection is waiting to be accepted, which shows
                    // the request is in flight before Stop is pressed.
                    Assert.True(Support.WaitFor(() => engine.Pending()), "the search did not reach the engine");

                    Support.Find<Button>(ui, "buttonStop").PerformClick();

                    Assert.True(Support.Find<Button>(ui, "buttonSearch").Enabled, "search stayed disabled");
                    Assert.False(Support.Find<Button>(ui, "buttonStop").Enabled);
                    // The buttons are checked at once, but the finished event comes only after the
                    // hanging request is cancelled, so it gets a wait of its own of up to 10
                    // seconds.
                    Assert.True(Support.WaitFor(() => finished, 10000), "the engine request was not cancelled");
                    Assert.Empty(Support.Find<ListView>(ui, "listViewResults").Items);
                }
            }
            finally
            {
                // Stop comes before Start because the port has to be free before the engine
                // process can listen on it again.
                engine.Stop();
                mEngine.Start();
            }
        }

        [Fact]
        public void ACustomSearchUsesTheTweaksCodeAndExtensions()
        {
            var ui = new SearchUI();
            using (Support.Host(ui))
            {
                var tweaks = new Tweaks();
                // The code has {0} where the term goes, and the extensions decide which links in a
                // listing count as results.
                tweaks.Add(new CustomTweak("Movies", "Films in open folders", "intitle:index.of +\"{0}\" (avi|mkv)", new[] { ".avi", ".mkv" }));
                // Saved while the panel is already open; the Search call below only works if the
                // panel's tweak box offers "Movies".
                new TweaksManager().SaveTweakList(tweaks);

                var rows = Search(ui, "moonlight", SearchType.Custom, "Movies");

                // Takes the query string of the last logged request and decodes its q parameter;
                // the term moonlight turns the code into intitle:index.of +"moonlight" (avi|mkv).
                string query = HttpUtility.ParseQueryString(mEngine.SearchRequests.Last().Split('?')[1])["q"];
                Assert.Equal("intitle:index.of +\"moonlight\" (avi|mkv)", query);
                // Files whose names lack the term still appear: the results are the files of each
                // found listing that have a wanted extension, not names matched against the term.
                Assert.Equal(new[] { "big_buck_bunny.mkv", "moonlight_movie.avi", "sintel_trailer.avi" }, rows.Select(r => r.Text).OrderBy(n => n));
                Assert.All(rows, r => Assert.Equal(SearchEngineFixture.Address + "video/", r.SubItems[3].Text));
            }
        }

        [Fact]
        public void AResultIsDownloadedAndItsListingBrowsedInsideOrOutsideTheProgram()
        {
            // Settings live in a shared singleton, so the test sets the download folder and the
            // browser choice first and sets the browser choice back at the end.
            SettingsManager.DefaultInstance.IncomingFolder = Support.NewFolder();
            SettingsManager.DefaultInstance.UseInternalBrowser = true;
            var window = new MainWindow();
            using (Support.Host(window))
            {
                var ui = Support.Field<SearchUI>(window, "searchUI");
                var title = Support.Field<Label>(window, "labelTitle");
                // Selects the single take_five.mp3 row so that the download and browse buttons act
                // on it.
                Search(ui, "take five", SearchType.Audio).Single(r => r.Text == "take_five.mp3").Selected = true;

                Support.Find<Button>(ui, "buttonDownload").PerformClick();
                // The download queue is read from the private table model of MainWindow's download
                // panel; row 0 shows the queued file name.
                var downloads = Support.Field<XPTable.Models.TableModel>(Support.Field<DownloadUI>(window, "downloadUI"), "tableModel1");
                Assert.Equal("take_five.mp3", downloads.Rows[0].Cells[0].Text);

                Support.Find<Button>(ui, "buttonBrowse").PerformClick();
                // With the internal browser on, browsing switches MainWindow to the view whose
                // title label reads "Internal browser".
                Assert.Equal("Internal browser", title.Text);

                SettingsManager.DefaultInstance.UseInternalBrowser = false;
                // Goes back to the search view before browsing again; with the internal browser
                // off, browsing leaves the title at "Search".
                Support.Field<ToolStripButton>(window, "toolStripButtonSearch").PerformClick();
                Support.Find<Button>(ui, "buttonBrowse").PerformClick();
                Assert.Equal("Search", title.Text);
            }
            // Restores the shared setting for the tests that run later.
            SettingsManager.DefaultInstance.UseInternalBrowser = true;
        }

        [Fact]
        public void TheLinkPatternTakesOnlyTheWantedExtensionsWithTheirSizes()
        {
            string page = Path.Combine(Support.NewFolder(), "index.html");
            // Three links in a plain pre listing: a wanted .mp3, an .mp4, and a name that contains
            // .mp3 but ends in .txt.
            File.WriteAllText(page, "<pre><a href=\"song.mp3\">song.mp3</a>  01-Jan-2020 10:00  2.0K \n"
                + "<a href=\"song.mp4\">song.mp4</a>  01-Jan-2020 10:00  1.5M \n"
                + "<a href=\"notes.mp3.txt\">notes.mp3.txt</a>  01-Jan-2020 10:00  1K \n</pre>");

            // The page is read through its file URI, and only .mp3 is asked for.
            var items = new Scrapper().GetSearchItemList(new Uri(page), new[] { ".mp3" });

            // Only song.mp3 passes: .mp4 is not in the list, and notes.mp3.txt has .mp3 only in
            // the middle of its name.
            var item = Assert.Single(items);
            // The href is relative, so the item's address is resolved against the page's own URI.
            Assert.Equal(new Uri(new Uri(page), "song.mp3"), item.Uri);
            // The size is the text that follows the date on the link's line, kept as it is
            // written.
            Assert.Equal("2.0K", item.FileSize);
        }
    }
}
