using System.Collections.Generic;

namespace com.ibm.team.scm.ui
{
    public class ShareArguments
    {
        public ShareArguments()
        {
            // New children of shared roots are checked in unless a caller turns this off.
            CheckInNewShareChildren = true;
        }

        public string Sandbox { get; set; }
        public ShareWizardOutput Output { get; set; }

        /// <summary>
        /// Shares the .solution file under the first share root (instead of the share roots themselves).
        /// </summary>
        public bool ShareSolution { get; set; }
        public bool ReviewIgnores { get; set; }
        /// <summary>
        /// Left null by the constructor; callers must set it before use.
        /// </summary>
        public IList<string> ShareRoots { get; set; }
        public bool CheckInNewShareChildren { get; set; }
    }
}
