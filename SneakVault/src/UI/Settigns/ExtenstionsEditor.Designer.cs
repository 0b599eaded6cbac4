namespace SneakVault.UI.Settigns
{
    partial class ExtenstionsEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtenstionsEditor));
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonRemoveExtension = new System.Windows.Forms.Button();
            this.buttonAddExtension = new System.Windows.Forms.Button();
            this.textBoxExtension = new System.Windows.Forms.TextBox();
            this.listBoxExtenstions = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(188, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Manage extenstions";
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Extenstions tip";
            // 
            // buttonRemoveExtension
            // 
            this.buttonRemoveExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemoveExtension.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemoveExtension.Image")));
            this.buttonRemoveExtension.Location = new System.Drawing.Point(159, 47);
            this.buttonRemoveExtension.Name = "buttonRemoveExtension";
            this.buttonRemoveExtension.Size = new System.Drawing.Size(26, 26);
            this.buttonRemoveExtension.TabIndex = 14;
            this.toolTip1.SetToolTip(this.buttonRemoveExtension, "Remove selected extension from the list.");
            this.buttonRemoveExtension.UseVisualStyleBackColor = true;
            this.buttonRemoveExtension.Click += new System.EventHandler(this.buttonRemoveExtension_Click);
            // 
            // buttonAddExtension
            // 
            this.buttonAddExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddExtension.Image = ((System.Drawing.Image)(resources.GetObject("buttonAddExtension.Image")));
            this.buttonAddExtension.Location = new System.Drawing.Point(159, 19);
            this.buttonAddExtension.Name = "buttonAddExtension";
            this.buttonAddExtension.Size = new System.Drawing.Size(26, 26);
            this.buttonAddExtension.TabIndex = 13;
            this.toolTip1.SetToolTip(this.buttonAddExtension, "Add the extension from the text-box to the list.");
            this.buttonAddExtension.UseVisualStyleBackColor = true;
            this.buttonAddExtension.Click += new System.EventHandler(this.buttonAddExtension_Click);
            // 
            // textBoxExtension
            // 
            this.textBoxExtension.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxExtension.Location = new System.Drawing.Point(3, 21);
            this.textBoxExtension.Name = "textBoxExtension";
            this.textBoxExtension.Size = new System.Drawing.Size(150, 20);
            this.textBoxExtension.TabIndex = 11;
            this.toolTip1.SetToolTip(this.textBoxExtension, "Type here a file extenstion, than click the \'Add\' button.");
            // 
            // listBoxExtenstions
            // 
            this.listBoxExtenstions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxExtenstions.FormattingEnabled = true;
            this.listBoxExtenstions.Location = new System.Drawing.Point(4, 47);
            this.listBoxExtenstions.Name = "listBoxExtenstions";
            this.listBoxExtenstions.Size = new System.Drawing.Size(149, 56);
            this.listBoxExtenstions.TabIndex = 15;
            // 
            // ExtenstionsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBoxExtenstions);
            this.Controls.Add(this.buttonRemoveExtension);
            this.Controls.Add(this.buttonAddExtension);
            this.Controls.Add(this.textBoxExtension);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.Name = "ExtenstionsEditor";
            this.Size = new System.Drawing.Size(188, 108);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonRemoveExtension;
        private System.Windows.Forms.Button buttonAddExtension;
        private System.Windows.Forms.TextBox textBoxExtension;
        private System.Windows.Forms.ListBox listBoxExtenstions;
    }
}
