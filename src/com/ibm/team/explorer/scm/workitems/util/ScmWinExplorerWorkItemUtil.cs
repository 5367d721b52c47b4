/*
 * Reads the current source-control and general preferences and turns them into check-in, deliver
 * and work-item option objects for a check-in and deliver operation.
 */
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.data;

namespace com.ibm.team.explorer.scm.workitems.util
{
    static class ScmWinExplorerWorkItemUtil
    {
        /// <summary>
        /// All three out values are built fresh from the preference manager on each call. The
        /// pending-changes option is always WARNING, whatever the preferences say.
        /// </summary>
        public static void SetCheckinDeliverPrefs(out ChangeSetCheckinParms checkInOptions, 
            out DeliverScmPreferences deliverScmOptions, out DeliverWorkItemPreferences deliverWorkItemOptions) 
        {
            RTCShellPreferencesManager mgr = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences scPrefs = mgr.GetSourceControlPreferences();
            GeneralPreferences genPrefs = mgr.GetGeneralPreferences();

            checkInOptions = new ChangeSetCheckinParms(scPrefs.PromptCheckinComment);
            deliverScmOptions = new DeliverScmPreferences(scPrefs.WarnForMoreDeliverOrAccept, DeliverScmPreferences.PendingChangesOption.WARNING);
            deliverWorkItemOptions = new DeliverWorkItemPreferences(genPrefs.PromptWorkItem);
        }
    }
}
