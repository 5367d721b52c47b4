/*
 * Declares auto-lock settings: a read-only prompt flag, a settable enable switch, five settable
 * string actions for locked deliver, suspend, discard, undo and resume, and Save.
 */
namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Provides access to Locking options. 
    /// </summary>
    public interface IAutoLockOptions
    {
        bool PromptNotifyBeforeLock { get; }

        bool EnableAutoLock { get; set; }

        string DeliverLockedAction { get; set; }

        string SuspendLockedAction { get; set; }

        string DiscardLockedAction { get; set; }

        string UndoLockedAction { get; set; }

        string ResumeLockedAction { get; set; }

        void Save();
    }
}
