/*
 * Defines the payloads for two Team Advisor events and a single process-wide mediator that relays
 * them. Publishers build an AdviseActionEventArgs or a DescriptionLinkEventArgs and pass it to the
 * matching On method of DefaultInstance. That method hands it to every handler subscribed to the
 * event on that same instance. Handlers receive the mediator as sender, so the publisher and
 * listeners never reference each other.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Resources;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.process.ui.teamadvisor.events
{
    public class AdviseActionEventArgs : EventArgs
    {
        public string Data { get; private set; }

        /// <summary>
        /// The setter is public, so a publisher or handler may replace the list the constructor
        /// made.
        /// </summary>
        public List<ActionData> ActionInfo { get; set; } 

        public AdviseActionEventArgs(string data) 
        {
            Data = data;
            // Capacity 1 is only a starting size; the list still grows as actions are added.
            ActionInfo = new List<ActionData>(1);
        }

        public class ActionData
        {
            public string ActionTitle { get; private set; }
            public AdviseAction ActionMethod { get; private set; }

            public ActionData(string actionTitle, AdviseAction action)
            {
                ActionTitle = actionTitle;
                ActionMethod = action;
            }
        }
    }

    public class DescriptionLinkEventArgs : EventArgs
    {
        public string Key { get; private set; }
        public IDictionary<string, string> ArgMap { get; private set; }

        public DescriptionLinkEventArgs(string key, IDictionary<string, string> argMap)
        {
            Key = key;
            // The map is kept by reference, so later changes made by the caller show through to
            // the handlers.
            ArgMap = argMap; 
        }
    }


    public class TeamAdvisorEventMediator
    {

        /// <summary>
        /// The instance is created on the first DefaultInstance read. The constructor is private,
        /// so that getter is the only way to create one.
        /// </summary>
        private static TeamAdvisorEventMediator instance = null;
        private static Object lockInstance = new Object();
        public event EventHandler<AdviseActionEventArgs> NewActionAdvises;
        public event EventHandler<DescriptionLinkEventArgs> DescriptionLinkClick; 

        private TeamAdvisorEventMediator() 
        {
            
        }

        /// <summary>
        /// Locks on every access, so creation and reads are serialized.
        /// </summary>
        public static TeamAdvisorEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new TeamAdvisorEventMediator();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Invokes each handler on its own so an exception from one listener is logged at Warning
        /// and the rest still run.
        /// </summary>
        public void OnNewActionAdvises(AdviseActionEventArgs args)
        {
            // With no subscribers the event is null, so the call does nothing and the args are
            // dropped.
            if (NewActionAdvises != null)
            {
                // The invocation list is a snapshot, so handlers added or removed during dispatch
                // do not affect this call.
                Delegate[] delegates = NewActionAdvises.GetInvocationList();

                foreach (Delegate del in delegates)
                {
                    try
                    {
                        // The array order must match the handler signature (sender, args). An
                        // exception thrown in a handler arrives wrapped in
                        // TargetInvocationException, which the catch below logs.
                        del.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamAdvisorEventMediator::NewActionAdvises: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Same per-handler isolation as OnNewActionAdvises.
        /// </summary>
        public void OnDescriptionLinkClick(DescriptionLinkEventArgs args)
        {
            if (DescriptionLinkClick != null)
            {
                Delegate[] delegates = DescriptionLinkClick.GetInvocationList();

                foreach (Delegate del in delegates)
                {
                    try
                    {
                        // Handlers get the mediator as sender, not the object whose link was
                        // clicked. Listeners must identify the link from Key and ArgMap.
                        del.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamAdvisorEventMediator::OnDescriptionLinkClick: " + e.Message);
                    }
                }
            }
        }
    }
}
