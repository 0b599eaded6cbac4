/*
 * Tests the program's start-up and main window inside the test process, reaching private fields
 * and methods through Support.Field and Support.Call. The tests that need separate processes copy
 * the built output to a new folder and start it under mono. Support.CloseDialogs closes the
 * dialogs that appear and returns their texts. The number of "Entry point" lines in a folder's log
 * counts how many times a copy started there. The two process tests kill what they started in
 * finally blocks, and the update test also restores the manifest location and the NewUpdates
 * value.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SneakVault.UI;
using Xunit;

namespace SneakVault.Tests
{
    /// <summary>
    /// The program's start: the main window, the .sneak association, one copy at a time, the log,
    /// the bug report and the live update hand-over.
    /// </summary>
    [Collection("app")]
    public class ProgramTests
    {
        [Fact]
        public void MainWindowOpensOnSearchAndEachToolbarButtonShowsItsPanel()
        {
            using (var ui = new MainUI())
            {
                ui.Show();
                Assert.Equal("Sneak Vault: File search powered by Google", ui.Text);
                var window = Support.Field<MainWindow>(ui, "mainWindow1");
                var title = Support.Field<Label>(window, "labelTitle");
                Assert.Equal("Search", title.Text);
                Assert.True(Support.Field<SearchUI>(window, "searchUI").Visible);

                // Each entry pairs a toolbar button suffix with the field name of the panel that
                // button shows. Search comes last, which leaves the window on its starting panel.
                foreach (var pair in new[] { "Downloads downloadUI", "Settings settingsUI", "InternalBrowser browser", "About about", "Search searchUI" })
                {
                    string button = pair.Split(' ')[0], panel = pair.Split(' ')[1];
                    Support.Field<ToolStripButton>(window, "toolStripButton" + button).PerformClick();
                    var shown = Support.Field<Control>(window, panel);
                    Assert.True(shown.Visible);
                    // The title label must show the Tag of the panel now visible.
                    Assert.Equal(shown.Tag, title.Text);
                }
            }
        }

        [Fact]
        public void CloseAnsweredNoKeepsTheWindowAndMinimizeHidesItToTheTrayUntilOpenedAgain()
        {
            using (var ui = new MainUI())
            {
                ui.Show();
                // This message brings up the confirmation dialog, and CloseDialogs closes it. The
                // window must still be visible after the close message that follows.
                var dialogs = Support.CloseDialogs(() => Support.Send(ui, 0x112, 0xF060));
                Assert.Single(dialogs, d => d.StartsWith("Please confirm"));
                Support.Send(ui, 0x10); // the WM_CLOSE that Mono sends after SC_CLOSE
                Assert.True(ui.Visible);

                // This message hides the window. The tray menu item and the tray icon's
                // double-click handler each show it again.
                Support.Send(ui, 0x112, 0xF020);
                Assert.False(ui.Visible);
                Support.Field<ToolStripMenuItem>(ui, "openSneakVaultToolStripMenuItem").PerformClick();
                Assert.True(ui.Visible);
                Support.Send(ui, 0x112, 0xF020);
                Assert.False(ui.Visible);
                // The handler is called directly with a null sender and null args, so it must work
                // without them.
                Support.Call(ui, "notifyIcon_MouseDoubleClick", null, null);
                Assert.True(ui.Visible);
                Assert.True(ui.ShowInTaskbar);
            }
        }

        [Fact]
        public void StartWritesTheSneakFileAssociation()
        {
            // Both keys are deleted first, and the false argument means a missing key raises no
            // error. The assertions can then pass only if MainWindow writes the keys again.
            Registry.ClassesRoot.DeleteSubKeyTree(".sneak", false);
            Registry.ClassesRoot.DeleteSubKeyTree("SneakVault", false);
            string exe = typeof(MainUI).Assembly.Location;

            // Constructing MainWindow is enough to write the association; nothing else is called.
            new MainWindow().Dispose();

            using (RegistryKey extension = Registry.ClassesRoot.OpenSubKey(".sneak"))
            {
                Assert.Equal("SneakVault", extension.GetValue(""));
                Assert.Equal("application/sneak", extension.GetValue("Content Type"));
            }
            using (RegistryKey command = Registry.ClassesRoot.OpenSubKey(@"SneakVault\shell\Open\command"))
                Assert.Equal("\"" + exe + "\" \"%1\"", command.GetValue(""));
            using (RegistryKey icon = Registry.ClassesRoot.OpenSubKey(@"SneakVault\DefaultIcon"))
                Assert.Contains(Path.Combine(Path.GetDirectoryName(exe), "icon.ico"), (string)icon.GetValue(""));
        }

        [Fact]
        public void AnExceptionOnTheUIThreadShowsTheBugReportAndIsLogged()
        {
            string log = Path.Combine(Support.BinDir, "SneakVault.log");
            var dialogs = Support.CloseDialogs(() =>
            {
                // Main blocks in its message loop, so the failure is set up from a timer. After
                // 200 ms the timer starts a second timer that closes the window 1.5 s later, which
                // ends Main, and it makes the next paint throw.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    Timer closer = new Timer { Interval = 1500 };
                    closer.Tick += (s2, e2) => { closer.Stop(); Application.OpenForms.OfType<MainUI>().Single().Close(); };
                    closer.Start();
                    // A window message handled with an error: painting fails once.
                    MainUI ui = Application.OpenForms.OfType<MainUI>().Single();
                    PaintEventHandler failing = null;
                    // The handler removes itself before it throws, so only one paint fails and
                    // later repaints succeed.
                    failing = (s3, e3) => { ui.Paint -= failing; throw new InvalidOperationException("paint failed"); };
                    ui.Paint += failing;
                    ui.Invalidate();
                };
                timer.Start();
                // Main runs on the test thread with an empty argument array, and the log records
                // this as Args Length=0.
                Support.Call(typeof(Program), "Main", new object[] { new string[0] });
            });

            Assert.Contains(dialogs, d => d.StartsWith("Bug report") && d.Contains("paint failed"));
            string text = File.ReadAllText(log);
            Assert.Contains("Entry point. Args Length=0", text);
            Assert.Contains("Thread exception in Main", text);
        }

        /// <summary>A copy of the built program in its own folder, with Debug on.</summary>
        private static string CopyProgram()
        {
            string folder = Support.NewFolder();
            // Log files are skipped, so the copy starts with no log and EntryLines counts only
            // that copy's own starts.
            foreach (string file in Directory.GetFiles(Support.BinDir).Where(f => !f.EndsWith(".log")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            string config = Path.Combine(folder, "SneakVault.exe.config");
            // If the exact attribute text is not found, Replace leaves the config unchanged.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"Debug\" value=\"false\"", "key=\"Debug\" value=\"true\""));
            return folder;
        }

        private static Process StartProgram(string folder)
        {
            return Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "SneakVault.exe") + "\"") { UseShellExecute = false });
        }

        private static int EntryLines(string folder)
        {
            string log = Path.Combine(folder, "SneakVault.log");
            if (!File.Exists(log))
                return 0;
            // FileShare.ReadWrite lets the test read the log while a running copy still holds it
            // open for writing.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split('\n').Count(l => l.Contains("Entry point"));
        }

        [Fact]
        public void ASecondStartExitsAtOnceWhileACopyRuns()
        {
            string folder = CopyProgram();
            using (Process first = StartProgram(folder))
            {
                try
                {
                    // Waiting for the first copy's entry line means it is already running when the
                    // second copy starts.
                    Assert.True(Support.WaitFor(() => EntryLines(folder) == 1, 30000));
                    using (Process second = StartProgram(folder))
                    {
                        Assert.True(second.WaitForExit(20000), "the second copy kept running");
                    }
                    Assert.False(first.HasExited);
                    // Two entry lines show that the second copy started and logged before it
                    // exited.
                    Assert.Equal(2, EntryLines(folder));
                }
                finally
                {
                    first.Kill();
                }
            }
        }

        [Fact]
        public void ADownloadedUpdateIsAnnouncedThenInstalledByAppStartOnTheNextStart()
        {
            string id = "SV-" + Guid.NewGuid().ToString("N");
            Support.SetManifestUri(Support.WriteManifest(id, "update-marker.txt"));
            string folder = null;
            try
            {
                using (var ui = new MainUI())
                {
                    // The action does nothing. CloseDialogs returns once it has seen a dialog
                    // whose text starts with "New updates !!".
                    var dialogs = Support.CloseDialogs(() => { }, seen => seen.Any(d => d.StartsWith("New updates !!")));
                    // The registry key is polled because it may be written after the dialog
                    // appears.
                    Assert.True(Support.WaitFor(() => id.Equals(Registry.LocalMachine.OpenSubKey(@"Software\SneakVault")?.GetValue("ManifestAppId"))));
                    Assert.Equal("True", Registry.LocalMachine.OpenSubKey(@"Software\SneakVault").GetValue("NewUpdates"));
                }

                // The next start hands over to AppStart, which installs the update and starts the program again.
                folder = CopyProgram();
                StartProgram(folder).Dispose();
                // Two entry lines are expected: the start that hands over and the restart after
                // the update is installed.
                Assert.True(Support.WaitFor(() => EntryLines(folder) == 2, 60000), "the program did not start again");
                Assert.True(File.Exists(Path.Combine(folder, "update-marker.txt")));
                // applied.txt in the test's own Updates folder must record this manifest's id.
                Assert.Contains(id, File.ReadAllText(Path.Combine(Support.BinDir, "Updates", "applied.txt")));
            }
            finally
            {
                Support.SetManifestUri("http://127.0.0.1:1/manifest.xml");
                Registry.LocalMachine.CreateSubKey(@"Software\SneakVault").SetValue("NewUpdates", false);
                if (folder != null)
                    foreach (Process p in Process.GetProcesses().Where(p => IsProgramIn(p, folder)))
                        p.Kill();
            }
        }

        private static bool IsProgramIn(Process process, string folder)
        {
            try
            {
                // This reads the process command line from Linux /proc. A process that exits or
                // cannot be read counts as not matching.
                return File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains(folder);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
