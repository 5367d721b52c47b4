/*
 * Declares a contract for announcing project-area lifecycle changes. It has five events, each
 * carrying ProjectAreaOperationEventArgs, and five Raise methods that take the same argument type,
 * so publishers call a Raise method and subscribers attach to the events.
 * OnWorkspaceGroupsRefreshed takes no arguments and has no event of its own here.
 */
using System;

namespace com.ibm.team.process.common.events
{
    public interface IProcessEventMediator
    {
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaDisconnected;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasConnected;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasLoggedIn;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaLoggedOut;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasRefreshed;

        void OnWorkspaceGroupsRefreshed();

        void RaiseProjectAreasConnected(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasDisconnected(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasLoggedIn(ProjectAreaOperationEventArgs args);
        
        void RaiseProjectAreasLoggedOut(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasRefreshed(ProjectAreaOperationEventArgs args);
    }
}
