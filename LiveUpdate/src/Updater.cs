/*
 * Polls a remote manifest on a timer, downloads and activates new updates through the application
 * updater block, and re-raises that block's download and activation events as simpler LiveUpdate
 * events. The constructor reads the check interval and wires the block's events to private
 * handlers. Start arms the timer, whose callback CheckAndUpdate runs each check, and Stop or an
 * aborted activation disarms it. The block's callbacks feed back into the loop through shared
 * fields: completed downloads are counted to decide whether to activate, and progress is turned
 * into whole percentages that are raised only when they change.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Configuration;
using Microsoft.ApplicationBlocks.Updater;
using Microsoft.ApplicationBlocks.Updater.Activator;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace LiveUpdate
{
  public class Updater
  {
    /// <summary>
    /// Set by Stop and by an aborted activation initialization, cleared by Start; while it is set,
    /// timer ticks and progress reports disarm the timer instead of doing work.
    /// </summary>
    private bool mAbort;
    private int mUpdateInterval;
    /// <summary>
    /// Last whole percentage raised as download progress; the constructor's -1 means none yet, so
    /// the first report always fires, even at 0.
    /// </summary>
    private int mLastProgressCount;
    private ApplicationUpdaterManager mUpdater;
    private System.Threading.Timer mCheckUpdateTimer;
    /// <summary>
    /// Counts manifests whose download completed during the current check; compared with the number
    /// requested to decide on activation.
    /// </summary>
    private int mDownloadedManifests;
    /// <summary>
    /// True while a CheckAndUpdate call is running; a tick that arrives meanwhile does nothing, so
    /// checks do not overlap.
    /// </summary>
    private bool mWorking;
	  
    #region Live Update Download Progress Event
    public delegate void LiveUpdateDownloadProgressEventHandler(LiveUpdateDownloadProgressEventArgs e);
    public event LiveUpdateDownloadProgressEventHandler LiveUpdateDownloadProgressEvent;

    private void FireLiveUpdateDownloadProgressEvent(LiveUpdateDownloadProgressEventArgs e)
    {
      if (LiveUpdateDownloadProgressEvent != null)
        LiveUpdateDownloadProgressEvent(e);
    }
    #endregion //Live Update Download Progress Event
    
    #region Live Update Activation Progress Event
    public delegate void LiveUpdateActivationProgressEventHandler(LiveUpdateActivationProgressEventArgs e);
    public event LiveUpdateActivationProgressEventHandler LiveUpdateActivationProgressEvent;

    private void FireLiveUpdateActivationProgressEvent(LiveUpdateActivationProgressEventArgs e)
    {
      if (LiveUpdateActivationProgressEvent != null)
        LiveUpdateActivationProgressEvent(e);
    }
    #endregion //Live Update Activation Progress Event
    
    #region Live Update Internal Error
    public delegate void LiveUpdateInternalErrorEventHandler(Exception ex);
    public event LiveUpdateInternalErrorEventHandler LiveUpdateInternalErrorEvent;

    private void FireLiveUpdateInternalErrorEvent(Exception ex)
    {
      if (LiveUpdateInternalErrorEvent != null)
        LiveUpdateInternalErrorEvent(ex);
    }    
    #endregion //Live Update Internal Error
    
    #region Live Update New Updates Available
    public delegate void LiveUpdateNewUpdatesAvailableEventHandler();
    public event LiveUpdateNewUpdatesAvailableEventHandler LiveUpdateNewUpdatesAvailableEvent;
    private void FireLiveUpdateNewUpdatesAvailableEvent()
    {
      if (LiveUpdateNewUpdatesAvailableEvent != null)
        LiveUpdateNewUpdatesAvailableEvent();
    }
    #endregion //Live Update New Updates Available
  
    public Updater()
    {
      this.mAbort = false;
      this.mWorking = false;
      this.mLastProgressCount = -1;
      // Due time and period of -1 leave the timer disarmed, so CheckAndUpdate does not run until
      // Start changes it; the 0 is the state object, which the callback ignores.
      this.mCheckUpdateTimer = new System.Threading.Timer(new System.Threading.TimerCallback(this.CheckAndUpdate), 0, -1, -1);
      try
      {
        // The setting is in minutes and is converted to milliseconds for the timer, e.g. 15 gives
        // 15 * 1000 * 60 = 900000.
        this.mUpdateInterval = int.Parse(ConfigurationManager.AppSettings["CheckUpdateInterval"]) * 1000 * 60;
        this.mUpdater = ApplicationUpdaterManager.GetUpdater();
        this.mUpdater.DownloadStarted += new DownloadStartedEventHandler(this.updater_DownloadStarted);
        this.mUpdater.DownloadProgress += new DownloadProgressEventHandler(this.updater_DownloadProgress);
        this.mUpdater.DownloadCompleted += new DownloadCompletedEventHandler(this.updater_DownloadCompleted);
        this.mUpdater.DownloadError += new DownloadErrorEventHandler(this.updater_DownloadError);
        this.mUpdater.ActivationInitializing += new ActivationInitializingEventHandler(this.updater_ActivationInitializing);
        this.mUpdater.ActivationStarted += new ActivationStartedEventHandler(this.updater_ActivationStarted);
        this.mUpdater.ActivationInitializationAborted += new ActivationInitializationAbortedEventHandler(this.updater_ActivationInitializationAborted);
        this.mUpdater.ActivationError += new ActivationErrorEventHandler(this.updater_ActivationError);
        this.mUpdater.ActivationCompleted += new ActivationCompletedEventHandler(this.updater_ActivationCompleted);
        // Resumed after the handlers are attached, so a failure here leaves them in place.
        this.mUpdater.ResumePendingUpdates();
      }
      catch(Exception)
      {

      }
    }

    public void Start()
    {
      // Clears an earlier Stop, so updating resumes. Runs on a pool thread so the caller returns
      // at once.
      this.mAbort = false;
      ThreadPool.QueueUserWorkItem(new WaitCallback(this.StartAsync));
    }

    private void StartAsync(object state)
    {
      // A due time of 0 runs the first check at once, then one every mUpdateInterval milliseconds.
      mCheckUpdateTimer.Change(0, mUpdateInterval);
    }

    public void Stop()
    {
      this.mAbort = true;
      // -1 for both due time and period disarms the timer; a check already running still goes on
      // to its end.
      mCheckUpdateTimer.Change(-1, -1);
    }

    /// <summary>
    /// Any exception during the check yields false instead of propagating to the caller.
    /// </summary>
    public bool NewUpdatesOnServer()
    {
      bool ret = false;

      try
      {
        ret = (GetNewManifests().Length > 0);
      }
      catch(Exception)
      {
      
      }

      return ret;
    }

    private Manifest[] GetNewManifests()
    {
      UpdaterConfigurationView updaterConfigView = new UpdaterConfigurationView();

      Uri manifestUri = updaterConfigView.DefaultManifestUriLocation;
      string uriLocation = manifestUri.ToString();
      // Appends the current tick count as a query string so each request URI differs from the
      // previous one, e.g. manifest.xml becomes manifest.xml?<ticks>.
      uriLocation = uriLocation + "?" + DateTime.Now.Ticks.ToString();

      return mUpdater.CheckForUpdates(new Uri(uriLocation));
    }

    private void CheckAndUpdate(object state)
    {
      if (!this.mWorking)
      {
        this.mWorking = true;
        try
        {
          Manifest[] remoteManifests = null;

          if (!this.mAbort)
          {
            remoteManifests = GetNewManifests();

            if (remoteManifests.Length > 0)
            {
              //Fire Event - New Updates Available
              FireLiveUpdateNewUpdatesAvailableEvent();

              foreach (Manifest remoteManifest in remoteManifests)
                remoteManifest.Apply = true;

              // Downloads synchronously with a five minute timeout; updater_DownloadCompleted
              // counts each finished manifest meanwhile, from zero in every check.
              this.mDownloadedManifests = 0;
              mUpdater.Download(remoteManifests, TimeSpan.FromMinutes(5));
              
              // Activates only if every manifest completed.
              if (this.mDownloadedManifests == remoteManifests.Length)
              {
                // An ActivationPausedException from Activate ends this call here and is only
                // written to debug output.
                try
                {
                  mUpdater.Activate(remoteManifests);
                }
                catch(ActivationPausedException ex)
                {
                  Debug.WriteLine(ex);
                  return;
                }
                this.mDownloadedManifests = 0;
              }
            }
          }
          else
          {
            // An abort set since the timer was armed disarms it on this tick, so no further checks
            // run until Start.
            this.mCheckUpdateTimer.Change(-1, -1);
          }
        }
        catch (ThreadAbortException ex)
        {
          Debug.WriteLine(ex);
        }
        catch(ActivationPausedException ex)
        {
          Debug.WriteLine(ex);
        }
        catch (Exception ex)
        {
          // Any other failure is passed to LiveUpdateInternalErrorEvent subscribers instead of
          // escaping the timer thread.
          FireLiveUpdateInternalErrorEvent(ex);
        }
        // Cleared after the try block, including when one of the three outer handlers caught an
        // exception, so the next tick can check again.
        this.mWorking = false;
      }

      return;
    }

    private void updater_DownloadStarted(object sender, DownloadStartedEventArgs e)
    {  		
      FireLiveUpdateDownloadProgressEvent(new LiveUpdateDownloadProgressEventArgs(LiveUpdateDownloadProgressEventArgs.State.DownloadStarted, 0));      
    }
 
    private void updater_DownloadProgress(object sender, DownloadProgressEventArgs e)
    {
      // An abort during a download only disarms the timer; the download itself carries on, and no
      // progress is raised for it.
      if (this.mAbort)
      {
        this.mCheckUpdateTimer.Change(-1, -1);
      }
      else 
      {
        // Turns bytes into a whole percentage, e.g. 512 of 2048 bytes gives 51200 / 2048 = 25;
        // multiplying before dividing keeps the fraction from truncating to 0.
        int progressCount = (int)(e.BytesTransferred * 100 / e.BytesTotal);

        // Raised only when the percentage changes, so many small transfers within the same percent
        // produce a single event.
        if(this.mLastProgressCount != progressCount)
        {
          FireLiveUpdateDownloadProgressEvent(new LiveUpdateDownloadProgressEventArgs(LiveUpdateDownloadProgressEventArgs.State.DownloadProgress, progressCount));
          this.mLastProgressCount = progressCount;
        }
      }      
    }

    private void updater_DownloadCompleted(object sender, ManifestEventArgs e)
    {   
      FireLiveUpdateDownloadProgressEvent(new LiveUpdateDownloadProgressEventArgs(LiveUpdateDownloadProgressEventArgs.State.DownloadCompleted, 100));
      
      // Read by CheckAndUpdate after Download returns, to compare with the number of manifests
      // requested.
      this.mDownloadedManifests++;
    }

    private void updater_DownloadError(object sender, ManifestErrorEventArgs e)
    {
      FireLiveUpdateDownloadProgressEvent(new LiveUpdateDownloadProgressEventArgs(LiveUpdateDownloadProgressEventArgs.State.DownloadError, 0));
    }

    private void updater_ActivationInitializing(object sender, ManifestEventArgs e)
    {
      FireLiveUpdateActivationProgressEvent(new LiveUpdateActivationProgressEventArgs(LiveUpdateActivationProgressEventArgs.State.ActivationInitializing));
    }

    private void updater_ActivationStarted(object sender, ManifestEventArgs e)
    {
      FireLiveUpdateActivationProgressEvent(new LiveUpdateActivationProgressEventArgs(LiveUpdateActivationProgressEventArgs.State.ActivationStarted));
    }

    private void updater_ActivationInitializationAborted(object sender, ManifestEventArgs e)
    {
      // Acts like Stop: no more checks run until Start is called again.
      this.mAbort = true;
      mCheckUpdateTimer.Change(-1, -1);
      FireLiveUpdateActivationProgressEvent(new LiveUpdateActivationProgressEventArgs(LiveUpdateActivationProgressEventArgs.State.ActivationInitializationAborted));
    }

    private void updater_ActivationError(object sender, ManifestErrorEventArgs e)
    {
      FireLiveUpdateActivationProgressEvent(new LiveUpdateActivationProgressEventArgs(LiveUpdateActivationProgressEventArgs.State.ActivationError));
    }

    private void updater_ActivationCompleted(object sender, ActivationCompleteEventArgs e)
    {
      FireLiveUpdateActivationProgressEvent(new LiveUpdateActivationProgressEventArgs(LiveUpdateActivationProgressEventArgs.State.ActivationCompleted));
    }
  }
}
