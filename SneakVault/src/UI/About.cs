/*
 * Shows the program name with the assembly version. Its link raises BrowseUrlEvent with the root
 * of the configured search address, and the subscriber decides how to open it.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;

namespace SneakVault.UI
{
    /// <summary>
    /// The about panel: the program's name, version and a link to the search engine it uses.
    /// </summary>
    public class About : UserControl
    {
        public delegate void BrowseUrlEventHandler(Uri uri);
        public event BrowseUrlEventHandler BrowseUrlEvent;

        private Label labelName;
        private LinkLabel linkLabelEngine;

        public About()
        {
            InitializeComponent();
            labelName.Text = "Sneak Vault " + Assembly.GetExecutingAssembly().GetName().Version
                + "\nFinds files on open web directory listings.";
        }

        private void linkLabelEngine_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (BrowseUrlEvent != null)
                BrowseUrlEvent(new Uri(new Uri(ConfigurationManager.AppSettings["GoogleSearchAddress"]), "/"));
        }

        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.linkLabelEngine = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(300, 40);
            // 
            // linkLabelEngine
            // 
            this.linkLabelEngine.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelEngine.Name = "linkLabelEngine";
            this.linkLabelEngine.Text = "Search powered by Google";
            this.linkLabelEngine.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelEngine_LinkClicked);
            // 
            // About
            // 
            this.Controls.Add(this.linkLabelEngine);
            this.Controls.Add(this.labelName);
            this.Name = "About";
            this.ResumeLayout(false);
        }
    }
}
