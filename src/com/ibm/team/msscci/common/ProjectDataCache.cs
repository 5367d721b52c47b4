/*
 * Holds per-project session state: a work item id, a project path and a text-output callback.
 * Setting the raw function pointer rebuilds the managed delegate, so TextOutProc always matches
 * TextOutProcPfn, and a zero pointer clears both.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.scm.common;

namespace com.ibm.team.msscci.common.@internal
{
    public class ProjectDataCache
    {
        private MsScciTypes.LpTextOutProc m_textOutProc = null;
        private IntPtr m_textOutProcPfn = IntPtr.Zero;

        public ProjectDataCache()
        {
            m_textOutProc = null;
            m_textOutProcPfn = IntPtr.Zero;
            WorkitemItemId = null;
            ProjectPath = null;
            TextOutProcPfn = IntPtr.Zero;
        }

        public string WorkitemItemId {
            get;set;
        }

        public string ProjectPath {
            get;set;
        }
        public MsScciTypes.LpTextOutProc TextOutProc
        {
            get
            {
                return m_textOutProc;
            }
        }

        public IntPtr TextOutProcPfn
        {
            get
            {
                return m_textOutProcPfn;
            }
            set
            {
                m_textOutProcPfn = value;
                if (!System.IntPtr.Zero.Equals(m_textOutProcPfn))
                {
                    // Wraps the native pointer in a delegate of the LpTextOutProc type so managed
                    // code can call it.
                    m_textOutProc = (MsScciTypes.LpTextOutProc)Marshal.GetDelegateForFunctionPointer(m_textOutProcPfn, typeof(MsScciTypes.LpTextOutProc));
                }
                else
                {
                    // A zero pointer cannot be wrapped, so callers must check TextOutProc for null
                    // before invoking it.
                    m_textOutProc = null;
                }
            }
        }
    }
}
