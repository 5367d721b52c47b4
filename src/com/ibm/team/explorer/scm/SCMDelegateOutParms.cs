namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// What the background step of a context menu action found out about the selection: the
    /// sandbox it is in and the share (top-level folder) that holds it.
    /// </summary>
    public class SCMDelegateOutParms
    {
        public SCMDelegateOutParms(string sandbox, string sharedir)
        {
            Sandbox = sandbox;
            Sharedir = sharedir;
        }

        /// <summary>
        /// The root folder of the sandbox.
        /// </summary>
        public string Sandbox { get; private set; }

        /// <summary>
        /// The full path of the share holding the selected items; null when they are in several
        /// shares or in none.
        /// </summary>
        public string Sharedir { get; private set; }
    }
}
