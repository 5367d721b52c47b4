using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.core.events;
using System;
using com.ibm.team.foundation.core.data;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.view;

namespace com.ibm.team.process.ui.teamadvisor
{
    /// <summary>
    /// The api class for the process advisor that supports the team explorer
    /// </summary>
    public class ProcessAdvisor
    {
        /// <summary>
        /// Guards lazy creation so that only one instance subscribes to advice events.
        /// </summary>
        private static readonly object object_lock = new object();
        private static ProcessAdvisor instance;
        private readonly ITeamAdvisor teamAdvisor;

        private ProcessAdvisor()
        {
            // get the service from the shell
            teamAdvisor = Package.GetGlobalService(typeof(STeamAdvisor)) as ITeamAdvisor;

            // phase III - subscription to foundation for advise events
            CoreEventsMediator.DefaultInstance.NewOperationAdvice += NewOperationAdvice;
        }
        /// <summary>
        /// Each advice event replaces the whole view with its operations. An event with null
        /// advices leaves the view unchanged.
        /// </summary>
        private static void NewOperationAdvice(Object sender, AdviseEventArgs e)
        {
            // not checking for implementation here - any operation data subscriber can broadcast..
            if (e != null && e.Advises != null)
            {
                // clear the view for now
                DefaultInstance.ClearView();

                // for each request.. add to the view
                foreach (OperationData d in e.Advises)
                {
                    DefaultInstance.AddOperation(d);
                }
            }
        }

        public static ProcessAdvisor DefaultInstance
        {
            get
            {
                lock (object_lock)
                {
                    if (instance == null)
                        instance = new ProcessAdvisor();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Throws if the team advisor service was not available from the shell when the instance
        /// was created.
        /// </summary>
        public TeamAdvisorToolWindow GetToolWindow()
        {
            return teamAdvisor.GetToolWindow();
        }

        public void ClearView()
        {
            // remove all operations in the data model - this will trigger a view update.
            AdviseDataModel.DefaultInstance.ClearData();
        }

        public void AddOperation(OperationData operationData)
        {
            AdviseDataModel.DefaultInstance.AddItem(operationData);
            // The view is refreshed after each single add, so n operations cause n refreshes.
            TeamAdvisorUserControl view = GetView();
            if (view != null) view.UpdateView();
        }

        private TeamAdvisorUserControl GetView()
        {
            return teamAdvisor.GetToolWindow().GetTeamAdvisorView();
        }
    }
}
