/*
 * Holds an exclusive lock on one file path by keeping a FileStream open with no sharing.
 * acquireLock tries once and releaseLock closes that stream. Both log through RTCTrace and return
 * true or false instead of throwing, so acquireLock must succeed on the same instance before
 * releaseLock can.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.IO;
using System.Diagnostics;

namespace com.ibm.team.filesystem.common
{   
    /// <summary>
    /// Path based file lock class
    /// </summary>
    class FileLock
    {
        private String path;
        private FileStream file;

        internal FileLock(String path)
        {
            this.path = path;
        }

        internal bool acquireLock()
        {
            try
            {
                // FileShare.None asks the OS for exclusive access, so other opens of the path fail
                // while this stream is open. OpenOrCreate makes an empty file if none exists.
                this.file = new FileStream(this.path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
                RTCTrace.Msg(TraceLevel.Info, String.Format("Locked file {0}", this.path));
                return true;
            }
            catch (Exception e)
            {
                // Error while trying to lock this path
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not lock file {0}, {1}", this.path, e));
                return false;
            }
        }

        internal bool releaseLock()
        {
            try
            {
                // Closing the stream ends the exclusive hold; any exception is logged at Warning
                // and reported as false.
                this.file.Close();
                RTCTrace.Msg(TraceLevel.Info, String.Format("Unlocked file {0}", this.path));
                return true;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not unlock file {0}, {1}", this.path, e));
                return false;
            }
        }
    }

}
