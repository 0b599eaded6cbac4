using System;

namespace LiveUpdate
{
  /// <summary>
  /// Event data for download progress; Value is a percentage from 0 to 100, and the error and
  /// started states always carry 0.
  /// </summary>
  [Serializable]
  public class LiveUpdateDownloadProgressEventArgs : EventArgs
  {
    public enum State
    {
      //Update is about to start (in progress this would be 0%)
      DownloadStarted,
      
      //Update is in progress (in progress this would be x%)
      DownloadProgress,

      //Update is completed (in progress this would be 100%)
      DownloadCompleted, 
      
      //Update had an error (in progress this would be 0%)
      DownloadError
    }
    
    private State mState;
    private int mValue;

    public LiveUpdateDownloadProgressEventArgs(State state, int value) 
    { 
      this.mState = state; 
      this.mValue = value;
    }

    public State ProgressState
    {
      get
      {
        return this.mState;
      }
    }

    public int Value
    {
      get
      {
        return this.mValue;
      }
    }

  }
}
