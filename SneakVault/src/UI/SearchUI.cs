/*
 * Runs file searches from the user's input and lists the results as they come in. A Search click
 * checks the input, clears the list and queues the search on a pool thread. The shared Search
 * object raises its result and finished events on that thread, and the handlers marshal them back
 * with BeginInvoke before touching controls. Each row keeps its SearchItem in Tag, so Download and
 * Browse listing can pass on the file address or the listing page address through
 * DownloadFileEvent and BrowseUrlEvent. The tweak combo reloads whenever TweaksManager's static
 * list-changed event fires.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using SneakVault.BusinessLogic.CustomTweaks;
using SneakVault.FileSearch;
using SneakVault.Util;

namespace SneakVault.UI
{
    /// <summary>
    /// The search panel: searches by media type or with a saved tweak, lists the files found as
    /// they arrive and hands a chosen one on for download or its listing page for browsing.
    /// </summary>
    public class SearchUI : UserControl
    {
        public delegate void BrowseUrlEventHandler(Uri uri);
        public event BrowseUrlEventHandler BrowseUrlEvent;

        public delegate void DownloadFileEventHandler(string FileName, Uri uri);
        public event DownloadFileEventHandler DownloadFileEvent;

        /// <summary>
        /// One Search object serves every run. Its events are wired once in the constructor, and
        /// Stop calls StopSearch on this same object.
        /// </summary>
        private Search mSearch;
        private TweaksManager mTweaksManager = new TweaksManager();

        private TextBox textBoxTerm;
        private ComboBox comboBoxSearchType;
        private ComboBox comboBoxTweaks;
        private NumericUpDown numericUpDownTimeLimit;
        private Button buttonSearch;
        private Button buttonStop;
        private Button buttonDownload;
        private Button buttonBrowse;
        private ListView listViewResults;
        private Panel panelQuery;

        public SearchUI()
        {
            InitializeComponent();

            // Binding to the enum values makes SelectedItem a boxed SearchType, which the click
            // and selection handlers cast back.
            comboBoxSearchType.DataSource = Enum.GetValues(typeof(SearchType));
            LoadTweaks();
            TweaksManager.TweakListChangedEvent += new TweaksManager.TweakListChangedEventHandler(TweaksManager_TweakListChangedEvent);

            mSearch = new Search();
            mSearch.RecievedSearchResultsEvent += new Search.RecievedSearchResultsEventHandler(mSearch_RecievedSearchResultsEvent);
            mSearch.SearchFinishedEvent += new Search.SearchFinishedEventHandler(mSearch_SearchFinishedEvent);
        }

        /// <summary>
        /// Selects the first tweak when there is one, so a Custom search has a default. With no
        /// tweaks saved, the combo stays empty and a Custom search is refused.
        /// </summary>
        private void LoadTweaks()
        {
            comboBoxTweaks.Items.Clear();
            foreach (CustomTweak tweak in mTweaksManager.LoadTweakList())
            {
                comboBoxTweaks.Items.Add(tweak);
            }
            if (comboBoxTweaks.Items.Count > 0)
                comboBoxTweaks.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            // The tweak list event is static, so a disposed panel must leave it.
            if (disposing)
                TweaksManager.TweakListChangedEvent -= new TweaksManager.TweakListChangedEventHandler(TweaksManager_TweakListChangedEvent);
            base.Dispose(disposing);
        }

        /// <summary>
        /// The event can fire on any thread, so the reload is queued onto the UI thread when
        /// needed.
        /// </summary>
        private void TweaksManager_TweakListChangedEvent()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(LoadTweaks));
            else
                LoadTweaks();
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            string term = textBoxTerm.Text.Trim();
            if (term == string.Empty)
            {
                SharedRoutines.RaiseErrorMessage("Insufficient parameters", "Please type what you are searching for.");
                return;
            }

            // The term, type, tweak and limit are read into locals here, so the pool thread never
            // reads the controls.
            SearchType searchType = (SearchType)comboBoxSearchType.SelectedItem;
            CustomTweak tweak = comboBoxTweaks.SelectedItem as CustomTweak;
            if (searchType == SearchType.Custom && tweak == null)
            {
                SharedRoutines.RaiseErrorMessage("Insufficient parameters", "Please choose a custom tweak, or add one in the settings.");
                return;
            }

            // The designer limits this value to 0–60, with a default of 2.
            int timeLimit = (int)numericUpDownTimeLimit.Value;
            listViewResults.Items.Clear();
            SetSearching(true);

            // The search blocks on the network, so it runs off the UI thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                if (searchType == SearchType.Custom)
                    mSearch.DoSearch(term, tweak, timeLimit);
                else
                    mSearch.DoSearch(term, searchType, timeLimit);
            });
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // A stopped search raises no SearchFinishedEvent, so the panel is reset here.
            mSearch.StopSearch();
            SetSearching(false);
        }

        private void SetSearching(bool searching)
        {
            buttonSearch.Enabled = !searching;
            buttonStop.Enabled = searching;
        }

        /// <summary>
        /// Runs on the search thread. Rows go in on the UI thread, and items with no Uri are
        /// skipped. The columns are file name, size, file address and listing page.
        /// </summary>
        private void mSearch_RecievedSearchResultsEvent(SearchItem[] SearchItems)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                foreach (SearchItem item in SearchItems)
                {
                    if (item.Uri == null)
                        continue;
                    ListViewItem row = new ListViewItem(new string[] { GetFileName(item.Uri), item.FileSize, item.Uri.AbsoluteUri, item.OriginalUri.AbsoluteUri });
                    row.Tag = item;
                    listViewResults.Items.Add(row);
                }
            }));
        }

        private void mSearch_SearchFinishedEvent()
        {
            BeginInvoke(new MethodInvoker(delegate { SetSearching(false); }));
        }

        private static string GetFileName(Uri uri)
        {
            return Path.GetFileName(Uri.UnescapeDataString(uri.AbsolutePath));
        }

        /// <summary>
        /// MultiSelect is off, so at most one row is selected. With none selected this returns null
        /// and the buttons do nothing.
        /// </summary>
        private SearchItem SelectedItem
        {
            get
            {
                return listViewResults.SelectedItems.Count > 0 ? (SearchItem)listViewResults.SelectedItems[0].Tag : null;
            }
        }

        /// <summary>
        /// Also wired to the list's DoubleClick, so double-clicking a row downloads it.
        /// </summary>
        private void buttonDownload_Click(object sender, EventArgs e)
        {
            SearchItem item = SelectedItem;
            if (item != null && DownloadFileEvent != null)
                DownloadFileEvent(GetFileName(item.Uri), item.Uri);
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            SearchItem item = SelectedItem;
            if (item != null && BrowseUrlEvent != null)
                BrowseUrlEvent(item.OriginalUri);
        }

        /// <summary>
        /// The tweak combo is usable only for Custom. The null check covers the moment before the
        /// data source fills.
        /// </summary>
        private void comboBoxSearchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxTweaks.Enabled = comboBoxSearchType.SelectedItem != null && (SearchType)comboBoxSearchType.SelectedItem == SearchType.Custom;
        }

        /// <summary>
        /// The list is added before the query panel, so the panel docks to the top first and the
        /// list fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelQuery = new System.Windows.Forms.Panel();
            this.textBoxTerm = new System.Windows.Forms.TextBox();
            this.comboBoxSearchType = new System.Windows.Forms.ComboBox();
            this.comboBoxTweaks = new System.Windows.Forms.ComboBox();
            this.numericUpDownTimeLimit = new System.Windows.Forms.NumericUpDown();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.panelQuery.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // panelQuery
            // 
            this.panelQuery.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.textBoxTerm, this.comboBoxSearchType, this.comboBoxTweaks, this.numericUpDownTimeLimit,
            this.buttonSearch, this.buttonStop, this.buttonDownload, this.buttonBrowse});
            this.panelQuery.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelQuery.Name = "panelQuery";
            this.panelQuery.Size = new System.Drawing.Size(600, 56);
            // 
            // textBoxTerm
            // 
            this.textBoxTerm.Location = new System.Drawing.Point(3, 3);
            this.textBoxTerm.Name = "textBoxTerm";
            this.textBoxTerm.Size = new System.Drawing.Size(200, 20);
            // 
            // comboBoxSearchType
            // 
            this.comboBoxSearchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSearchType.Location = new System.Drawing.Point(209, 3);
            this.comboBoxSearchType.Name = "comboBoxSearchType";
            this.comboBoxSearchType.Size = new System.Drawing.Size(90, 21);
            this.comboBoxSearchType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSearchType_SelectedIndexChanged);
            // 
            // comboBoxTweaks
            // 
            this.comboBoxTweaks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTweaks.Enabled = false;
            this.comboBoxTweaks.Location = new System.Drawing.Point(305, 3);
            this.comboBoxTweaks.Name = "comboBoxTweaks";
            this.comboBoxTweaks.Size = new System.Drawing.Size(130, 21);
            // 
            // numericUpDownTimeLimit
            // 
            this.numericUpDownTimeLimit.Location = new System.Drawing.Point(441, 3);
            this.numericUpDownTimeLimit.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownTimeLimit.Name = "numericUpDownTimeLimit";
            this.numericUpDownTimeLimit.Size = new System.Drawing.Size(45, 20);
            this.numericUpDownTimeLimit.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(3, 29);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(75, 23);
            this.buttonSearch.Text = "Search";
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(84, 29);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.Text = "Stop";
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(165, 29);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(75, 23);
            this.buttonDownload.Text = "Download";
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(246, 29);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(100, 23);
            this.buttonBrowse.Text = "Browse listing";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // listViewResults
            // 
            this.listViewResults.Columns.Add("File name", 150);
            this.listViewResults.Columns.Add("Size", 60);
            this.listViewResults.Columns.Add("Address", 200);
            this.listViewResults.Columns.Add("Listing page", 180);
            this.listViewResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewResults.FullRowSelect = true;
            this.listViewResults.MultiSelect = false;
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.View = System.Windows.Forms.View.Details;
            this.listViewResults.DoubleClick += new System.EventHandler(this.buttonDownload_Click);
            // 
            // SearchUI
            // 
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.panelQuery);
            this.Name = "SearchUI";
            this.Size = new System.Drawing.Size(600, 300);
            this.panelQuery.ResumeLayout(false);
            this.panelQuery.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeLimit)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
