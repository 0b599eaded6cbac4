namespace SneakVault.UI
{
    partial class DownloadUI : IServToolStrip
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadUI));
            this.groupBoxDownloads = new System.Windows.Forms.GroupBox();
            this.tableDownloads = new XPTable.Models.Table();
            this.columnModel1 = new XPTable.Models.ColumnModel();
            this.textColumnFileName = new XPTable.Models.TextColumn();
            this.textColumnStatus = new XPTable.Models.TextColumn();
            this.progressBarColumn = new XPTable.Models.ProgressBarColumn();
            this.textColumnKbps = new XPTable.Models.TextColumn();
            this.textColumnFileSize = new XPTable.Models.TextColumn();
            this.textColumnUrl = new XPTable.Models.TextColumn();
            this.contextMenuStripDownloadsOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.abortDownloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.browseContainingFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableModel1 = new XPTable.Models.TableModel();
            this.toolStripDownloads = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAbortSelected = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClearSelected = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClearAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSelectAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBrowseSelected = new System.Windows.Forms.ToolStripButton();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBoxDownloads.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableDownloads)).BeginInit();
            this.contextMenuStripDownloadsOptions.SuspendLayout();
            this.toolStripDownloads.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDownloads
            // 
            this.groupBoxDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDownloads.Controls.Add(this.tableDownloads);
            this.groupBoxDownloads.Location = new System.Drawing.Point(4, 3);
            this.groupBoxDownloads.Name = "groupBoxDownloads";
            this.groupBoxDownloads.Size = new System.Drawing.Size(516, 208);
            this.groupBoxDownloads.TabIndex = 1;
            this.groupBoxDownloads.TabStop = false;
            this.groupBoxDownloads.Text = "Downloads";
            this.groupBoxDownloads.Resize += new System.EventHandler(this.groupBoxDownloads_Resize);
            // 
            // tableDownloads
            // 
            this.tableDownloads.AlternatingRowColor = System.Drawing.Color.FromArgb(10,0,0,0);
            this.tableDownloads.BackColor = System.Drawing.Color.Transparent;
            this.tableDownloads.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableDownloads.ColumnModel = this.columnModel1;
            this.tableDownloads.ContextMenuStrip = this.contextMenuStripDownloadsOptions;
            this.tableDownloads.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableDownloads.FullRowSelect = true;
            this.tableDownloads.HideSelection = true;
            this.tableDownloads.Location = new System.Drawing.Point(3, 16);
            this.tableDownloads.MultiSelect = true;
            this.tableDownloads.Name = "tableDownloads";
            this.tableDownloads.Size = new System.Drawing.Size(510, 189);
            this.tableDownloads.TabIndex = 1;
            this.tableDownloads.TableModel = this.tableModel1;
            this.tableDownloads.Text = "table1";
            this.tableDownloads.Resize += new System.EventHandler(this.tableDownloads_Resize);
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new XPTable.Models.Column[] {
            this.textColumnFileName,
            this.textColumnStatus,
            this.progressBarColumn,
            this.textColumnKbps,
            this.textColumnFileSize,
            this.textColumnUrl});
            // 
            // textColumnFileName
            // 
            this.textColumnFileName.Editable = false;
            this.textColumnFileName.Text = "File name";
            // 
            // textColumnStatus
            // 
            this.textColumnStatus.Editable = false;
            this.textColumnStatus.Text = "Status";
            // 
            // progressBarColumn
            // 
            this.progressBarColumn.Text = "Progress";
            // 
            // textColumnKbps
            // 
            this.textColumnKbps.Editable = false;
            this.textColumnKbps.Text = "Kbps";
            // 
            // textColumnFileSize
            // 
            this.textColumnFileSize.Editable = false;
            this.textColumnFileSize.Text = "File size";
            // 
            // textColumnUrl
            // 
            this.textColumnUrl.Editable = false;
            this.textColumnUrl.Text = "Url";
            // 
            // contextMenuStripDownloadsOptions
            // 
            this.contextMenuStripDownloadsOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abortDownloadToolStripMenuItem,
            this.clearSelectedToolStripMenuItem,
            this.clearAllToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.browseContainingFolderToolStripMenuItem});
            this.contextMenuStripDownloadsOptions.Name = "contextMenuStripDownloadsOptions";
            this.contextMenuStripDownloadsOptions.Size = new System.Drawing.Size(238, 114);
            // 
            // abortDownloadToolStripMenuItem
            // 
            this.abortDownloadToolStripMenuItem.Name = "abortDownloadToolStripMenuItem";
            this.abortDownloadToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.abortDownloadToolStripMenuItem.Text = "Abort selected download";
            this.abortDownloadToolStripMenuItem.Click += new System.EventHandler(this.abortDownloadToolStripMenuItem_Click);
            // 
            // clearSelectedToolStripMenuItem
            // 
            this.clearSelectedToolStripMenuItem.Name = "clearSelectedToolStripMenuItem";
            this.clearSelectedToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.clearSelectedToolStripMenuItem.Text = "Clear selected";
            this.clearSelectedToolStripMenuItem.Click += new System.EventHandler(this.clearSelectedToolStripMenuItem_Click);
            // 
            // clearAllToolStripMenuItem
            // 
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            this.clearAllToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.clearAllToolStripMenuItem.Text = "Clear all completed and erroneous";
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.selectAllToolStripMenuItem.Text = "Select all";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // browseContainingFolderToolStripMenuItem
            // 
            this.browseContainingFolderToolStripMenuItem.Name = "browseContainingFolderToolStripMenuItem";
            this.browseContainingFolderToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.browseContainingFolderToolStripMenuItem.Text = "Browse containing folder";
            this.browseContainingFolderToolStripMenuItem.Click += new System.EventHandler(this.browseContainingFolderToolStripMenuItem_Click);
            // 
            // toolStripDownloads
            // 
            this.toolStripDownloads.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripDownloads.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAbortSelected,
            this.toolStripButtonClearSelected,
            this.toolStripButtonClearAll,
            this.toolStripButtonSelectAll,
            this.toolStripButtonBrowseSelected});
            this.toolStripDownloads.Location = new System.Drawing.Point(170, 33);
            this.toolStripDownloads.Name = "toolStripDownloads";
            this.toolStripDownloads.Size = new System.Drawing.Size(127, 25);
            this.toolStripDownloads.TabIndex = 2;
            this.toolStripDownloads.Text = "toolStrip1";
            // 
            // toolStripButtonAbortSelected
            // 
            this.toolStripButtonAbortSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAbortSelected.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAbortSelected.Image")));
            this.toolStripButtonAbortSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAbortSelected.Name = "toolStripButtonAbortSelected";
            this.toolStripButtonAbortSelected.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAbortSelected.Text = "Abort selected download";
            this.toolStripButtonAbortSelected.Click += new System.EventHandler(this.toolStripButtonAbortSelected_Click);
            // 
            // toolStripButtonClearSelected
            // 
            this.toolStripButtonClearSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearSelected.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonClearSelected.Image")));
            this.toolStripButtonClearSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearSelected.Name = "toolStripButtonClearSelected";
            this.toolStripButtonClearSelected.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonClearSelected.Text = "Clear selected";
            this.toolStripButtonClearSelected.Click += new System.EventHandler(this.toolStripButtonClearSelected_Click);
            // 
            // toolStripButtonClearAll
            // 
            this.toolStripButtonClearAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearAll.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonClearAll.Image")));
            this.toolStripButtonClearAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearAll.Name = "toolStripButtonClearAll";
            this.toolStripButtonClearAll.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonClearAll.Text = "Clear all";
            this.toolStripButtonClearAll.Click += new System.EventHandler(this.toolStripButtonClearAll_Click);
            // 
            // toolStripButtonSelectAll
            // 
            this.toolStripButtonSelectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSelectAll.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSelectAll.Image")));
            this.toolStripButtonSelectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSelectAll.Name = "toolStripButtonSelectAll";
            this.toolStripButtonSelectAll.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSelectAll.Text = "Select all";
            this.toolStripButtonSelectAll.Click += new System.EventHandler(this.toolStripButtonSelectAll_Click);
            // 
            // toolStripButtonBrowseSelected
            // 
            this.toolStripButtonBrowseSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBrowseSelected.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonBrowseSelected.Image")));
            this.toolStripButtonBrowseSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonBrowseSelected.Name = "toolStripButtonBrowseSelected";
            this.toolStripButtonBrowseSelected.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonBrowseSelected.Text = "Browse containing folder";
            this.toolStripButtonBrowseSelected.Click += new System.EventHandler(this.toolStripButtonBrowseSelected_Click);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = "Select a folder to save your incoming files";
            // 
            // DownloadUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.toolStripDownloads);
            this.Controls.Add(this.groupBoxDownloads);
            this.DoubleBuffered = true;
            this.Name = "DownloadUI";
            this.Size = new System.Drawing.Size(523, 214);
            this.Tag = "Downloads";
            this.Resize += new System.EventHandler(this.DownloadUI_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DownloadUI_Paint);
            this.groupBoxDownloads.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tableDownloads)).EndInit();
            this.contextMenuStripDownloadsOptions.ResumeLayout(false);
            this.toolStripDownloads.ResumeLayout(false);
            this.toolStripDownloads.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxDownloads;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDownloadsOptions;
        private System.Windows.Forms.ToolStripMenuItem abortDownloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearSelectedToolStripMenuItem;
        private XPTable.Models.Table tableDownloads;
        private XPTable.Models.ColumnModel columnModel1;
        private XPTable.Models.TableModel tableModel1;
        private XPTable.Models.TextColumn textColumnFileName;
        private XPTable.Models.TextColumn textColumnStatus;
        private XPTable.Models.ProgressBarColumn progressBarColumn;
        private XPTable.Models.TextColumn textColumnKbps;
        private XPTable.Models.TextColumn textColumnFileSize;
        private XPTable.Models.TextColumn textColumnUrl;
        private System.Windows.Forms.ToolStripMenuItem clearAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStripDownloads;
        private System.Windows.Forms.ToolStripButton toolStripButtonAbortSelected;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearSelected;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearAll;
        private System.Windows.Forms.ToolStripButton toolStripButtonSelectAll;
        private System.Windows.Forms.ToolStripMenuItem browseContainingFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonBrowseSelected;

    }
}
