using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.foundation.ui.explorer.utils
{
#region Class definition

    /// <summary>
    /// Utility for logging off the current Windows session.
    /// </summary> 
    ///   

    public class ExitWindowsUtils
    {
#region External function definitions
        /// <summary>
        /// 

        /// Sets windows logoff feature
        /// </summary>
        /// <param name="OperationFlag">
        /// Required operation flag reference

        /// EWX_SHUTDOWN   0x00000001 
        /// EWX_REBOOT     0x00000002
        /// EWX_FORCE      0x00000004
        /// </param>
        /// <param name="Reason">parameter describing the reason for calling the function</param>
        /// <returns>RESULT</returns>
        [DllImport("user32")]
        public static extern int ExitWindowsEx(int OperationFlag,int
        Reason);
        #endregion
#region Fields
        private static ExitWindowsUtils instance = null;
        private static object lockInstance = new Object();
        #endregion

#region Constructors/Destructor

        /// <summary>
        /// Singleton. Block public use of this constructor.
        /// </summary>
        private ExitWindowsUtils() { }

        /// <summary>
        /// Default instance reference.
        /// </summary>
        public static ExitWindowsUtils DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ExitWindowsUtils();
                    }
                }

                return instance;
            }
        }
        #endregion



    public void SetWindowsLogoff()
    {
    // A flag of 0 logs the user off; open applications may block or cancel the logoff.
    int result = ExitWindowsEx(0,0);
    }
    
    public void SetWindowsForceLogoff()
    {
    // A flag of 4 (EWX_FORCE) logs off without waiting for applications to close.
    int result = ExitWindowsEx(4,0);
    }
    }
      #endregion

}
