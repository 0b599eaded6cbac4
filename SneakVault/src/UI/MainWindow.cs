/*
 * Hosts five panels (search, downloads, settings, internal browser, about) and shows one at a time
 * through ShowControl, which hides the others, puts the panel's Tag in the title label and swaps
 * in the panel's own secondary toolstrip when it has one. Every link request raised by a panel
 * goes through BrowseToUrl, which picks the internal browser panel or the system shell from a
 * setting. Download requests from the search panel go straight to the downloads panel. AddTweak
 * passes a tweak file's text to the settings panel. Construction builds the layout, shows the
 * search panel and then checks and repairs the .sneak file association.
 */
using System;
using System.Windows.Forms;

using SneakVault.Logger;
using SneakVault.BusinessLogic.Settings;
using SneakVault.UI.Settigns;
using SneakVault.UI.InternalBrowser;
using SneakVault.Util;

using System.IO;
using System.Reflection;

using System.Configuration;

namespace SneakVault.UI
{
    /// <summary>
    /// MainWindow
    /// </summary>
    public class MainWindow : UserControl
    {
        /// <summary>
        /// Holds the toolstrip container; its height follows the top toolstrip area through the
        /// resize handler.
        /// </summary>
        Panel panelTop;
        ToolStripContainer toolStripContainer;
        Panel panelMid;

        /// <summary>
        /// The secondary field starts as the designer's empty strip and is replaced by the shown
        /// panel's strip in ShowControl.
        /// </summary>
        ToolStrip toolStripPrimary, toolStripSecondary;
        ToolStripButton toolStripButtonSearch, toolStripButtonDownloads, toolStripButtonSettings, toolStripButtonInternalBrowser, toolStripButtonAbout;

        /// <summary>
        /// The null initializers are overwritten in InitializeComponent, which creates each panel,
        /// adds it to panelMid and wires its events.
        /// </summary>
        SearchUI searchUI = null;
        DownloadUI downloadUI = null;
        About about=null;
        Browser browser = null;
        SettingsUI settingsUI = null;

        Panel panelContent;
        /// <summary>
        /// Shows the Tag text of whichever panel is currently visible.
        /// </summary>
        Label labelTitle;
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        public MainWindow()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Runs after InitializeComponent because ShowControl and the association check use the
            // child panels and toolstrips created there.
            Init();

        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Init()
        {

            // The search panel is shown first, and this first call also takes the designer's empty
            // secondary strip out of the toolstrip area.
            ShowControl(searchUI);
            // The association check catches its own exceptions, so a failure there does not stop
            // the control from being built.
            CheckFileAssociation();
        }


        /// <summary>
        /// Hide all controls
        /// </summary>
        private void HideAllControls()
        {
            // The children of panelMid are the five panels added in InitializeComponent.
            foreach (Control c in panelMid.Controls)
            {
                c.Visible = false;
                // The panels are scattered in the designer, so each is docked to fill before one
                // is shown.
                c.Dock = DockStyle.Fill;
            }

        }

        /// <summary>
        /// Show wanted control
        /// </summary>
        /// <param name="ctl"></param>
        private void ShowControl(Control ctl)
        {
            // Hiding everything first and then showing the requested panel leaves only that one
            // visible.
            HideAllControls();
            ctl.Visible = true;


            // Every control passed here needs a non-null Tag, since the Tag text becomes the
            // title; each panel gets its Tag in InitializeComponent.
            labelTitle.Text = ctl.Tag.ToString();

            //Remove secondary toolstrip
            toolStripContainer.TopToolStripPanel.Controls.Remove(toolStripSecondary);

            //Add secondary toolstrip if the current control has it
            if (ctl is IServToolStrip)
            {
                // The field now points at the shown panel's own strip, so the next call removes
                // that strip before adding another.
                toolStripSecondary = ((IServToolStrip)ctl).ToolStrip;
                toolStripContainer.TopToolStripPanel.Controls.Add(toolStripSecondary);
            }

            //Set locations of each toolstrip for overlaping prevention
            toolStripPrimary.Location = new System.Drawing.Point(3, 0);
            // Mono lays out the last buttons over the first ones until the strip is laid out again.
            toolStripPrimary.PerformLayout();
            // The secondary strip sits 3 pixels right of the primary one, e.g. primary at X 3 and
            // width 127 puts it at X 133.
            if (toolStripSecondary != null)
                 toolStripSecondary.Location = new System.Drawing.Point(toolStripPrimary.Location.X + toolStripPrimary.Width + 3, 0);
            
        }

