/*
 * Edits the user's settings and the saved tweak list. Folder and browser choices go to
 * SettingsManager.DefaultInstance as soon as they change. Tweaks are loaded once into mTweaks.
 * Selecting a tweak fills the editor fields and mExtensions, Save adds or updates by code text,
 * and Remove deletes the selected tweak. Every change writes the whole list through SaveTweakList
 * and redraws the list box. AddTweak imports a tweak from XML by the same route.
 */
using System;
using System.Windows.Forms;

using SneakVault.BusinessLogic.CustomTweaks;
using SneakVault.BusinessLogic.Settings;
using SneakVault.Util;

namespace SneakVault.UI.Settigns
{
    /// <summary>
    /// The settings panel: the incoming folder, the internal browser choice and the custom search
    /// tweaks, which are saved with TweaksManager so the search panel follows.
    /// </summary>
    public class SettingsUI : UserControl
    {
        public delegate void BrowseUrlEventHandler(Uri uri);
        public event BrowseUrlEventHandler BrowseUrlEvent;

        private TweaksManager mTweaksManager = new TweaksManager();
        private Tweaks mTweaks;
        /// <summary>
        /// Holds the extensions being edited, kept in step by the editor's event and by selection.
        /// It is never null, because Save reads its Length.
        /// </summary>
        private string[] mExtensions = new string[0];

        private TextBox textBoxIncomingFolder;
        private Button buttonBrowseFolder;
        private LinkLabel linkLabelOpenFolder;
        private CheckBox checkBoxInternalBrowser;
        private ListBox listBoxTweaks;
        private TextBox textBoxTweakName;
        private TextBox textBoxTweakDescription;
        private TextBox textBoxTweakCode;
        private ExtenstionsEditor extenstionsEditor;
        private Button buttonNewTweak;
        private Button buttonSaveTweak;
        private Button buttonRemoveTweak;
        private FolderBrowserDialog folderBrowserDialog;
        private Label labelTweakName;
        private Label labelTweakDescription;
        private Label labelTweakCode;

        public SettingsUI()
        {
            InitializeComponent();

            textBoxIncomingFolder.Text = SettingsManager.DefaultInstance.IncomingFolder;
            // When the stored value is true, setting Checked fires CheckedChanged, which writes
            // the same value back.
            checkBoxInternalBrowser.Checked = SettingsManager.DefaultInstance.UseInternalBrowser;
            mTweaks = mTweaksManager.LoadTweakList();
            ShowTweaks();
        }

        /// <summary>
        /// Adds the tweak a .sneak file holds (the XML CustomTweak.ToXml writes) and saves the list.
        /// </summary>
        public void AddTweak(string TweakXml)
        {
            CustomTweak tweak = CustomTweak.FromXml(TweakXml);
            // A tweak without code is refused because the code is the key Save uses to find
            // tweaks.
            if (tweak == null || string.IsNullOrEmpty(tweak.TweakCode))
            {
                SharedRoutines.RaiseErrorMessage("Invalid tweak", "The file does not hold a Sneak Vault tweak.");
                return;
            }

            mTweaks.Add(tweak);
            SaveTweaks();
        }

        /// <summary>
        /// The list box is rebuilt after saving so that new names and additions appear. Rebuilding
        /// drops the current selection.
        /// </summary>
        private void SaveTweaks()
        {
            mTweaksManager.SaveTweakList(mTweaks);
            ShowTweaks();
        }

        private void ShowTweaks()
        {
            listBoxTweaks.Items.Clear();
            foreach (CustomTweak tweak in mTweaks)
            {
                listBoxTweaks.Items.Add(tweak);
            }
        }

