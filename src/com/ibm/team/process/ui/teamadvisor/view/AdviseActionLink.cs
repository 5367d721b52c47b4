/*
 * A WPF hyperlink that, when clicked, calls an AdviseAction delegate with the repository URI and
 * XML data given at construction.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Diagnostics;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamadvisor.view
{
    class AdviseActionLink : Hyperlink
    {
        private readonly string repositoryURI;
        private readonly string xmlData;
        private readonly AdviseAction action;

        // Generic ctor to support this
        public AdviseActionLink(Inline inline, string repositoryURI, string xmlData, AdviseAction action) : base (inline)
        {
            this.repositoryURI = repositoryURI;
            this.xmlData = xmlData;
            this.action = action;
        }

        /// <summary>
        /// A null action makes the click do nothing; any exception from the action is logged at
        /// error level and not rethrown into WPF's click handling.
        /// </summary>
        protected override void OnClick()
        {
            try
            {
                if (this.action != null)
                {
                    action(this.repositoryURI, this.xmlData);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Executing Advice Action " + e);
            }
        }
    }
}
