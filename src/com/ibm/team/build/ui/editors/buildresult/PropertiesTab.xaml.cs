/*
 * Shows a build result's properties in a list view that is bound to BeData's property view object
 * after a background load, and lets the user copy selected rows. Initialize sets a pending header,
 * disables the tab, and passes the static FetchPropertiesTabDataAsync delegate to an
 * OperationRunner. That delegate loads the properties through BeData under FetchLockObj while
 * progress shows on the status bar. When the run is neither canceled nor failed,
 * FinishPropertiesFetch queues a Dispatcher callback. Under UpdateLockObj it restores the header
 * and sets the DataContext, then in its finally block re-enables the tab and signals the
 * controller that loading is done. A Copy context menu built in the constructor turns the
 * selection into text and puts it on the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Threading;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows.Threading;

namespace com.ibm.team.build.ui.editors.buildresult
{
	/// <summary>
	/// Interaction logic for properties.xaml
	/// </summary>
	internal partial class PropertiesTab : BuildEditorContributionTab 
	{
		/// <summary>
		/// Serializes background property fetches for this tab instance.
		/// </summary>
		private Object FetchLockObj = new Object();
		/// <summary>
		/// Serializes the queued UI updates that apply fetched properties.
		/// </summary>
		private Object UpdateLockObj = new Object();
		public PropertiesTab (BuildResultEditorData be_data) : base (BuildUIResources.PropertiesTab, be_data)
		{
			InitializeComponent();
			
			// The constructor replaces any context menu on the list view with one holding a single
			// Copy item.
			ContextMenu cm = this.PropertiesListView.ContextMenu = new ContextMenu();
			MenuItem copy = new MenuItem();
			copy.Header = BuildUIResources.Copy_Menu;
			copy.Click += OnCopyClicked;
			cm.Items.Add(copy);
			
		}

		/// <summary>
		/// Being static, the delegate has no this; the tab arrives as the runner's first argument,
		/// which is why it reads tab.FetchLockObj and tab.BeData.
		/// </summary>
		private static readonly OperationRunner<PropertiesTab, object>.RunWithProgress FetchPropertiesTabDataAsync =
			delegate(PropertiesTab tab, IProgressMonitor monitor)
				{
					try
					{
						lock(tab.FetchLockObj)
						{
							ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingProperties, 100);

							tab.BeData.SetPropertiesTabData(new SubProgressMonitor(monitor, 100));
						}
					}
					finally
					{
						monitor.Done();
					}
					
					return null;
				};
				
		public override void Initialize()
		{
			String HeaderString = BuildUIResources.BuildPending + "..." + BuildUIResources.PropertiesTab;
			BeData.GetController().SetTabItemHeader(BuildUIResources.PropertiesTab, HeaderString);
			
			DisableTab();
			VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher, BuildUIResources.FetchingProperties);
			OperationRunner<PropertiesTab, object> operationRunner = new OperationRunner<PropertiesTab, object>(progressViewer);
			operationRunner.Run(
				FetchPropertiesTabDataAsync,
				this,
				FinishPropertiesFetch);
		}
		
		private void FinishPropertiesFetch(PropertiesTab tab, object nullObj, bool isCanceled, Exception exception)
		{
			// Canceled or failed: nothing is queued, so the tab stays disabled under the pending
			// header and no loading-done event fires.
			if (isCanceled || exception != null) return;
			if (this.BeData == null || tab == null)
			{
				return;
			}
			
			// Queues the UI changes onto the tab's Dispatcher thread at DataBind priority.
			tab.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new ThreadStart(
				delegate()
				{
					lock(tab.UpdateLockObj)
					{
						try
						{
							_displayTab = true;
							
							DisableTab();
							
							BeData.GetController().SetTabItemHeader(BuildUIResources.PropertiesTab, BuildUIResources.PropertiesTab);
							
							// Setting the DataContext is what fills the list; the bindings read
							// the property view object BeData loaded in the fetch.
							this.DataContext = this.BeData.BuildResultPropertyViewObj;
						}
						catch (Exception e)
						{
							RTCTrace.Exception(e);
						}
						finally
						{
							EnableTab();
							
							//tell the editor that the current tab is done loading
							BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
						}
					}
				}
			));
		}

		/// <summary>
		/// Handle the Copy context menu item.
		/// </summary>
		public void OnCopyClicked(Object e, RoutedEventArgs evt)
		{
			try
			{
				if (evt.Source == null)
				{
					return;
				}
				
				// Only null is rejected; an empty, non-null selection is still passed on to
				// getCopyStrings.
				if (this.PropertiesListView.SelectedItems == null)
				{
					return;
				}
				
				// Get a string represenation of the selected items.
				String data = BuildPropertyViewObject.getCopyStrings(this.PropertiesListView.SelectedItems);
				
				// Copy the selected content to the clipboard.
				com.ibm.team.foundation.ui.util.ClipboardUtils.CopyToClipboardAsText(data);
			}
			catch (Exception exc)
			{
				RTCTrace.Exception(exc);
			}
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