        /// <summary>
        /// All four BrowseUrlEvent handlers forward here, so the search, downloads, settings and
        /// about panels share this choice of browser.
        /// </summary>
        private void BrowseToUrl(Uri uri)
        {
            // The setting is read on every call, so a change applies to the next link.
            if (SettingsManager.DefaultInstance.UseInternalBrowser)
            {
                ShowControl(browser);
                // The view switches to the browser panel before navigation starts, replacing
                // whatever panel raised the link.
                browser.Navigate(uri);
            }
            else
            {
                try
                {
                    // The shell opens the URL in the default browser; failures are swallowed and
                    // only logged in debug mode.
                    System.Diagnostics.Process.Start(uri.AbsoluteUri);
                }

                catch (Exception ex)
                {
                    if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                    {
                        Logger.Logger.Error("Failed to BrowseToUrl", ex, MethodBase.GetCurrentMethod().DeclaringType);
                    }
                }
            }
        }

        /// <summary>
        /// The settings panel is not brought into view here, so the title and the visible panel
        /// stay as they were.
        /// </summary>
        public void AddTweak(string TweakFilePath)
        {
            try
            {
                // The file's text, not its path, is handed to the settings panel; read errors are
                // shown to the user.
                string tweakFile = File.ReadAllText(TweakFilePath);
                settingsUI.AddTweak(tweakFile);
            }

            catch (Exception ex)
            {
                // The exception message is appended to the text shown to the user.
                SharedRoutines.RaiseErrorMessage("Invalid tweak", "The tweak file could not be read: " + ex.Message);
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    Logger.Logger.Error("Failed to AddTweak", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
        }

        /// <summary>
        /// Wired to the search panel's DownloadFileEvent in InitializeComponent; the file name and
        /// address are passed on unchanged.
        /// </summary>
        private void searchUI_DownloadFileEvent(string FileName, Uri uri)
        {
            // The download starts without switching to the downloads panel.
            downloadUI.DownloadFile(FileName,uri);
        }

        /// <summary>
        /// Wired to the TopToolStripPanel Resize event in InitializeComponent.
        /// </summary>
        private void toolStripContainer_TopToolStripPanel_Resize(object sender, EventArgs e)
        {
            // Keeps the top panel as tall as the toolstrip area so a wrapped second row is not
            // clipped.
            panelTop.Height = toolStripContainer.TopToolStripPanel.Height;
        }

        /// <summary>
        /// Each toolbar button shows its own panel; clicking the button of the panel already shown
        /// runs ShowControl again with the same result.
        /// </summary>
        private void toolStripButtonSearch_Click(object sender, EventArgs e)
        {
           ShowControl(searchUI);
        }

        private void toolStripButtonDownloads_Click(object sender, EventArgs e)
        {
            ShowControl(downloadUI);
        }

        private void toolStripButtonSettings_Click(object sender, EventArgs e)
        {
            ShowControl(settingsUI);
        }

        private void toolStripButtonInternalBrowser_Click(object sender, EventArgs e)
        {
            ShowControl(browser);
        }

        private void toolStripButtonAbout_Click(object sender, EventArgs e)
        {
            ShowControl(about);
        }

        /// <summary>
        /// The four link handlers differ only in which panel's event they receive.
        /// </summary>
        private void searchUI_BrowseUrlEvent(Uri uri)
        {
            BrowseToUrl(uri);
        }

        private void downloadUI_BrowseUrlEvent(Uri uri)
        {
            BrowseToUrl(uri);
           
        }
        private void settingsUI_BrowseUrlEvent(Uri uri)
        {
            BrowseToUrl(uri);
        }

        private void about_BrowseUrlEvent(Uri uri)
        {
            BrowseToUrl(uri);
        }

        /// <summary>
        /// Check if the association to .sneak file is fine and do it if is not
        /// </summary>
        private void CheckFileAssociation()
        {
            try
            {
                // Compared below with a case-sensitive Equals, so a stored type that differs only
                // in case is overwritten.
                string contentType = "application/sneak";
                // The location of the running assembly, used both in the open-with list and in the
                // Open command.
                string executable = Assembly.GetExecutingAssembly().Location;
                string description = "A tweak search for Sneak Vault";
                // Both the executable path and %1 are quoted so paths with spaces arrive as one
                // argument each.
                string openCommand = string.Format("\"{0}\" \"%1\"",executable);

                // Wraps the association data for the .sneak extension; Exists tells whether it is
                // already set up.
                BrendanGrant.Helpers.FileAssociation.FileAssociationInfo fileAssociationInfo =   new BrendanGrant.Helpers.FileAssociation.FileAssociationInfo(".sneak");

                //Create file associotion info if does not exist
                if (fileAssociationInfo.Exists==false)
                {
                    // The assembly name becomes the ProgID that the program association below is
                    // looked up by.
                    fileAssociationInfo.Create(Assembly.GetExecutingAssembly().GetName().Name);
                    // A new association gets the content type and a one-entry open-with list
                    // holding this executable.
                    fileAssociationInfo.ContentType = contentType;
                    fileAssociationInfo.OpenWithList = new string[] {executable};
                }
                else
                {
                    //Content type care...
                    if (fileAssociationInfo.ContentType.Equals(contentType)==false)
                    {
                        fileAssociationInfo.ContentType = contentType;
                    }

                    //Execuatble file care...
                    if (fileAssociationInfo.OpenWithList.Length == 0)
                    {
                        fileAssociationInfo.OpenWithList = new string[] {executable};
                    }
                    else
                    {
                        // Only the first entry is compared; if it is not this executable, the
                        // whole list is replaced with it alone.
                        if(fileAssociationInfo.OpenWithList[0].Equals(executable)==false)
                        {
                            fileAssociationInfo.OpenWithList = new string[] { executable };

                        }
                    }


                }

                //Detect whether the program association exists
                BrendanGrant.Helpers.FileAssociation.ProgramAssociationInfo programInfo = new BrendanGrant.Helpers.FileAssociation.ProgramAssociationInfo(fileAssociationInfo.ProgID);
                // The program entry is looked up by the extension's current ProgID, so when .sneak
                // already belonged to another ProgID, that entry's description, Open verb and icon
                // are the ones changed.
                if (programInfo.Exists==false)
                {
                    // A new program entry is created with the description and a single Open verb.
                    programInfo.Create(description,new BrendanGrant.Helpers.FileAssociation.ProgramVerb("Open",openCommand));
                }
                else
                {
                    //Update existing program verbs
                    programInfo.Description = description;
                    // The verb is removed and added again so the command always holds the current
                    // executable location.
                    programInfo.RemoveVerb("Open");
                    programInfo.AddVerb(new BrendanGrant.Helpers.FileAssociation.ProgramVerb("Open",openCommand));
                }

                // The icon is expected as icon.ico in the executable's folder.
                programInfo.DefaultIcon = new BrendanGrant.Helpers.FileAssociation.ProgramIcon(Path.Combine(Path.GetDirectoryName(executable),"icon.ico"));
            }

            catch (Exception ex)
            {
                // A missing Debug setting converts to false, so failures are only logged when it
                // is set to true.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    // The declaring type of the current method is passed along with the message
                    // and the exception.
                    Logger.Logger.Error("Failed to CheckFileAssociation", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from a
            // finalizer, and the base class then releases the control itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.panelTop = new System.Windows.Forms.Panel();
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.toolStripPrimary = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDownloads = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonInternalBrowser = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAbout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSecondary = new System.Windows.Forms.ToolStrip();
            this.panelMid = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.settingsUI = new SneakVault.UI.Settigns.SettingsUI();
            this.browser = new SneakVault.UI.InternalBrowser.Browser();
            this.about = new SneakVault.UI.About();
            this.downloadUI = new SneakVault.UI.DownloadUI();
            this.searchUI = new SneakVault.UI.SearchUI();
            this.panelTop.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.toolStripPrimary.SuspendLayout();
            this.panelMid.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.Transparent;
            this.panelTop.Controls.Add(this.toolStripContainer);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(477, 52);
            this.panelTop.TabIndex = 0;
            // 
            // toolStripContainer
            // 
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(477, 27);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.Size = new System.Drawing.Size(477, 52);
            this.toolStripContainer.TabIndex = 0;
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            // Mono's ToolStripPanel refuses a transparent background, so there it keeps its own.
            if (!SharedRoutines.IsMono)
                this.toolStripContainer.TopToolStripPanel.BackColor = System.Drawing.Color.Transparent;
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStripPrimary);
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStripSecondary);
            this.toolStripContainer.TopToolStripPanel.Resize += new System.EventHandler(this.toolStripContainer_TopToolStripPanel_Resize);
            // 
            // toolStripPrimary
            // 
            this.toolStripPrimary.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripPrimary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSearch,
            this.toolStripButtonDownloads,
            this.toolStripButtonSettings,
            this.toolStripButtonInternalBrowser,
            this.toolStripButtonAbout});
            this.toolStripPrimary.Location = new System.Drawing.Point(3, 0);
            this.toolStripPrimary.Name = "toolStripPrimary";
            this.toolStripPrimary.Size = new System.Drawing.Size(127, 25);
            this.toolStripPrimary.TabIndex = 0;
            this.toolStripPrimary.Text = "toolStrip1";
            // 
            // toolStripButtonSearch
            // 
            this.toolStripButtonSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearch.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSearch.Image")));
            this.toolStripButtonSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSearch.Name = "toolStripButtonSearch";
            this.toolStripButtonSearch.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSearch.Text = "Search panel";
            this.toolStripButtonSearch.Click += new System.EventHandler(this.toolStripButtonSearch_Click);
            // 
            // toolStripButtonDownloads
            // 
            this.toolStripButtonDownloads.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDownloads.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDownloads.Image")));
            this.toolStripButtonDownloads.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDownloads.Name = "toolStripButtonDownloads";
            this.toolStripButtonDownloads.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonDownloads.Text = "Downloads panel";
            this.toolStripButtonDownloads.Click += new System.EventHandler(this.toolStripButtonDownloads_Click);
            // 
            // toolStripButtonSettings
            // 
            this.toolStripButtonSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSettings.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSettings.Image")));
            this.toolStripButtonSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSettings.Name = "toolStripButtonSettings";
            this.toolStripButtonSettings.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSettings.Text = "Settings panel";
            this.toolStripButtonSettings.Click += new System.EventHandler(this.toolStripButtonSettings_Click);
            // 
            // toolStripButtonInternalBrowser
            // 
            this.toolStripButtonInternalBrowser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonInternalBrowser.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonInternalBrowser.Image")));
            this.toolStripButtonInternalBrowser.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonInternalBrowser.Name = "toolStripButtonInternalBrowser";
            this.toolStripButtonInternalBrowser.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonInternalBrowser.Text = "Internal browser";
            this.toolStripButtonInternalBrowser.Click += new System.EventHandler(this.toolStripButtonInternalBrowser_Click);
            // 
            // toolStripButtonAbout
            // 
            this.toolStripButtonAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAbout.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAbout.Image")));
            this.toolStripButtonAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAbout.Name = "toolStripButtonAbout";
            this.toolStripButtonAbout.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAbout.Text = "About";
            this.toolStripButtonAbout.Click += new System.EventHandler(this.toolStripButtonAbout_Click);
            // 
            // toolStripSecondary
            // 
            this.toolStripSecondary.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripSecondary.Location = new System.Drawing.Point(130, 0);
            this.toolStripSecondary.Name = "toolStripSecondary";
            this.toolStripSecondary.Size = new System.Drawing.Size(111, 25);
            this.toolStripSecondary.TabIndex = 1;
            // 
            // panelMid
            // 
            this.panelMid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMid.Controls.Add(this.settingsUI);
            this.panelMid.Controls.Add(this.browser);
            this.panelMid.Controls.Add(this.about);
            this.panelMid.Controls.Add(this.downloadUI);
            this.panelMid.Controls.Add(this.searchUI);
            this.panelMid.Location = new System.Drawing.Point(0, 33);
            this.panelMid.Name = "panelMid";
            this.panelMid.Size = new System.Drawing.Size(477, 234);
            this.panelMid.TabIndex = 1;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.labelTitle);
            this.panelContent.Controls.Add(this.panelMid);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 52);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(477, 267);
            this.panelContent.TabIndex = 2;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoEllipsis = true;
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.ForeColor = System.Drawing.Color.DimGray;
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(477, 30);
            this.labelTitle.TabIndex = 2;
            // 
            // settingsUI
            // 
            this.settingsUI.BackColor = System.Drawing.Color.Transparent;
            this.settingsUI.Location = new System.Drawing.Point(354, 136);
            this.settingsUI.Name = "settingsUI";
            this.settingsUI.Size = new System.Drawing.Size(99, 111);
            this.settingsUI.TabIndex = 4;
            this.settingsUI.Tag = "Settings";
            this.settingsUI.BrowseUrlEvent += new SneakVault.UI.Settigns.SettingsUI.BrowseUrlEventHandler(this.settingsUI_BrowseUrlEvent);
            // 
            // browser
            // 
            this.browser.Location = new System.Drawing.Point(211, 163);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(137, 101);
            this.browser.TabIndex = 3;
            this.browser.Tag = "Internal browser";
            // 
            // about
            // 
            this.about.BackColor = System.Drawing.Color.Transparent;
            this.about.Location = new System.Drawing.Point(46, 176);
            this.about.Name = "about";
            this.about.Size = new System.Drawing.Size(66, 71);
            this.about.TabIndex = 2;
            this.about.Tag = "About this application";
            this.about.BrowseUrlEvent += new SneakVault.UI.About.BrowseUrlEventHandler(this.about_BrowseUrlEvent);
            // 
            // downloadUI
            // 
            this.downloadUI.BackColor = System.Drawing.Color.Transparent;
            this.downloadUI.Location = new System.Drawing.Point(156, 6);
            this.downloadUI.Name = "downloadUI";
            this.downloadUI.Size = new System.Drawing.Size(180, 150);
            this.downloadUI.TabIndex = 1;
            this.downloadUI.Tag = "Downloads";
            this.downloadUI.BrowseUrlEvent += new SneakVault.UI.DownloadUI.BrowseUrlEventHandler(this.downloadUI_BrowseUrlEvent);
            // 
            // searchUI
            // 
            this.searchUI.BackColor = System.Drawing.Color.Transparent;
            this.searchUI.Location = new System.Drawing.Point(3, 6);
            this.searchUI.Name = "searchUI";
            this.searchUI.Size = new System.Drawing.Size(147, 150);
            this.searchUI.TabIndex = 0;
            this.searchUI.Tag = "Search";
            this.searchUI.BrowseUrlEvent += new SneakVault.UI.SearchUI.BrowseUrlEventHandler(this.searchUI_BrowseUrlEvent);
            this.searchUI.DownloadFileEvent += new SneakVault.UI.SearchUI.DownloadFileEventHandler(this.searchUI_DownloadFileEvent);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelTop);
            this.Name = "MainWindow";
            this.Size = new System.Drawing.Size(477, 319);
            this.panelTop.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.toolStripPrimary.ResumeLayout(false);
            this.toolStripPrimary.PerformLayout();
            this.panelMid.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
