/*
 * Process-wide singleton that relays external-drop notifications. A caller passes a sender and
 * arguments to RaisePCExternalDropToChangesetHandler, and every subscriber to
 * PCExternalDropToChangesetEvent receives the same pair. The instance is created lazily under a
 * lock on the first read of DefaultInstance.
 */
using System;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.repository.service;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.workitem.client;

namespace com.ibm.team.filesystem.ui.events
{
    public class ChangeSetWorkItemEventMediator
    {
        private static ChangeSetWorkItemEventMediator instance = null;
        private static Object lockInstance = new object();
       
        private ChangeSetWorkItemEventMediator()
        { 
        }

        public static ChangeSetWorkItemEventMediator DefaultInstance
        {
            get 
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ChangeSetWorkItemEventMediator();
                    }
                }
                return instance;
            }
        }

        public event EventHandler<PCExternalDropToChangesetArgs> PCExternalDropToChangesetEvent;

        public void RaisePCExternalDropToChangesetHandler(Object sender, PCExternalDropToChangesetArgs argument)
        {
            if (PCExternalDropToChangesetEvent != null)
            {
                // Handlers are called one at a time through DynamicInvoke. An exception from one
                // arrives wrapped in TargetInvocationException, and the handlers after it are not
                // called.
                Delegate[] delegates = PCExternalDropToChangesetEvent.GetInvocationList();
                if (delegates == null)
                {
                    return;
                }
                foreach (Delegate d in delegates)
                {
                    d.DynamicInvoke(sender, argument);
                }
            }
        }
    }
}
