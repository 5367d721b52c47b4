/*
 * Loads a tree node's children lazily. When a node's only child is an
 * UnresolvedChildrenPlaceholderItem, that child is swapped for a PendingChildrenTreeItem and an
 * OperationRunner runs every children provider in the background. ComputationCompleted then
 * replaces that single child with the results, a cancelled placeholder, or an error placeholder.
 * TreeNodeProgressViewer writes the percentage into the pending node and links its cancel handler
 * to the node. Double-clicking the pending node cancels the load, and double-clicking an error
 * node opens a dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui
{
	
	public class PendingChildrenComputer
	{

		/// <summary>
		/// RaiseChildrenComputation calls every provider through DynamicInvoke with exactly these
		/// two arguments, so providers must match this shape.
		/// </summary>
		public delegate List<TreeItem> GetChildrenInBackground(TreeItem parent, IProgressMonitor monitor);

		/// <summary>
		/// Raised with the parent as sender, and only after a load that was neither cancelled nor
		/// failed.
		/// </summary>
		public event EventHandler ChildrenAdded;

		public event GetChildrenInBackground ChildrenProviders;

		private readonly Dispatcher dispatcher;

		/// <summary>
		/// Stands in as the parent's only child while loading and keeps the replaced placeholder so
		/// that placeholder's providers can still be collected.
		/// </summary>
		public class PendingChildrenTreeItem : TreeItem
		{
			public event EventHandler CancelHandler;

			public PendingChildrenTreeItem(TreeItem parent)
				: base(UiUtilsResources.PendingChildrenComputer_pending_node_label, null, parent)
			{}

			public UnresolvedChildrenPlaceholderItem UnresolvedChildrenPlaceholderNode;

			/// <summary>
			/// CancelHandler is the runner's handler, attached in TreeNodeProgressViewer.Show.
			/// </summary>
			public void Cancel()
			{
				if (CancelHandler != null)
				{
					CancelHandler(this, null);
				}
			}
		}

		public PendingChildrenComputer(Dispatcher dispatcher)
		{
			this.dispatcher = dispatcher;
		}

		public static bool HasUnresolvedChildren(TreeItem parent)
		{
			return (getUnresolvedChildrenPlaceholderItem(parent) != null);
		}

		public static bool HasPendingChildren(TreeItem parent)
		{
			return (getPendingChildrenTreeItem(parent) != null);
		}

		/// <summary>
		/// Matches only a sole child: a parent holding a placeholder plus any other child returns
		/// null.
		/// </summary>
		public static UnresolvedChildrenPlaceholderItem getUnresolvedChildrenPlaceholderItem(TreeItem parent)
		{
			if (parent.Count == 1)
			{
				return parent[0] as UnresolvedChildrenPlaceholderItem;
			}
			return null;
		}

		public static PendingChildrenTreeItem getPendingChildrenTreeItem(TreeItem parent)
		{
			if (parent.Count == 1)
			{
				return parent[0] as PendingChildrenTreeItem;
			}
			return null;
		}

		public void OnNodeExpanded(object sender, RoutedEventArgs e)
		{
			// These casts throw if the expanded element is not a TreeViewItem whose Header is a
			// TreeItem.
			TreeViewItem originalSource = (TreeViewItem)e.OriginalSource;
			TreeItem item = (TreeItem)originalSource.Header;
			if (item != null)
			{
				StartPendingChildrenComputation(item);
			}
		}

		/// <summary>
		/// childrenLoaded, when given, is called with the parent once its children are in.
		/// </summary>
		public void StartPendingChildrenComputation(TreeItem parent, Action<TreeItem> childrenLoaded = null)
		{
			UnresolvedChildrenPlaceholderItem unresolvedChildrenPlaceholderItem = getUnresolvedChildrenPlaceholderItem(parent);
			if (unresolvedChildrenPlaceholderItem != null)
			{
				PendingChildrenTreeItem pendingChildrenTreeItem = new PendingChildrenTreeItem(parent);
				pendingChildrenTreeItem.UnresolvedChildrenPlaceholderNode = unresolvedChildrenPlaceholderItem;
				// Swapping the placeholder out before the run starts means a repeated expansion
				// finds the pending node instead, so no second load begins.
				parent[0] = pendingChildrenTreeItem;

				IProgressViewer viewer = new TreeNodeProgressViewer(dispatcher, pendingChildrenTreeItem);

				OperationRunner<TreeItem, List<TreeItem>> runner = new OperationRunner<TreeItem, List<TreeItem>>(viewer);
				runner.Run(ComputeChildrenInBackground, parent, (item, result, isCanceled, exception) =>
				{
					ComputationCompleted(item, result, isCanceled, exception);
					// childrenLoaded is skipped on cancel or error.
					if (childrenLoaded != null && !isCanceled && exception == null) childrenLoaded(item);
				});
			}
		}

		private List<TreeItem> ComputeChildrenInBackground(TreeItem parent, IProgressMonitor monitor)
		{
			List<Delegate> delegates = new List<Delegate>();

			//Callable directly in this class
			if (ChildrenProviders != null)
			{
				delegates.AddRange(ChildrenProviders.GetInvocationList());
			}

			//Hack for getting ci Providers
			PendingChildrenTreeItem pendingChildrenTreeItem = getPendingChildrenTreeItem(parent);
			if (pendingChildrenTreeItem != null && pendingChildrenTreeItem.UnresolvedChildrenPlaceholderNode != null)
			{
				pendingChildrenTreeItem.UnresolvedChildrenPlaceholderNode.AddChildrenProviderDelegates(delegates);
			}

			if (delegates.Count > 0)
			{
				return RaiseChildrenComputation(delegates.ToArray(), parent, monitor);
			}

			// With no providers the monitor is finished and an empty list is returned, so the
			// parent ends up with no children.
			ProgressMonitorUtil.Done(monitor);
			return new List<TreeItem>();
		}

		public static List<TreeItem> RaiseChildrenComputation(Delegate[] delegates, TreeItem parent, IProgressMonitor monitor)
		{
			List<TreeItem> children = new List<TreeItem>();

			// One unit per provider, each given its own one-unit sub-monitor: with 4 providers,
			// each finished provider adds 25%.
			monitor = ProgressMonitorUtil.BeginWork(monitor, UiUtilsResources.PendingChildrenComputer_operation_description, delegates.Length);

			Exception exception = null;
			foreach (Delegate deleg in delegates)
			{
				try
				{
					// Results that are not a List<TreeItem> are ignored, and DynamicInvoke wraps
					// provider exceptions in TargetInvocationException, hence the unwrapping
					// below.
					List<TreeItem> newChildren = deleg.DynamicInvoke(new object[] { parent, new SubProgressMonitor(monitor, 1) }) as List<TreeItem>;
					if (newChildren != null)
					{
						children.AddRange(newChildren);
					}

					// Checked between providers, so a cancel request stops the remaining providers
					// from running.
					ProgressMonitorUtil.CheckCancel(monitor);
				}
				catch (Exception e)
				{
					Exception cause = e;
					if (cause is TargetInvocationException)
					{
						cause = cause.InnerException;
					}
					// rethrow if cancelling:
					if (cause is OperationCanceledException)
					{
						// Rethrows the caught exception, possibly still wrapped, and skips
						// monitor.Done.
						throw;
					}
					// Only the last failure is kept. It is thrown only when no provider returned
					// children: if one provider fails and another returns 3 items, the 3 items are
					// shown and the failure is only traced.
					exception = cause;
					RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception thrown in ChildrenProviders: {0}", cause));
				}
			}
			monitor.Done();
			if (children.Count == 0 && exception != null)
			{
				throw exception;
			}
			return children;
		}

		private void ComputationCompleted(TreeItem parent, List<TreeItem> result, bool isCanceled, Exception exception)
		{
			if (isCanceled)
			{
				//replace with placeholder
				UnresolvedChildrenPlaceholderItem unresolvedChildrenPlaceholderItem = new UnresolvedChildrenPlaceholderItem(parent, UiUtilsResources.PendingChildrenComputer_cancelled_node_label);
				parent[0] = unresolvedChildrenPlaceholderItem;
				return;
			}
			if (exception != null)
			{
				// The error node keeps the exception for the dialog that OnMouseDoubleClick opens.
				ExceptionPlaceholderItem exceptionNode = new ExceptionPlaceholderItem(parent, UiUtilsResources.PendingChildrenComputer_error_node_label, exception);
				parent[0] = exceptionNode;
				RTCTrace.Msg(TraceLevel.Warning, string.Format("Problem while fetching children of {0}: {1}", parent.Name, exception));
			}
			else
			{
				//remove the pending node, add the results
				parent.Clear();

				foreach (TreeItem child in result)
				{
					parent.Add(child);
				}
				if (ChildrenAdded != null)
				{
					ChildrenAdded(parent, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Only acts when the sender is a TreeView, working on its current selection.
		/// </summary>
		public static void OnMouseDoubleClick(object sender, EventArgs e)
		{
			if (sender is TreeView)
			{
				TreeView tree = (TreeView)sender;
				object selectedItem = tree.SelectedItem;
				if (selectedItem is PendingChildrenTreeItem)
				{
					((PendingChildrenTreeItem)selectedItem).Cancel();
				}

				if (selectedItem is ExceptionPlaceholderItem)
				{
					ExceptionPlaceholderItem errorBaseItem = (ExceptionPlaceholderItem)selectedItem;
					ErrorInformationDialog errorInformationDialog = new ErrorInformationDialog(Window.GetWindow(tree), new Status(Severity.ERROR, errorBaseItem.Name, errorBaseItem.Exception));
					WPFUtil.ShowModalDialog(errorInformationDialog);
				}
			}
		}

		/// <summary>
		/// Start, Finish and ShowUnhandledException do nothing, so progress appears only through
		/// the pending node's Name.
		/// </summary>
		public class TreeNodeProgressViewer : IProgressViewer
		{
			private readonly Dispatcher dispatcher;

			private readonly PendingChildrenTreeItem item;

			private double progressPercentage;

			private bool updatePending;

			private readonly object updateLock = new object();

			public TreeNodeProgressViewer(Dispatcher dispatcher, PendingChildrenTreeItem item)
			{
				this.dispatcher = dispatcher;
				this.item = item;
			}

			public void Show(bool blocking, EventHandler cancelHandler)
			{
				if (cancelHandler != null)
				{
					item.CancelHandler += cancelHandler;
				}
			}

			public void Start()
			{
			}

			public void ProgressChanged(double progress, String task, String subTask)
			{
				lock (updateLock)
				{
					progressPercentage = progress;
					// At most one update is queued at a time, and progress of 0 or less queues
					// nothing. If 10, 20 and 30 arrive before the dispatcher runs, a single update
					// shows 30.
					if (!updatePending && progress > 0)
					{
						dispatcher.BeginInvoke(DispatcherPriority.DataBind, new ThreadStart(UpdateStatusMessage));
						updatePending = true;
					}
				}
			}

			private void UpdateStatusMessage()
			{
				lock (updateLock)
				{
					// The int cast truncates, so 42.9 is shown as 42.
					item.Name = string.Format(UiUtilsResources.PendingChildrenComputer_pending_with_percent_node_label, (int)progressPercentage);
					updatePending = false;
				}
			}

			public void Finish(bool cancelled)
			{
			}

			public void ShowUnhandledException(String exceptionMessage, Exception e)
			{
			}
		}
	}
}
