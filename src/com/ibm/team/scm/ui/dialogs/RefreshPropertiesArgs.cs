using System;
using System.Collections;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Raised by the property browser when the user asks to read the properties again: the
    /// extenders it shows, whose cached values are to be dropped.
    /// </summary>
    public class RefreshPropertiesArgs : EventArgs
    {
        public RefreshPropertiesArgs(IList resourceExtenders)
        {
            ResourceExtenders = resourceExtenders;
        }

        public IList ResourceExtenders { get; private set; }
    }
}
