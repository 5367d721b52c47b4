using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.scm.common;

namespace com.ibm.team.explorer.admin
{
    /// <summary>
    /// The auto-lock options shown by the lock actions control of the preferences page: what to
    /// do with held locks on deliver, suspend, discard, undo and resume, and whether files are
    /// locked automatically when they are edited.
    /// </summary>
    public class DataAutoLockOptions : IAutoLockOptions
    {
        public DataAutoLockOptions(string deliverLockedAction, string suspendLockedAction, string discardLockedAction,
            string undoLockedAction, string resumeLockedAction, bool enableAutoLock)
        {
            DeliverLockedAction = deliverLockedAction;
            SuspendLockedAction = suspendLockedAction;
            DiscardLockedAction = discardLockedAction;
            UndoLockedAction = undoLockedAction;
            ResumeLockedAction = resumeLockedAction;
            EnableAutoLock = enableAutoLock;
        }

        /// <summary>
        /// The explorer keeps no such preference, so it does not prompt before locking.
        /// </summary>
        public bool PromptNotifyBeforeLock
        {
            get { return false; }
        }

        public bool EnableAutoLock { get; set; }

        public string DeliverLockedAction { get; set; }

        public string SuspendLockedAction { get; set; }

        public string DiscardLockedAction { get; set; }

        public string UndoLockedAction { get; set; }

        public string ResumeLockedAction { get; set; }

        /// <summary>
        /// Writes the options to the explorer's source control preferences and stores them.
        /// </summary>
        public void Save()
        {
            SourceControlPreferences prefs = RTCShellPreferencesManager.DefaultInstance.GetSourceControlPreferences();
            prefs.DeliverLockedAction = DeliverLockedAction;
            prefs.SuspendLockedAction = SuspendLockedAction;
            prefs.DiscardLockedAction = DiscardLockedAction;
            prefs.UndoLockedAction = UndoLockedAction;
            prefs.ResumeLockedAction = ResumeLockedAction;
            prefs.EnableAutoLock = EnableAutoLock;
            RTCShellPreferencesManager.DefaultInstance.StoreSourceControlPreferences();
        }
    }
}
