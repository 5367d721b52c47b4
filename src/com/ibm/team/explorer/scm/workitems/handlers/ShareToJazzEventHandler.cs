/*
 * A lazily created singleton that, after Initialize, runs the share-to-Jazz flow whenever the SCM
 * UI library raises its share-a-folder event. The handler fills deliver and work item deliver
 * preferences through the work item util and reads source control preferences from the shell
 * preferences manager. It then gives the sender, as parent UI element, to a ShareToJazzHelper
 * along with these values. Each Initialize call adds another subscription, so the flow runs once
 * per call made.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.explorer.scm;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.events;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.explorer.scm.workitems.util;

namespace com.ibm.team.explorer.scm.workitems.handlers
{
    /// <summary>
    /// Event Handler for the Share To Jazz functions
    /// </summary>
    public sealed class ShareToJazzEventHandler
    {
        //Sync Lock Object
        private static readonly Object DefaultInstanceSpinLock = new Object();

        /// <summary>
        /// Stays null until DefaultInstance is first read.
        /// </summary>
        private static ShareToJazzEventHandler _defaultInstance = null;

        #region Properties
        /// <summary>
        /// Singleton Instance 
        /// </summary>
        public static ShareToJazzEventHandler DefaultInstance
        {
            get
            {
                // The lock makes concurrent first reads create only one instance.
                lock (DefaultInstanceSpinLock)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new ShareToJazzEventHandler();
                    }
                    return _defaultInstance;
                }
            }
        }
        #endregion

        public static void Initialize()
        {
            // Nothing is subscribed until this runs; the private constructor does no registration.
            DefaultInstance.RegisterEventHandlers();
        }

        /// <summary>
        /// Constructor of the Share to Jazz Event Handler
        /// </summary>
        private ShareToJazzEventHandler()
        {
            
        }

        /// <summary>
        /// Registers the Event Handlers
        /// </summary>
        private void RegisterEventHandlers()
        {
            ScmUILibraryEventsMediator.DefaultInstance.ShareAFolderToJazzEvent += new EventHandler<EventArgs>(DefaultInstance_ShareAFolderToJazzEvent);
        }

        /// <summary>
        /// De-Registers the Event Handlers
        /// </summary>
        private void DeRegisterEventHandlers()
        {
            // A new delegate to the same method on the same instance compares equal, so this
            // removes one matching subscription.
            ScmUILibraryEventsMediator.DefaultInstance.ShareAFolderToJazzEvent -= new EventHandler<EventArgs>(DefaultInstance_ShareAFolderToJazzEvent);
        }

        /// <summary>
        /// Share to Jazz Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DefaultInstance_ShareAFolderToJazzEvent(object sender, EventArgs e)
        {
            // Getting the WorkitemPreferences
            ChangeSetCheckinParms checkinPrefs;
            DeliverScmPreferences deliverPrefs;
            DeliverWorkItemPreferences deliverWorkItemPrefs;
            // All three preference objects are out parameters filled by the util.
            ScmWinExplorerWorkItemUtil.SetCheckinDeliverPrefs(out checkinPrefs, out deliverPrefs, out deliverWorkItemPrefs);

            DependencyObject uiArtifactToParentDialog = sender as DependencyObject;
            // A sender that is not a DependencyObject is only traced at Error level; the share
            // still runs with a null parent.
            if (uiArtifactToParentDialog == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Received null parameter for sender. Error casting to DependencyObject in ShareToJazzEventHandler.");
            }

            // Getting the SCM Preferences
            SourceControlPreferences scmPrefs = RTCShellPreferencesManager.DefaultInstance.GetSourceControlPreferences();

            // The DeliverWithShare setting is read from preferences fresh on each event, not
            // cached.
            ShareToJazzHelper shareToJazzHelper = new ShareToJazzHelper(uiArtifactToParentDialog, scmPrefs.DeliverWithShare, deliverPrefs, deliverWorkItemPrefs);
            shareToJazzHelper.ShareToJazz();
        }
    }
}
