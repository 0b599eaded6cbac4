using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Configuration;

using SneakVault.LiveUpdate;
using SneakVault.Util;
using SneakVault.Logger;
using SneakVault.Properties;

using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace SneakVault.UI
{
    /// <summary>
    /// App window
    /// </summary>
    public class MainUI : Form
    {
        private LiveUpdateManager mLiveUpdateManager = null;
        /// <summary>
        /// The window state saved when minimizing to the tray. It is Normal until the first
        /// minimize.
        /// </summary>
        private FormWindowState mLastFormWindowState;
        private Image mBackGroundImage = null;
        /// <summary>
        /// Set when the close is answered No under Mono, whose X11 driver sends WM_CLOSE after
        /// SC_CLOSE even when SC_CLOSE was swallowed.
        /// </summary>
        private bool mCloseRefused;

        private MainWindow mainWindow1;
        private NotifyIcon notifyIcon;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem openSneakVaultToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public MainUI()
        {
            Init();
        }

        /// <summary>
        /// Main Ui constructor
        /// </summary>
        /// <param name="TweakFilePath"></param>
        public MainUI(string TweakFilePath)
        {
            Init();
            // This must come after Init, because mainWindow1 only exists once InitializeComponent
            // has run.
            AddTweakFromFile(TweakFilePath);
        }

        /// <summary>
        /// Initialize the Main UI 
        /// </summary>
        private void Init()
        {
            // This runs before InitializeComponent. When an update is pending, the process exits
            // before any window, tray icon or LiveUpdateManager is created.
            CheckIfUpdatesExistsAndInstall();

            InitializeComponent();

            // UserPaint with OptimizedDoubleBuffer lets MainUI_Paint draw the scaled background
            // into a buffer. UpdateStyles applies the new styles to the existing handle.
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();

            mLiveUpdateManager = new LiveUpdateManager();
            mLiveUpdateManager.NewUpdatesNeedRestartEvent += new LiveUpdateManager.NewUpdatesNeedRestartEventHandler(mLiveUpdateManager_NewUpdatesNeedRestartEvent);

            // Copied from the form after InitializeComponent has set Icon and Text.
            notifyIcon.Icon = Icon;
            notifyIcon.BalloonTipText = Text;
        }

        private void MainUI_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The scaled image is cached and rebuilt only on Resize or when it is null, so
                // Paint does not rescale on every draw. A missing Debug setting counts as false,
                // so paint errors are then swallowed without a log.
                if (mBackGroundImage == null)
                {
                    mBackGroundImage = FixedSize(Resources.bg1, ClientRectangle.Width, ClientRectangle.Height);
                }
                e.Graphics.DrawImage(
                            mBackGroundImage,
                            ClientRectangle);
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    Logger.Logger.Error("Failed to Paint", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
        }

        private void MainUI_Resize(object sender, EventArgs e)
        {
            // A minimized window can have a 0 by 0 client area. Creating the bitmap then fails,
            // null is cached, and Paint tries again on its next draw. The old bitmap is released
            // first.
            if (mBackGroundImage != null)
                mBackGroundImage.Dispose();
            mBackGroundImage = FixedSize(Resources.bg1, ClientRectangle.Width, ClientRectangle.Height);
        }


        /// <summary>
        /// Add a new tweak tab
        /// </summary>
        /// <param name="TweakFilePath"></param>
        public void AddTweakFromFile(string TweakFilePath)
        {
            mainWindow1.AddTweak(TweakFilePath);
        }

        /// <summary>
        /// Stretches Resources.bg1 to exactly Width by Height, ignoring aspect ratio. For example,
        /// a 668 by 431 client area gets a 668 by 431 bitmap. Returns null if the bitmap cannot be
        /// created.
        /// </summary>
        private System.Drawing.Image FixedSize(System.Drawing.Image imgPhoto, int Width, int Height)
        {
            Bitmap bm_dest = null;

            try
            {
                bm_dest = new Bitmap(Width, Height);

                Graphics grPhoto = Graphics.FromImage(bm_dest);
                grPhoto.SmoothingMode = SmoothingMode.HighQuality; 
                grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                grPhoto.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                Rectangle to = new Rectangle(0, 0, Width, Height);
                

                grPhoto.DrawImage(Resources.bg1,
                                  to,
                                  0,
                                  0,
                                  Resources.bg1.Width,
                                  Resources.bg1.Height,
                                  System.Drawing.GraphicsUnit.Pixel);
                grPhoto.Dispose();
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    Logger.Logger.Error("Failed to FixedSize", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }

            return bm_dest;
        }

        /// <summary>
        /// Prepare for a new update check
        /// Signal LifeUpdateAppStart that new updates exists and need to be checked for
        /// remeber to write the current process info
        /// </summary>
        private void PrepareUpdatesCheckForRestart(string ManifestAppId)
        {
            //Signal the LifeUpdateAppStart that it should perform and updates (NewUpdates=Uninstalled)
            SaveNewUpdatesFlagToRegistry(true);

            // Both values are written under HKLM\Software\SneakVault and read on the next start by
            // CheckIfUpdatesExistsAndInstall. Write failures are only logged when Debug is true.
            SaveManifestAppIdFlagToRegistry(ManifestAppId);
        }

        /// <summary>
        /// Sneak Vault performs actual updates check/install 
        /// </summary>
        private void CheckIfUpdatesExistsAndInstall()
        {
            RegistryKey myKey = null;
            try
            {
                // Opened read-only. A missing key means no update is pending and start-up
                // continues.
                myKey = Registry.LocalMachine.OpenSubKey(@"Software\SneakVault");

                if (myKey != null)
                {
                    // Install new updates if they exist
                    if (Convert.ToBoolean(myKey.GetValue("NewUpdates")))
                    {
                        // AppStart.exe gets three arguments: this process id, the ManifestAppId,
                        // and the exe path in quotes so that spaces in the path survive.
                        string AssemblyFolder = Path.GetDirectoryName(
                            Assembly.GetExecutingAssembly().Location);

                        // The flag is cleared before the hand-off, so the instance restarted by
                        // AppStart does not start another update and loop.
                        SaveNewUpdatesFlagToRegistry(false);
                        //Get the last Appid for deleting it after installing updates
                        String ManifestAppId=(string)myKey.GetValue("ManifestAppId");
                        //Pass the current exe path so AppStart knows to restart this application
                        Process.Start(Path.Combine(AssemblyFolder, "AppStart.exe"),
                            string.Format("{0} {1} \"{2}\"",
                            Process.GetCurrentProcess().Id,
                            ManifestAppId,
                            Process.GetCurrentProcess().MainModule.FileName));
                        // Flush here, because Environment.Exit ends the process and the finally
                        // block below does not get to run.
                        myKey.Flush();
                        // The constructor never returns on this path. The process ends so that
                        // AppStart can install and restart it.
                        Environment.Exit(0);
                    }
                    myKey.Flush();
                }
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    Logger.Logger.Error("Failed to CheckIfUpdatesExistsAndInstall", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }
            finally
            {
                if (myKey != null)
                {
                    myKey.Flush();
                    myKey.Close();
                }
            }
        }

        /// <summary>
        /// Set a flag that new updates should be installed when sneak vault is restarted!
        /// </summary>
        /// <param name="value"></param>
        private void SaveNewUpdatesFlagToRegistry(bool value)
        {
            try
            {
                //Signal the LifeUpdateAppStart that it should perform and updates (NewUpdates=Uninstalled)
                RegistryKey myKey = Registry.LocalMachine.CreateSubKey(@"Software\SneakVault");
                myKey.SetValue("NewUpdates", value);
                myKey.Flush();
                myKey.Close();
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    Logger.Logger.Error("Failed to SaveNewUpdatesFlagToRegistry", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }

        }

        /// <summary>
        /// Sav eManifestAppId to registry for latter deletion when done with updates
        /// </summary>
        /// <param name="ManifestAppId"></param>
        private void SaveManifestAppIdFlagToRegistry(string ManifestAppId)
        {
            try
            {
                RegistryKey myKey = Registry.LocalMachine.CreateSubKey(@"Software\SneakVault");
                myKey.SetValue("ManifestAppId", ManifestAppId);
                myKey.Flush();
                myKey.Close();
            }
            catch (Exception ex)
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
                {
                    Logger.Logger.Error("Failed to SaveManifestAppIdFlagToRegistry", ex, MethodBase.GetCurrentMethod().DeclaringType);
                }
            }

        }

        /// <summary>
        /// Prepare to restart app because updates have been detected
        /// </summary>
        /// <param name="ManifestAppId"></param>
        private void mLiveUpdateManager_NewUpdatesNeedRestartEvent(string ManifestAppId)
        {
            PrepareUpdatesCheckForRestart(ManifestAppId);
        }


        #region (override Wnd Proc)
        /// <summary>
        /// Override the WndProc to handle messages from other processes
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x10 && mCloseRefused) // WM_CLOSE after a refused close
            {
                mCloseRefused = false;
                return;
            }

            // OPEN FILE request
            if (m.Msg == SharedRoutines.HWND_OPENFILE)
            {
                RegistryKey myKey = null;
                try
                {
                    // The message carries no path. The file to open is read from the Temp value
                    // under HKCU\Software\SneakVault.
                    myKey = Registry.CurrentUser.OpenSubKey(@"Software\SneakVault");
                    if (myKey != null)
                    {
                        string TemporaryFileName = Convert.ToString(myKey.GetValue("Temp"));
                        AddTweakFromFile(TemporaryFileName);
                        myKey.Flush();
                        ShowWindow();
                        Activate();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {

                    if (myKey != null)
                    {
                        myKey.Flush();
                        myKey.Close();
                    }
                }
            }


            if (m.Msg == 0x112) // WM_SYSCOMMAND
            {
                // Check your window state here
                switch (m.WParam.ToInt32())
                {
                    case 0xF020: //minimize botton presed
                        // Minimize hides the window to the tray and remembers the state so that
                        // ShowWindow can restore it. The message still reaches base.WndProc below.
                        mLastFormWindowState = WindowState;
                        ShowInTaskbar = false;
                        Hide();
                        break;
                    case 0xF120: //restore botton pressed
                        WindowState = mLastFormWindowState;
                        break;
                    case 0xF060: // close button pressed
                        DialogResult diaRes = SharedRoutines.RaiseYesNoDialog("Please confirm", "Are you sure you want to quit?");
                        if (diaRes == DialogResult.Yes)
                        {
                            // Under Mono, Exit hangs while the tray icon is shown. Disposing it
                            // takes it out of the tray, so no stale icon stays there.
                            if (SharedRoutines.IsMono)
                                notifyIcon.Visible = false;
                            notifyIcon.Dispose();
                            System.Environment.Exit(0);
                        }
                        else
                        {
                            // Returning before base.WndProc swallows SC_CLOSE, so answering No
                            // keeps the window open.
                            mCloseRefused = SharedRoutines.IsMono;
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
            base.WndProc(ref m);
        }
        #endregion


        private void openSneakVaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowWindow();
        }

        private void ShowWindow()
        {
            // Acts unless the window is already showing, unminimized, in the taskbar. That covers
            // both a minimized window and one hidden in the tray.
            if (!(WindowState != FormWindowState.Minimized & ShowInTaskbar == true))
            {
                WindowState = mLastFormWindowState;
                ShowInTaskbar = true;
                Show();
            }
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowWindow();
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainUI));
            this.mainWindow1 = new SneakVault.UI.MainWindow();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openSneakVaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainWindow1
            // 
            this.mainWindow1.BackColor = System.Drawing.Color.Transparent;
            this.mainWindow1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainWindow1.Location = new System.Drawing.Point(0, 0);
            this.mainWindow1.Name = "mainWindow1";
            this.mainWindow1.Size = new System.Drawing.Size(668, 431);
            this.mainWindow1.TabIndex = 0;
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon.BalloonTipTitle = "Sneak Vault";
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openSneakVaultToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(160, 26);
            // 
            // openSneakVaultToolStripMenuItem
            // 
            this.openSneakVaultToolStripMenuItem.Name = "openSneakVaultToolStripMenuItem";
            this.openSneakVaultToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.openSneakVaultToolStripMenuItem.Text = "Open Sneak Vault";
            this.openSneakVaultToolStripMenuItem.Click += new System.EventHandler(this.openSneakVaultToolStripMenuItem_Click);
            // 
            // MainUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 431);
            this.Controls.Add(this.mainWindow1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainUI";
            this.Text = "Sneak Vault: File search powered by Google";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainUI_Paint);
            this.Resize += new System.EventHandler(this.MainUI_Resize);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }



        #endregion
    }
}
