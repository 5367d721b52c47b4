/*
 * Shows a build result's external links in a tab. The links are loaded off the UI thread and then
 * fed into a URL list control. Initialize marks the header as pending and disables the tab. An
 * OperationRunner then runs a delegate that asks BeData to fetch the link data under FetchLockObj,
 * reporting progress to the status bar. When the fetch succeeds, the completion callback queues
 * work on the tab's Dispatcher: under UpdateLockObj it resets the header, then either passes the
 * links to the list control or hides the tab if no link data came back, and finally re-enables the
 * tab and tells the controller loading is done. A canceled or failed fetch skips that UI step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Threading;
using System.Windows.Threading;

using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui.editors.buildresult
{
	/// <summary>
	/// Interaction logic for externallinkscontribution.xaml
	/// </summary>
	internal partial class ExternalLinksContributionTab : BuildEditorContributionTab
	{
		/// <summary>
		/// Held while a queued UI update runs, so two completions for this tab never apply their
		/// results at the same time.
		/// </summary>
		private Object UpdateLockObj = new Object();
		/// <summary>
		/// Held around the background fetch, so overlapping Initialize calls on this tab run their
		/// fetches one after another.
		/// </summary>
		private Object FetchLockObj = new Object();
		
		private URLListViewControl ctrl;

		public ExternalLinksContributionTab(BuildResultEditorData be_data) : base(BuildUIResources.ExternalLinksTab, be_data) 
		{
			InitializeComponent();
			
			// The list control is created in code and added to the XAML grid;
			// FinishExternalLinksFetch fills it later.
			ctrl = new URLListViewControl();
			Grid_1.Children.Add(ctrl);
		}

		public override void Initialize()
		{
			String HeaderString = BuildUIResources.BuildPending + "..." + BuildUIResources.ExternalLinksTab;
			BeData.GetController().SetTabItemHeader(BuildUIResources.ExternalLinksTab, HeaderString);
			
			DisableTab();
			VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher, BuildUIResources.FetchingLinks);
			OperationRunner<ExternalLinksContributionTab, object> operationRunner = new OperationRunner<ExternalLinksContributionTab, object>(progressViewer);
			operationRunner.Run(
				delegate(ExternalLinksContributionTab tab, IProgressMonitor monitor)
				{
					try
					{
						lock(tab.FetchLockObj)
						{
							ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingLinks, 100);
							
							// All 100 units of work go to the sub-monitor handed to BeData, which
							// also receives the tab's Dispatcher.
							tab.BeData.SetExternalLinksTabData(tab.Dispatcher, new SubProgressMonitor(monitor, 100));
						}
					}
					finally
					{
						monitor.Done();
					}
					
					return null;
				},
				this,
				FinishExternalLinksFetch);
			
		}
		
		private void FinishExternalLinksFetch(ExternalLinksContributionTab tab, object nullObj, bool isCanceled, Exception exception)
		{
			// A canceled or failed fetch returns here, so the tab stays disabled under the pending
			// header and no loading-done event is raised.
			if (isCanceled || exception != null) return;
			if (this.BeData == null || tab == null) return;
			
			tab.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new ThreadStart(
				delegate()
				{
					lock(tab.UpdateLockObj)
					{
						try
						{
							DisableTab();
							_displayTab = true;
							
							BeData.GetController().SetTabItemHeader(BuildUIResources.ExternalLinksTab, BuildUIResources.ExternalLinksTab);
						
							if (this.BeData.ExternalLinkViewObject == null)
							{
								// With no link data the tab is flagged not to display, but the
								// finally block still re-enables it and raises the loading-done
								// event.
								_displayTab = false;
								return;
							}
						
							ctrl.Initialize(this.BeData.ExternalLinkViewObject.Links);
						
							// build may be finished between "updating build status" and "loading external links," so make sure we fix the tab header.
							BeData.GetController().SetTabItemHeader(BuildUIResources.ExternalLinksTab, BuildUIResources.ExternalLinksTab);
						}
						catch (Exception e)
						{
							RTCTrace.Exception(e);
						}
						finally
						{
							// Re-enable the tab
							EnableTab();
							
							//tell the editor that the current tab is done loading
							BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
						}
					}
				}
			));
		}

		public override void Dispose()
		{
			//do nothing
		}

		public override void DisableTab()
		{
			this.IsEnabled = false;
		}

		public override void EnableTab()
		{
			this.IsEnabled = true;
		}
	}
}
