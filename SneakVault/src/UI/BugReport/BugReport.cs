/*
 * Shows an exception in a dialog: its message in the top label and its full ToString text,
 * including type and stack trace, in a read-only box. Close returns DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SneakVault.UI.BugReport
{
    /// <summary>
    /// Tells the user about an error the program did not expect: its message and its details.
    /// </summary>
    public class BugReport : Form
    {
        private Label labelMessage;
        private TextBox textBoxDetails;
        private Button buttonClose;

        public BugReport(Exception ex)
        {
            InitializeComponent();
            labelMessage.Text = "Sneak Vault ran into an error: " + ex.Message;
            textBoxDetails.Text = ex.ToString();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.textBoxDetails = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(460, 40);
            // 
            // textBoxDetails
            // 
            this.textBoxDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxDetails.Multiline = true;
            this.textBoxDetails.Name = "textBoxDetails";
            this.textBoxDetails.ReadOnly = true;
            this.textBoxDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = "Close";
            // 
            // BugReport
            // 
            this.AcceptButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(460, 300);
            this.Controls.Add(this.textBoxDetails);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.labelMessage);
            this.Name = "BugReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bug report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
