/*
 * Exercises the settings panel, the extensions editor and MainUI start-up against the saved
 * settings and the saved tweak list, both of which persist from one test to the next. Tests that
 * count tweaks first save an empty list, so nothing left by earlier tests is counted. Controls are
 * reached by name, and private handlers or window messages are invoked through the helpers, so the
 * panels run their own event code without a user. Tweaks are written to .sneak files with ToXml,
 * then taken in by MainUI either from its constructor argument or from a registry value when an
 * open-file message arrives.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SneakVault.BusinessLogic.CustomTweaks;
using SneakVault.BusinessLogic.Settings;
using SneakVault.UI;
using SneakVault.UI.Settigns;
using SneakVault.Util;
using Xunit;

namespace SneakVault.Tests
{
    /// <summary>
    /// The settings panel: the incoming folder, the internal browser, the custom tweaks and the
    /// .sneak files that bring them.
    /// </summary>
    [Collection("app")]
    public class SettingsTests
    {
        private static CustomTweak[] SavedTweaks()
        {
            // Reads the list back from storage with a fresh manager, so the checks see what was
            // saved rather than what a panel holds in memory.
            return new TweaksManager().LoadTweakList().Cast<CustomTweak>().ToArray();
        }

        [Fact]
        public void TheIncomingFolderAndTheBrowserChoiceHoldAfterARestart()
        {
            string folder = Support.NewFolder();
            var ui = new SettingsUI();
            using (Support.Host(ui))
            {
                // The folder is set through the singleton, and the checkbox is unchecked through
                // the control so that the panel's own handler records the choice.
                SettingsManager.DefaultInstance.IncomingFolder = folder;
                Support.Find<CheckBox>(ui, "checkBoxInternalBrowser").Checked = false;
            }

            // Reload throws away the in-memory values and reads the stored settings again, which
            // acts as a restart: the asserts pass only if both values were saved.
            Properties.Settings.Default.Reload();
            Assert.Equal(folder, SettingsManager.DefaultInstance.IncomingFolder);
            Assert.False(SettingsManager.DefaultInstance.UseInternalBrowser);
            // A panel built afterwards has to show the stored folder and choice from the start.
            var settings = new SettingsUI();
            Assert.Equal(folder, Support.Find<TextBox>(settings, "textBoxIncomingFolder").Text);
            Assert.False(Support.Find<CheckBox>(settings, "checkBoxInternalBrowser").Checked);
            Uri browsed = null;
            settings.BrowseUrlEvent += uri => browsed = uri;
            // Invokes the link's private click handler with a null sender and null args; the check
            // expects BrowseUrlEvent to carry the folder as a URI.
            Support.Call(settings, "linkLabelOpenFolder_LinkClicked", null, null);
            Assert.Equal(new Uri(folder), browsed);

            var downloads = new DownloadUI();
            using (Support.Host(downloads))
            {
                // The download goes to the incoming folder set above, so the file appearing there
                // within the wait shows that the setting took effect.
                downloads.DownloadFile("in_the_mood.mp3", new Uri(SearchEngineFixture.Address + "pub/audio/in_the_mood.mp3"));
                Assert.True(Support.WaitFor(() => File.Exists(Path.Combine(folder, "in_the_mood.mp3"))));
            }
            // Turns the internal browser back on for the other tests.
            SettingsManager.DefaultInstance.UseInternalBrowser = true;
        }

        [Fact]
        public void TweaksAreAddedWithTheirExtensionsAndRemovedAndTheSearchPanelFollows()
        {
            // Starts from an empty list so the single-tweak checks below are not thrown off by
            // earlier tests.
            new TweaksManager().SaveTweakList(new Tweaks());
            var ui = new SettingsUI();
            var search = new SearchUI();
            using (Support.Host(ui))
            using (Support.Host(search))
            {
                Support.Find<TextBox>(ui, "textBoxTweakName").Text = "Movies";
                Support.Find<TextBox>(ui, "textBoxTweakCode").Text = "intitle:index.of +\"{0}\" (avi|mkv)";
                var extension = Support.Find<TextBox>(ui, "textBoxExtension");
                var add = Support.Find<Button>(ui, "buttonAddExtension");
                extension.Text = "avi";
                // Each click adds the typed extension; they come back below as .avi and .mkv, so
                // the leading dot is added on the way in.
                add.PerformClick();
                extension.Text = "mkv";
                add.PerformClick();
                extension.Text = "";
                // Adding an empty extension brings up a modal error, which CloseDialogs closes
                // while collecting its text.
                var dialogs = Support.CloseDialogs(() => add.PerformClick());
                Assert.Single(dialogs, d => d.StartsWith("Insufficient parameters"));

                Support.Find<Button>(ui, "buttonSaveTweak").PerformClick();

                // Saving must store exactly one tweak, with its name and its extensions in the
                // order they were added.
                var saved = Assert.Single(SavedTweaks());
                Assert.Equal("Movies", saved.TweakName);
                Assert.Equal(new[] { ".avi", ".mkv" }, saved.TweakExtenstions);
                // The search panel was open before the save and must still list the new tweak, so
                // saving reaches panels that are already open.
                var custom = Support.Find<ComboBox>(search, "comboBoxTweaks");
                Assert.Equal("Movies", custom.Items.Cast<CustomTweak>().Single().TweakName);

                // Selects the first and only tweak so that Remove has a target.
                Support.Find<ListBox>(ui, "listBoxTweaks").SelectedIndex = 0;
                Support.Find<Button>(ui, "buttonRemoveTweak").PerformClick();

                Assert.Empty(SavedTweaks());
                // The removal reaches the search panel too: its tweak box ends up empty.
                Assert.Empty(custom.Items);
            }
        }

        [Fact]
        public void AnExtensionsEditorWithNoListenerStillAddsAndRemoves()
        {
            // Built on its own with no handlers on its events, so adding and removing run without
            // any listener attached.
            var editor = new ExtenstionsEditor();
            using (Support.Host(editor))
            {
                Support.Find<TextBox>(editor, "textBoxExtension").Text = "avi";
                Support.Find<Button>(editor, "buttonAddExtension").PerformClick();
                Assert.Equal(new[] { ".avi" }, editor.Extensions);
                // Remove takes the single extension back out, leaving an empty list.
                Support.Find<Button>(editor, "buttonRemoveExtension").PerformClick();
                Assert.Empty(editor.Extensions);
            }
        }

        [Fact]
        public void StartingWithASneakFileAddsItsTweakOnceAndRejectsAFileThatIsNoTweak()
        {
            new TweaksManager().SaveTweakList(new Tweaks());
            string folder = Support.NewFolder();
            string sneak = Path.Combine(folder, "docs.sneak");
            // The tweak's ToXml output is the .sneak format that MainUI reads.
            File.WriteAllText(sneak, new CustomTweak("Documents", "Manuals", "intitle:index.of \"{0}\" (pdf|doc)", new[] { ".pdf", ".doc" }).ToXml());
            string bad = Path.Combine(folder, "bad.sneak");
            // Markup that holds no tweak, so that MainUI has to reject it.
            File.WriteAllText(bad, "<html>no tweak</html>");

            // MainUI takes the file path when it is built; building it twice with the same file
            // must still leave a single tweak.
            new MainUI(sneak).Dispose();
            new MainUI(sneak).Dispose();

            var saved = Assert.Single(SavedTweaks());
            Assert.Equal("intitle:index.of \"{0}\" (pdf|doc)", saved.TweakCode);
            Assert.Equal(new[] { ".pdf", ".doc" }, saved.TweakExtenstions);

            // The bad file brings up a modal "Invalid tweak" error, which is closed here, and the
            // list stays at one tweak.
            var dialogs = Support.CloseDialogs(() => new MainUI(bad).Dispose());
            Assert.Single(dialogs, d => d.StartsWith("Invalid tweak"));
            Assert.Single(SavedTweaks());
        }

        [Fact]
        public void AnOpenFileMessageAddsTheTweakFileNamedInTheRegistryAndShowsTheWindow()
        {
            new TweaksManager().SaveTweakList(new Tweaks());
            string sneak = Path.Combine(Support.NewFolder(), "music.sneak");
            File.WriteAllText(sneak, new CustomTweak("Music", "Albums", "intitle:index.of \"{0}\" (flac)", new[] { ".flac" }).ToXml());
            // The path is stored under Temp in the current user's registry key, where the test
            // expects MainUI to find it when the open-file message comes.
            Registry.CurrentUser.CreateSubKey(@"Software\SneakVault").SetValue("Temp", sneak);
            using (var ui = new MainUI())
            {
                ui.Show();
                Support.Send(ui, 0x112, 0xF020); // hidden in the tray
                // The program's own open-file message, handed directly to WndProc; it has to bring
                // the window back into view and add the tweak named by the registry value.
                Support.Send(ui, SharedRoutines.HWND_OPENFILE);

                Assert.True(ui.Visible);
                Assert.Equal("Music", Assert.Single(SavedTweaks()).TweakName);
            }
        }
    }
}
