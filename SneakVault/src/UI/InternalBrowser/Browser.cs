/*
 * Wraps a WebBrowser docked to fill the panel. Navigate passes the address straight to it.
 */
using System;
using System.Windows.Forms;

namespace SneakVault.UI.InternalBrowser
{
    /// <summary>
    /// The internal browser panel: a web browser filling the panel.
    /// </summary>
    public class Browser : UserControl
    {
        private WebBrowser webBrowser;

        public Browser()
        {
            InitializeComponent();
        }

        public void Navigate(Uri uri)
        {
            webBrowser.Navigate(uri);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            // 
            // Browser
            // 
            this.Controls.Add(this.webBrowser);
            this.Name = "Browser";
            this.ResumeLayout(false);
        }
    }
}
