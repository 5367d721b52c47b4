/*
 * Event data carrying two optional work item editor settings, each nullable so that one can stay
 * unset while the other is given.
 */
using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    public class WorkItemEditorPreferenceEventArgs : EventArgs
    {
        public bool? IsSubscribeOnCommentEnabled { get; set; }
        public bool? IsWebBrowserEnabledAsDefaultEditor { get; set; }
    }
}
