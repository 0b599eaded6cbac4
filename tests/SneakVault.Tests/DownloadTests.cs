/*
 * Drives DownloadUI through its public DownloadFile call and its toolbar buttons, then reads the
 * results from the panel's private TableModel, which holds one row per download. Downloads finish
 * away from the test thread, so the tests poll the Status cell instead of reading it once.
 * WaitForStatus records each distinct status it sees, so a failed wait reports the path the row
 * took. Each test gives the shared settings a new incoming folder before it creates the panel. The
 * third test also starts a server from Support.SilentServer, whose downloads never finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SneakVault.BusinessLogic.Settings;
using SneakVault.UI;
using XPTable.Models;
using Xunit;

namespace SneakVault.Tests
{
    /// <summary>
    /// The downloads panel fetching files from the listings the search engine stand-in serves.
    /// </summary>
    [Collection("app")]
    public class DownloadTests
    {
        /// <summary>
        /// These are cell indexes in a download row. Cell 0 holds the file name, which is what
        /// names() reads in the third test.
        /// </summary>
        private const int Status = 1, Progress = 2, Kbps = 3, FileSize = 4;

        /// <summary>
        /// The path is appended to the fixture address unchanged, so a path that ends in '/' gives
        /// the folder URI that the browse check compares against.
        /// </summary>
        private static Uri Sample(string path)
        {
            return new Uri(SearchEngineFixture.Address + path);
        }

        /// <summary>
        /// Polls for up to 30 seconds until the row's Status cell equals status. It returns the
        /// statuses it saw for order checks, and on timeout it puts them into the assertion
        /// message.
        /// </summary>
        private static List<string> WaitForStatus(Row row, string status)
        {
            var seen = new List<string>();
            Assert.True(Support.WaitFor(() =>
            {
                // A status is added only when it differs from the last one, so the readings
                // Connecting, Connecting, Downloading become Connecting, Downloading.
                if (seen.Count == 0 || seen.Last() != row.Cells[Status].Text)
                    seen.Add(row.Cells[Status].Text);
                return row.Cells[Status].Text == status;
            }, 30000), "statuses seen: " + string.Join(", ", seen));
            return seen;
        }

        [Fact]
        public void ADownloadShowsItsProgressAndLandsInTheIncomingFolder()
        {
            string folder = Support.NewFolder();
            SettingsManager.DefaultInstance.IncomingFolder = folder;
            var ui = new DownloadUI();
            using (Support.Host(ui))
            {
                var rows = Support.Field<TableModel>(ui, "tableModel1").Rows;
                ui.DownloadFile("moonlight_sonata.mp3", Sample("music/classical/moonlight_sonata.mp3"));

                var seen = WaitForStatus(rows[0], "Completed");
                // The sequence must match exactly, so a Failed status in between or a skipped
                // Downloading also fails the test.
                Assert.Equal(new[] { "Connecting", "Downloading", "Completed" }, seen);
                // The comparison is on the boxed Data value, so it must be the int 100, not a
                // double or a string.
                Assert.Equal(100, rows[0].Cells[Progress].Data);
                Assert.EndsWith(" Kb", rows[0].Cells[Kbps].Text);
                // 409600 bytes is 0.390625 of 1048576, which shows as 0.4 with one decimal.
                Assert.Equal("0.4 Mb", rows[0].Cells[FileSize].Text);
                Assert.Equal(409600, new FileInfo(Path.Combine(folder, "moonlight_sonata.mp3")).Length);

                // The same name again is saved as a copy beside the first.
                ui.DownloadFile("moonlight_sonata.mp3", Sample("music/classical/moonlight_sonata.mp3"));
                WaitForStatus(rows[1], "Completed");
                // Assert.Single also proves that exactly one copy exists beside the original.
                var copy = Assert.Single(Directory.GetFiles(folder, "copy_*_moonlight_sonata.mp3"));
                Assert.Equal(409600, new FileInfo(copy).Length);
            }
        }

        [Fact]
        public void ANameLeadingOutOfTheIncomingFolderOrAnErrorFromTheServerFails()
        {
            string folder = Support.NewFolder();
            // The incoming folder is one level below folder, so ../escaped.mp3 would resolve into
            // folder itself, which is where the check looks.
            SettingsManager.DefaultInstance.IncomingFolder = Path.Combine(folder, "incoming");
            var ui = new DownloadUI();
            using (Support.Host(ui))
            {
                var rows = Support.Field<TableModel>(ui, "tableModel1").Rows;
                ui.DownloadFile("../escaped.mp3", Sample("music/jazz/take_five.mp3"));

                // The row already reads Failed without any wait, so the name is rejected during
                // the DownloadFile call.
                Assert.Equal("Failed", rows[0].Cells[Status].Text);
                // A predicate that never holds turns WaitFor into a half-second pause, which gives
                // a stray write time to happen before the file check.
                Support.WaitFor(() => false, 500);
                Assert.False(File.Exists(Path.Combine(folder, "escaped.mp3")));

                ui.DownloadFile("gone.mp3", Sample("music/jazz/gone.mp3"));
                // The wait ends at the first status other than Connecting, and that status must be
                // Failed rather than Downloading.
                Support.WaitFor(() => rows[1].Cells[Status].Text != "Connecting");
                Assert.Equal("Failed", rows[1].Cells[Status].Text);
            }
        }

        [Fact]
        public void ThePanelsActionsAbortClearSelectAndBrowse()
        {
            SettingsManager.DefaultInstance.IncomingFolder = Support.NewFolder();
            // Downloads from this server never finish, which gives the abort and clear buttons an
            // unfinished row to act on.
            var silent = Support.SilentServer();
            var ui = new DownloadUI();
            using (Support.Host(ui))
            {
                var model = Support.Field<TableModel>(ui, "tableModel1");
                var table = Support.Field<Table>(ui, "tableDownloads");
                Action<string> click = name => Support.Field<ToolStripButton>(ui, name).PerformClick();
                Func<string[]> names = () => model.Rows.Cast<Row>().Select(r => r.Cells[0].Text).ToArray();

                // Rows 0 and 3 use the silent server, and rows 1 and 2 complete. The indexes used
                // below shift as rows are cleared.
                ui.DownloadFile("stalled.mp3", new Uri(Support.AddressOf(silent) + "stalled.mp3"));
                ui.DownloadFile("take_five.mp3", Sample("music/jazz/take_five.mp3"));
                ui.DownloadFile("so_what.wma", Sample("music/jazz/so_what.wma"));
                ui.DownloadFile("waiting.mp3", new Uri(Support.AddressOf(silent) + "waiting.mp3"));
                WaitForStatus(model.Rows[1], "Completed");
                WaitForStatus(model.Rows[2], "Completed");

                // Only row 0 is selected. The model's SelectCells ignores the column arguments.
                model.Selections.SelectCells(0, 0, 0, 5);
                click("toolStripButtonAbortSelected");
                WaitForStatus(model.Rows[0], "Failed");

                // Only finished rows are cleared; the one still connecting stays.
                model.Selections.SelectCells(0, 0, 1, 5);
                click("toolStripButtonClearSelected");
                Assert.Equal(new[] { "so_what.wma", "waiting.mp3" }, names());
                // Select All selects both remaining rows. Clear Selected then removes only
                // so_what.wma, because waiting.mp3 has not finished.
                click("toolStripButtonSelectAll");
                Assert.Equal(new[] { 0, 1 }, table.SelectedIndicies);
                click("toolStripButtonClearSelected");
                Assert.Equal(new[] { "waiting.mp3" }, names());

                // The new download becomes row 1 after waiting.mp3. Clear All removes it but keeps
                // the unfinished row.
                ui.DownloadFile("blue_in_green.ogg", Sample("music/jazz/blue_in_green.ogg"));
                WaitForStatus(model.Rows[1], "Completed");
                click("toolStripButtonClearAll");
                Assert.Equal(new[] { "waiting.mp3" }, names());

                Uri browsed = null;
                ui.BrowseUrlEvent += uri => browsed = uri;
                ui.DownloadFile("take_five.mp3", Sample("music/jazz/take_five.mp3"));
                model.Selections.SelectCells(1, 0, 1, 5);
                click("toolStripButtonBrowseSelected");
                // Browse passes the row's download URI with its last segment removed.
                Assert.Equal(Sample("music/jazz/"), browsed);

                model.Selections.SelectCells(0, 0, 0, 5);
                click("toolStripButtonAbortSelected");
                // The last silent download is aborted so that it ends Failed before the host is
                // disposed and the server is stopped.
                WaitForStatus(model.Rows[0], "Failed");
            }
            silent.Stop();
        }
    }
}