        private void buttonBrowseFolder_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current folder. Cancelling changes nothing.
            folderBrowserDialog.SelectedPath = textBoxIncomingFolder.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                SettingsManager.DefaultInstance.IncomingFolder = folderBrowserDialog.SelectedPath;
                textBoxIncomingFolder.Text = SettingsManager.DefaultInstance.IncomingFolder;
            }
        }

        private void linkLabelOpenFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (BrowseUrlEvent != null)
                BrowseUrlEvent(new Uri(SettingsManager.DefaultInstance.IncomingFolder));
        }

        private void checkBoxInternalBrowser_CheckedChanged(object sender, EventArgs e)
        {
            SettingsManager.DefaultInstance.UseInternalBrowser = checkBoxInternalBrowser.Checked;
        }

        private void extenstionsEditor_ExstensionsChangedEvent(string[] CurrentList)
        {
            mExtensions = CurrentList;
        }

        /// <summary>
        /// When the selection is cleared, SelectedItem is null and the fields keep their text.
        /// </summary>
        private void listBoxTweaks_SelectedIndexChanged(object sender, EventArgs e)
        {
            CustomTweak tweak = listBoxTweaks.SelectedItem as CustomTweak;
            if (tweak != null)
            {
                textBoxTweakName.Text = tweak.TweakName;
                textBoxTweakDescription.Text = tweak.TweakDescription;
                textBoxTweakCode.Text = tweak.TweakCode;
                // A stored null extension list is replaced with an empty array so that Save's
                // Length check works.
                mExtensions = tweak.TweakExtenstions ?? new string[0];
                extenstionsEditor.Extensions = mExtensions;
            }
        }

        private void buttonNewTweak_Click(object sender, EventArgs e)
        {
            // Clearing the selection fires SelectedIndexChanged with no item, which leaves the
            // fields alone, so they are blanked here.
            listBoxTweaks.ClearSelected();
            textBoxTweakName.Text = "";
            textBoxTweakDescription.Text = "";
            textBoxTweakCode.Text = "";
            mExtensions = new string[0];
            extenstionsEditor.Clear();
        }

        /// <summary>
        /// Saves the tweak with the code shown, adding it when no tweak has that code yet.
        /// </summary>
        private void buttonSaveTweak_Click(object sender, EventArgs e)
        {
            // For example, name "Music" and code "x {0}" with no extensions is refused.
            if (textBoxTweakName.Text == string.Empty || textBoxTweakCode.Text == string.Empty || mExtensions.Length == 0)
            {
                SharedRoutines.RaiseErrorMessage("Insufficient parameters", "A tweak needs a name, a code and at least one extension.");
                return;
            }

            // The lookup goes by the code text, not by the selection. Editing a tweak's code and
            // saving therefore adds a new tweak, and the old one stays until it is removed.
            CustomTweak tweak = mTweaks[textBoxTweakCode.Text];
            if (tweak == null)
            {
                mTweaks.Add(new CustomTweak(textBoxTweakName.Text, textBoxTweakDescription.Text, textBoxTweakCode.Text, mExtensions));
            }
            else
            {
                // The object is changed in place. It is the same instance the list box and mTweaks
                // hold.
                tweak.TweakName = textBoxTweakName.Text;
                tweak.TweakDescription = textBoxTweakDescription.Text;
                tweak.TweakExtenstions = mExtensions;
            }
            SaveTweaks();
        }

        /// <summary>
        /// Does nothing when no tweak is selected.
        /// </summary>
        private void buttonRemoveTweak_Click(object sender, EventArgs e)
        {
            CustomTweak tweak = listBoxTweaks.SelectedItem as CustomTweak;
            if (tweak != null)
            {
                mTweaks.Remove(tweak);
                SaveTweaks();
            }
        }

        /// <summary>
        /// The folder box is read-only, so the folder changes only through the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxIncomingFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowseFolder = new System.Windows.Forms.Button();
            this.linkLabelOpenFolder = new System.Windows.Forms.LinkLabel();
            this.checkBoxInternalBrowser = new System.Windows.Forms.CheckBox();
            this.listBoxTweaks = new System.Windows.Forms.ListBox();
            this.textBoxTweakName = new System.Windows.Forms.TextBox();
            this.textBoxTweakDescription = new System.Windows.Forms.TextBox();
            this.textBoxTweakCode = new System.Windows.Forms.TextBox();
            this.extenstionsEditor = new SneakVault.UI.Settigns.ExtenstionsEditor();
            this.buttonNewTweak = new System.Windows.Forms.Button();
            this.buttonSaveTweak = new System.Windows.Forms.Button();
            this.buttonRemoveTweak = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.labelTweakName = new System.Windows.Forms.Label();
            this.labelTweakDescription = new System.Windows.Forms.Label();
            this.labelTweakCode = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxIncomingFolder
            // 
            this.textBoxIncomingFolder.Location = new System.Drawing.Point(3, 3);
            this.textBoxIncomingFolder.Name = "textBoxIncomingFolder";
            this.textBoxIncomingFolder.ReadOnly = true;
            this.textBoxIncomingFolder.Size = new System.Drawing.Size(300, 20);
            // 
            // buttonBrowseFolder
            // 
            this.buttonBrowseFolder.Location = new System.Drawing.Point(309, 2);
            this.buttonBrowseFolder.Name = "buttonBrowseFolder";
            this.buttonBrowseFolder.Size = new System.Drawing.Size(75, 22);
            this.buttonBrowseFolder.Text = "Browse...";
            this.buttonBrowseFolder.Click += new System.EventHandler(this.buttonBrowseFolder_Click);
            // 
            // linkLabelOpenFolder
            // 
            this.linkLabelOpenFolder.Location = new System.Drawing.Point(390, 6);
            this.linkLabelOpenFolder.Name = "linkLabelOpenFolder";
            this.linkLabelOpenFolder.Size = new System.Drawing.Size(130, 16);
            this.linkLabelOpenFolder.Text = "Open incoming folder";
            this.linkLabelOpenFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOpenFolder_LinkClicked);
            // 
            // checkBoxInternalBrowser
            // 
            this.checkBoxInternalBrowser.Location = new System.Drawing.Point(3, 29);
            this.checkBoxInternalBrowser.Name = "checkBoxInternalBrowser";
            this.checkBoxInternalBrowser.Size = new System.Drawing.Size(300, 20);
            this.checkBoxInternalBrowser.Text = "Open links in the internal browser";
            this.checkBoxInternalBrowser.CheckedChanged += new System.EventHandler(this.checkBoxInternalBrowser_CheckedChanged);
            // 
            // listBoxTweaks
            // 
            this.listBoxTweaks.Location = new System.Drawing.Point(3, 55);
            this.listBoxTweaks.Name = "listBoxTweaks";
            this.listBoxTweaks.Size = new System.Drawing.Size(150, 134);
            this.listBoxTweaks.SelectedIndexChanged += new System.EventHandler(this.listBoxTweaks_SelectedIndexChanged);
            // 
            // labelTweakName
            // 
            this.labelTweakName.Location = new System.Drawing.Point(159, 58);
            this.labelTweakName.Name = "labelTweakName";
            this.labelTweakName.Size = new System.Drawing.Size(100, 20);
            this.labelTweakName.Text = "Name";
            // 
            // textBoxTweakName
            // 
            this.textBoxTweakName.Location = new System.Drawing.Point(259, 55);
            this.textBoxTweakName.Name = "textBoxTweakName";
            this.textBoxTweakName.Size = new System.Drawing.Size(170, 20);
            // 
            // labelTweakDescription
            // 
            this.labelTweakDescription.Location = new System.Drawing.Point(159, 84);
            this.labelTweakDescription.Name = "labelTweakDescription";
            this.labelTweakDescription.Size = new System.Drawing.Size(100, 20);
            this.labelTweakDescription.Text = "Description";
            // 
            // textBoxTweakDescription
            // 
            this.textBoxTweakDescription.Location = new System.Drawing.Point(259, 81);
            this.textBoxTweakDescription.Name = "textBoxTweakDescription";
            this.textBoxTweakDescription.Size = new System.Drawing.Size(170, 20);
            // 
            // labelTweakCode
            // 
            this.labelTweakCode.Location = new System.Drawing.Point(159, 110);
            this.labelTweakCode.Name = "labelTweakCode";
            this.labelTweakCode.Size = new System.Drawing.Size(100, 20);
            this.labelTweakCode.Text = "Code ({0} = term)";
            // 
            // textBoxTweakCode
            // 
            this.textBoxTweakCode.Location = new System.Drawing.Point(259, 107);
            this.textBoxTweakCode.Name = "textBoxTweakCode";
            this.textBoxTweakCode.Size = new System.Drawing.Size(170, 20);
            // 
            // extenstionsEditor
            // 
            this.extenstionsEditor.Location = new System.Drawing.Point(435, 55);
            this.extenstionsEditor.Name = "extenstionsEditor";
            this.extenstionsEditor.ExstensionsChangedEvent += new SneakVault.UI.Settigns.ExtenstionsEditor.ExstensionsChangedEventHandler(this.extenstionsEditor_ExstensionsChangedEvent);
            // 
            // buttonNewTweak
            // 
            this.buttonNewTweak.Location = new System.Drawing.Point(259, 166);
            this.buttonNewTweak.Name = "buttonNewTweak";
            this.buttonNewTweak.Size = new System.Drawing.Size(55, 23);
            this.buttonNewTweak.Text = "New";
            this.buttonNewTweak.Click += new System.EventHandler(this.buttonNewTweak_Click);
            // 
            // buttonSaveTweak
            // 
            this.buttonSaveTweak.Location = new System.Drawing.Point(316, 166);
            this.buttonSaveTweak.Name = "buttonSaveTweak";
            this.buttonSaveTweak.Size = new System.Drawing.Size(55, 23);
            this.buttonSaveTweak.Text = "Save";
            this.buttonSaveTweak.Click += new System.EventHandler(this.buttonSaveTweak_Click);
            // 
            // buttonRemoveTweak
            // 
            this.buttonRemoveTweak.Location = new System.Drawing.Point(373, 166);
            this.buttonRemoveTweak.Name = "buttonRemoveTweak";
            this.buttonRemoveTweak.Size = new System.Drawing.Size(56, 23);
            this.buttonRemoveTweak.Text = "Remove";
            this.buttonRemoveTweak.Click += new System.EventHandler(this.buttonRemoveTweak_Click);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = "Select a folder to save your incoming files";
            // 
            // SettingsUI
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.textBoxIncomingFolder, this.buttonBrowseFolder, this.linkLabelOpenFolder, this.checkBoxInternalBrowser,
            this.listBoxTweaks, this.labelTweakName, this.labelTweakDescription, this.labelTweakCode, this.textBoxTweakName, this.textBoxTweakDescription, this.textBoxTweakCode,
            this.extenstionsEditor, this.buttonNewTweak, this.buttonSaveTweak, this.buttonRemoveTweak});
            this.Name = "SettingsUI";
            this.Size = new System.Drawing.Size(630, 195);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
