/*
 * Carries one activation stage from the updater to subscribers of its activation progress event;
 * the stage is set at construction and can only be read afterwards.
 */
using System;

namespace LiveUpdate
{
  [Serializable]
  public class LiveUpdateActivationProgressEventArgs : EventArgs 
  {
    public enum State
    {
      //Update is about to start (in progress this would be 0%)
      ActivationInitializing,

      ActivationStarted,
      
      ActivationInitializationAborted,
      
      ActivationError,

      ActivationCompleted
    }

    private State mState;

    public LiveUpdateActivationProgressEventArgs(State state) { this.mState = state; }

    public State ProgressState
    {
      get
      {
        return this.mState;
      }
    }
  }
}
