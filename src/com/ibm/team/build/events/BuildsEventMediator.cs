/*
 * Central publish/subscribe hub for build UI events. Components subscribe to one of its six
 * events, and other components call the matching Raise method to notify them. Every Raise method
 * takes the event's invocation list and calls each subscriber separately inside a try/catch, so a
 * handler that throws is traced and the remaining handlers still run. Access goes through the
 * lazily created DefaultInstance, so all callers share the same subscriber lists.
 */
using System;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.events 
{    
    public sealed class BuildsEventMediator
    {
        /// <summary>
        /// Guards the lazy creation in DefaultInstance so that concurrent first callers cannot
        /// create two mediators.
        /// </summary>
        private static readonly object lockInstance = new object();
        private static BuildsEventMediator instance = null;
        
        public event EventHandler<BuildResultUpdateEventArgument> UpdateBuildResult;

        /// <summary>
        /// Private so that DefaultInstance is the only way to obtain a mediator.
        /// </summary>
        private BuildsEventMediator() {}
        
        public static BuildsEventMediator DefaultInstance {
            get {
                lock (lockInstance) {
                    if (instance == null) {
                        instance = new BuildsEventMediator();
                    }
                }
                return instance;
            }
        }
        
        /// <summary>
        /// With no subscribers the event is null and nothing happens. The invocation list is a
        /// snapshot, so handlers added or removed while it runs don't change this round. Failures
        /// here are traced at Warning level, unlike the Error level that CallDelegates uses.
        /// </summary>
        public void RaiseResultUpdateEvent(object sender, BuildResultUpdateEventArgument argument)
        {
            if (UpdateBuildResult != null) {
                Delegate[] invocationList =  UpdateBuildResult.GetInvocationList();
                
                foreach (Delegate m in invocationList) 
                {
                    try {
                        m.DynamicInvoke(new object[] {sender, argument});
                    } catch (Exception e) {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to Build Update Event : " + e.Message);
                    }
                }
            }
        }

        public event EventHandler<BuildResultEditorClickEventArgs> AssociateWorkItemClickEvent;

        public void RaiseAssociateWorkItemClickEvent(object sender, BuildResultEditorClickEventArgs args)
        {
            if (AssociateWorkItemClickEvent != null)
            {
                CallDelegates(AssociateWorkItemClickEvent.GetInvocationList(), sender, args, "Error in sending AssociateWorkItem Click event  : ");
            }
        }
        
        public event EventHandler<BuildResultEditorClickEventArgs> AssociatedWorkItemEvent;

        public void RaiseAssociatedWorkItemEvent(object sender, BuildResultEditorClickEventArgs args)
        {
            if (AssociatedWorkItemEvent != null) 
            {
                 CallDelegates(AssociatedWorkItemEvent.GetInvocationList(), sender, args, "Error in sending AssociatedWorkItem  : ");
            }    
        }

        public event EventHandler<RequestBuildContributionEventArgs> RequestBuildContributionEvent;

        public void RaiseBuildRequestContributionEvent(object sender, RequestBuildContributionEventArgs args)
        {
            if (RequestBuildContributionEvent != null) 
            {
                CallDelegates(RequestBuildContributionEvent.GetInvocationList(), sender, args, "Error sending RequestContributionEvent : ");
            }    
        }
        
        public event EventHandler<CreateAssociateWorkItemWithTextEventArgs> CreateAssociateWorkItemWithTextEvent;

        public void RaiseCreateAssociateWorkItemWithTextEvent(object sender, CreateAssociateWorkItemWithTextEventArgs args)
        {
            if (CreateAssociateWorkItemWithTextEvent != null) 
            {
                CallDelegates(CreateAssociateWorkItemWithTextEvent.GetInvocationList(), sender, args, "Error sending AssociateWorkItemWithText : ");
            }    
        }

        public event EventHandler<BuildArtifactTreeItemMoveArgs> MoveBuildDefinitionEvent;
        public void RaiseMoveBuildDefinitionEvent(object sender, BuildArtifactTreeItemMoveArgs args)
        {
            if (MoveBuildDefinitionEvent != null)
            {
                CallDelegates(MoveBuildDefinitionEvent.GetInvocationList(), sender, args, "Error sending move build definition event : ");
            }
        }
        /// <summary>
        /// Shared loop for the other Raise methods. Each delegate is invoked dynamically with
        /// sender and args, and an exception from one is traced at Error level, prefixed with
        /// errMsg, before the loop moves to the next. A null array returns at once.
        /// </summary>
        public void CallDelegates(Delegate[] delegates, object sender, EventArgs args, string errMsg)
        {
            if(delegates == null)
            {
                return;
            }
            foreach (Delegate m in delegates) 
            {
                try {
                    m.DynamicInvoke(new object[] {sender, args});
                } catch (Exception e) {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, errMsg + e.Message);
                }
            }    
        }         
    }
}
