/*
 * Provides the xUnit fixture that runs the local search engine process for the "app" collection,
 * along with the helpers the UI tests share. The fixture starts the engine under mono on port
 * 18089 and records each line the engine writes to standard output. A line starting with "Search
 * address" means the engine is ready, and lines containing " GET /search?" are the requests it
 * received. Support drives WinForms from the calling thread: WaitFor and Host pump messages with
 * DoEvents, CloseDialogs closes modal boxes from a timer, and Find, Field and Call reach named
 * controls and private members through reflection. The remaining helpers create temporary folders,
 * silent TCP listeners, window messages and updater manifests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SneakVault.Tests
{
    /// <summary>
    /// Runs the search engine stand-in on 127.0.0.1:18089, the address the tests' App.config names.
    /// </summary>
    public class SearchEngineFixture : IDisposable
    {
        /// <summary>
        /// The port here, the 18089 passed to the engine in Start and the silent server in
        /// SearchTests all have to agree.
        /// </summary>
        public const string Address = "http://127.0.0.1:18089/";
        /// <summary>
        /// Replaced on each Start, so Dispose kills whichever process is current.
        /// </summary>
        private Process mProcess;
        /// <summary>
        /// Every output line of the engine, guarded by its own lock because output events arrive on
        /// another thread.
        /// </summary>
        private readonly List<string> mRequests = new List<string>();

        public SearchEngineFixture()
        {
            Start();
        }

        public void Start()
        {
            // Cleared so the previous run's ready line cannot end the wait below early, and so
            // request counts start from this run.
            lock (mRequests)
                mRequests.Clear();
            // The output has to be redirected, which needs UseShellExecute off, for the fixture to
            // see the engine's log lines.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Support.RepoRoot, "stubs/SearchEngine/bin/Debug/net48/SearchEngine.exe") + "\" 18089")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            mProcess = Process.Start(info);
            // A null Data marks the end of the stream and is stored as an empty line.
            mProcess.OutputDataReceived += (s, e) => { lock (mRequests) mRequests.Add(e.Data ?? ""); };
            // Reading starts only after the handler is attached, so no early line is missed.
            mProcess.BeginOutputReadLine();
            // Waits up to 20 seconds for the engine to report its address, so that tests do not
            // send requests before it is listening.
            Support.WaitFor(() => { lock (mRequests) return mRequests.Any(l => l.StartsWith("Search address")); }, 20000);
        }

        /// <summary>The raw addresses of the search requests the engine got.</summary>
        public string[] SearchRequests
        {
            // Keeps the third space-separated field of each search line, which SearchTests splits
            // at '?' to read the q parameter; it depends on the engine's line layout.
            get { lock (mRequests) return mRequests.Where(l => l.Contains(" GET /search?")).Select(l => l.Split(' ')[2]).ToArray(); }
        }

        public void Dispose()
        {
            // WaitForExit after Kill makes sure the port is released before anything binds to it,
            // as the Stop test does right afterwards.
            mProcess.Kill();
            mProcess.WaitForExit();
        }
    }

    /// <summary>
    /// Classes marked Collection("app") share one fixture instance, and their tests run one after
    /// another rather than in parallel.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<SearchEngineFixture>
    {
    }

    public static class Support
    {
        /// <summary>
        /// The test assembly's folder, where the program's configuration files sit beside the
        /// binaries.
        /// </summary>
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

        public static string RepoRoot
        {
            get
            {
                // Walks up from BinDir to the first folder that holds SneakVault.sln.
                var dir = new DirectoryInfo(BinDir);
                while (!File.Exists(Path.Combine(dir.FullName, "SneakVault.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string NewFolder()
        {
            // A new uniquely named folder under the temp path on each call, so tests do not share
            // download or file folders.
            string folder = Path.Combine(Path.GetTempPath(), "svtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Pumps the UI thread's messages until the condition holds; false on time-out.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked first, so one that already holds returns at once without
            // pumping; with the default 10000 ms that allows about 500 rounds of 20 ms.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                // DoEvents handles pending UI messages so that events raised on this thread can
                // fire, and the sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Runs the action while a timer closes each dialog it opens; returns the dialogs' texts
        /// (title and message) in the order they showed.
        /// </summary>
        public static List<string> CloseDialogs(Action action, Func<List<string>, bool> until = null)
        {
            var texts = new List<string>();
            // A WinForms timer ticks on the UI thread, so it still fires while the action is
            // blocked inside a modal dialog's message loop.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => CloseOpenDialogs(texts);
            timer.Start();
            try
            {
                action();
                // When until is given, the method keeps closing dialogs and pumping until the
                // collected texts satisfy it, failing after 20 seconds with every text it saw.
                if (until != null)
                    Assert.True(WaitFor(() => { CloseOpenDialogs(texts); return until(texts); }, 20000), "dialogs seen: " + string.Join(" | ", texts));
            }
            finally
            {
                // Stopped in finally so that a failing action leaves no timer behind to close the
                // next test's dialogs.
                timer.Stop();
            }
            return texts;
        }

        private static void CloseOpenDialogs(List<string> texts)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Only modal forms count; the "closing" tag keeps a form whose close is still
                // queued from being recorded again on a later tick.
                if (!form.Modal || form.Tag as string == "closing")
                    continue;
                form.Tag = "closing";
                lock (texts)
                    texts.Add(form.Text + ": " + string.Join(" ", AllControls(form).Select(c => c.Text)));
                // The close is posted to the form's thread rather than run inside the tick.
                form.BeginInvoke(new MethodInvoker(form.Close));
            }
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth-first: each control comes first, then everything nested inside it.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c))
                    yield return child;
            }
        }

        /// <summary>Shows the panel in a form of its own, as MainWindow hosts it.</summary>
        public static Form Host(Control panel)
        {
            // Showing the form creates the handles and runs the panel's load-time code, and
            // DoEvents processes the show messages before the test acts; disposing the returned
            // form disposes the panel with it.
            var form = new Form { ClientSize = new System.Drawing.Size(800, 500) };
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>A server on this machine that takes connections and never answers.</summary>
        public static System.Net.Sockets.TcpListener SilentServer(int port = 0)
        {
            // Listening without ever accepting: connections queue up and any request sent simply
            // waits; port 0 lets the system choose a free port, which AddressOf reads back.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
            listener.Start();
            return listener;
        }

        public static string AddressOf(System.Net.Sockets.TcpListener listener)
        {
            // Builds the http address from the port that was actually bound.
            return "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/";
        }

        /// <summary>Hands a window message to the form's own WndProc, as the message loop does.</summary>
        public static void Send(Form form, int msg, int wParam = 0)
        {
            // WndProc is protected, so it is invoked through reflection; reading Handle creates
            // the window if it does not exist yet.
            Call(form, "WndProc", Message.Create(form.Handle, msg, (IntPtr)wParam, IntPtr.Zero));
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; Single throws unless exactly one control has the name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static T Field<T>(object owner, string name)
        {
            // Looks only at private instance fields of the object's runtime type; with a wrong
            // name GetField returns null and the call fails.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            // A Type passed as owner selects a static method on that type; anything else is
            // treated as the instance to invoke on.
            var type = owner as Type ?? owner.GetType();
            // GetMethod throws when overloads make the name ambiguous, so the name has to be
            // unique on the type.
            var method = type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return method.Invoke(owner is Type ? null : owner, args);
        }

        /// <summary>Points the updater configuration beside the program at a manifest.</summary>
        public static void SetManifestUri(string uri)
        {
            // Edits the updater configuration beside the binaries in place, so the new manifestUri
            // stays in effect for later tests.
            string file = Path.Combine(BinDir, "updaterconfiguration.config");
            var doc = new XmlDocument();
            doc.Load(file);
            ((XmlElement)doc.SelectSingleNode("//UpdaterConfiguration/xmlSerializerSection").FirstChild).SetAttribute("manifestUri", uri);
            doc.Save(file);
        }

        /// <summary>Writes a manifest listing the files (name, size) under a new folder; returns its file URI.</summary>
        public static string WriteManifest(string id, params string[] files)
        {
            string folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            string entries = "";
            foreach (string file in files)
            {
                // Names that start with "missing" are listed but not written, so a manifest can
                // name a file that is absent; every other file gets 20000 zero bytes.
                if (!file.StartsWith("missing"))
                    File.WriteAllBytes(Path.Combine(folder, "files", file), new byte[20000]);
                entries += "<file name=\"" + file + "\" />";
            }
            File.WriteAllText(Path.Combine(folder, "manifest.xml"),
                "<manifests><manifest id=\"" + id + "\" source=\"files/\">" + entries + "</manifest></manifests>");
            // Returned as an absolute file URI, the form SetManifestUri takes.
            return new Uri(Path.Combine(folder, "manifest.xml")).AbsoluteUri;
        }
    }
}
