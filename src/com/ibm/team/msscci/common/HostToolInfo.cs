/*
 * Holds process-wide information about the host tool: its name, client window handle, option user
 * data, an option callback pointer and a text-output callback. A single lazily created instance is
 * reached through DefaultInstance, and Reset returns every field to its constructor value.
 * SetLpTextOutProc turns a native function pointer into a delegate that Message2TextWindow later
 * calls; with no callback set, messages are silently dropped.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.msscci.common.@internal
{
    public class HostToolInfo
    {
        private const String MATLAB = "MATLAB";
        private static Object lockInstance = new Object();
        private static HostToolInfo instance = null;

        private MsScciTypes.LpTextOutProc m_lpTextOutProc = null;

        public static HostToolInfo DefaultInstance
        {
            get
            {
                // The lock keeps concurrent first callers from creating two instances; returning
                // outside the lock still works because instance is never set back to null.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new HostToolInfo();
                    }
                }
                return instance;
            }
        }


        public String ToolName { get; set; }
        public IntPtr ClientHWnd { get; set; }
        public Int32 SccOptionUserData { get; set; }
        public IntPtr SccOptionNameChangePfn { get; set; }

        private HostToolInfo()
        {
            m_lpTextOutProc = null;

            ClientHWnd = IntPtr.Zero;
            ToolName = null;
            SccOptionUserData = 0;
            SccOptionNameChangePfn = IntPtr.Zero;
        }

        public Boolean IsMatlab
        {
            get
            {
                // Case-sensitive ordinal comparison, so "matlab" does not match, and a null
                // ToolName gives false instead of throwing.
                return MATLAB.Equals(ToolName);
            }
        }

        public void Reset()
        {
            m_lpTextOutProc = null;

            ClientHWnd = IntPtr.Zero;
            ToolName = null;
            SccOptionUserData = 0;
            SccOptionNameChangePfn = IntPtr.Zero;
        }

        public void SetLpTextOutProc(System.IntPtr pTextOutProc)
        {
            try
            {
                IntPtr NULL = IntPtr.Zero;
                // A zero pointer clears the callback, which makes Message2TextWindow a no-op.
                if (!NULL.Equals(pTextOutProc))
                {
                    m_lpTextOutProc = (
                        MsScciTypes.LpTextOutProc)Marshal.GetDelegateForFunctionPointer(pTextOutProc,
                                                   typeof(MsScciTypes.LpTextOutProc));
                }
                else
                {
                    m_lpTextOutProc = null;
                }
            }
            catch (Exception e)
            {
                // If marshalling fails, the exception is only traced and the previous delegate
                // stays in place.
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
            }
        }

        public void Message2TextWindow(String msg, MsScciTypes.SccMsgFlags msgFlags)
        {
            if (m_lpTextOutProc != null)
            {
                try
                {
                    // The flags are passed as their raw unsigned value, and exceptions thrown by
                    // the callback are traced rather than rethrown.
                    m_lpTextOutProc(msg, (UInt32)msgFlags);
                }
                catch (Exception e)
                {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
                }
            }
        }
    }
}
