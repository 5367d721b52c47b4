/*
 * Subscribes, on construction, to the default MergeGapEventMediator's open-in-explorer event and
 * shows the requested change sets in the change set explorer view. The repository URL and
 * workspace id are taken from the first change set only. The other change sets contribute just
 * their ids, which are copied in order into the array passed to ShowChangeSets.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.ui.events;
using com.ibm.team.filesystem.ui.data;

using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.changeset.data;


namespace com.ibm.team.filesystem.changeset.handler {
        public class OpenChangeSetRequestListener
        {
            IChangeSetExplorerViewProvider changeExplorerViewprovider;
            public OpenChangeSetRequestListener(IChangeSetExplorerViewProvider ceViewProvider)
            {
                changeExplorerViewprovider = ceViewProvider;
                // Subscribing in the constructor means each new instance adds another handler, so
                // every instance reacts to each event.
                MergeGapEventMediator.DefaultInstance.OpenInChangeExplorerEventHandler += new EventHandler<OpenInChangeExplorerEventArgs>(OpenChangeSet);
            }
            
            private void OpenChangeSet(object sender, OpenInChangeExplorerEventArgs args) {
                // get the changesetwrapper ids
                List<ChangeSetWrapper> changeSets = args.ChangeSets;
                // An empty list does nothing, while a null list would throw on Count.
                if (changeSets.Count > 0)
                {
                    ChangeSetWrapper exampleChangeSet = changeSets[0];
                    String repositoryUrl = exampleChangeSet.RepositoryURL;
                    String workspaceId = exampleChangeSet.WorkspaceId;
                    String[] changeSetIds = new String[changeSets.Count];
                    for (int i = 0; i < changeSets.Count; i++)
                    {
                        changeSetIds[i] = changeSets[i].ChangeSetId;
                    }
                    ChangeSetExplorerView viewer = changeExplorerViewprovider.GetChangeSetExplorerView();
                    // The context type is fixed to "workspace" here, whereas the command handler
                    // reads it from the component wrapper.
                    BaseHandler.ShowChangeSets(repositoryUrl, workspaceId, changeSetIds, viewer, "workspace");
                }
            }
        }
}
