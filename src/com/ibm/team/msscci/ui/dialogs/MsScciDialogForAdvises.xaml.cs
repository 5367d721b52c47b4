/*
 * Modal window that reports problems from one or more operations and lets the user open the
 * pending changes view, retry, or close. ShowAdvises builds a FlowDocument with a bold title for
 * each operation, followed by a bulleted list of that operation's sub-operation messages. It ends
 * the document with instructions and shows the window modally. The retry choice is reported
 * through both IsRetrySelected and the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.ui.dialogs
{
	/// <summary>
	/// Dialog that lists operation problems and offers follow-up actions.
	/// </summary>
	public partial class MsScciDialogForAdvises : RTCWindow
	{
		public bool IsRetrySelected { get; private set; }

		private string sandboxPath;

		public MsScciDialogForAdvises(DependencyObject parent, string title)
		{
			InitializeComponent();

			Title = title;

			IsRetrySelected = false;

			openPCView.Inlines.Add(JazzScmScciResourcesUtil.OpenPendingChangesView);
			openWorkItemsTextBlock.Visibility = Visibility.Collapsed;
			openWorkItems.IsEnabled = false;
			retryOperationTextBlock.Visibility = Visibility.Collapsed;
			retryOperation.IsEnabled = false;
			closeDialog.Inlines.Add(JazzScmScciResourcesUtil.Close);

			WPFUtil.ParentToWin32Window(parent, this);
		}

		/// <summary>
		/// Show advises.
		/// </summary>
		/// <param name="operationData"></param>
		public bool? ShowAdvises(string sandboxPath, OperationData[] operationData)
		{
			// Stored for OpenPcViewClick, which can run while the dialog is still open.
			this.sandboxPath = sandboxPath;

			FlowDocument doc = new FlowDocument();

			try
			{
				// With null data the viewer gets no document, yet the dialog is still shown.
				if (operationData != null)
				{
					foreach (OperationData opData in operationData)
					{
						// Problem (title)

						Paragraph paragraph = new Paragraph();
						Bold run = new Bold();
						run.Inlines.Add(new Run(String.Format(JazzScmScciResourcesUtil.TeamAdviewErrorTitle, opData.OperationTitle) ));
						paragraph.Inlines.Add(run);

						doc.Blocks.Add(paragraph);

						// messages
						AddMessages(opData.SubOperations, doc);
					}

					{
						// Instructions

						Paragraph paragraph = new Paragraph();
						paragraph.Inlines.Add(new Run(JazzScmScciResourcesUtil.TeamAdviseErrorOpenPc));

						doc.Blocks.Add(paragraph);

						// The document is attached only after all blocks are added. If building
						// throws, the exception is traced and the dialog is shown with whatever
						// the viewer already held.
						messageDetails.Document = doc;
					}
				}
			}
			catch (Exception ex)
			{
				RTCTrace.Exception(ex);
			}

			return WPFUtil.ShowModalDialog(this);
		}

		private static void AddMessages(IEnumerable<SubOperationData> operationData, FlowDocument fDoc)
		{
			List list = new List();

			foreach (SubOperationData sop in operationData)
			{
				ListItem lic = new ListItem();

				Paragraph paragraph = new Paragraph();
				// Each sub-operation becomes one item: its message, a space-colon-space separator,
				// then its problem text.
				paragraph.Inlines.Add(new Run(sop.Message + " : " + sop.Problem));
				lic.Blocks.Add(paragraph);

				list.ListItems.Add(lic);
			}

			fDoc.Blocks.Add(list);
		}

		private void OpenWorkItemsClick(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Retry is separated from Open Workitems.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RetryOperationClick(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult to true makes ShowAdvises return true, and callers tell a retry
			// apart through IsRetrySelected.
			IsRetrySelected = true;
			this.DialogResult = true;
			this.Close();
		}

		private void CloseDialogClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void OpenPcViewClick(object sender, RoutedEventArgs e)
		{
			// Opens the view without closing the dialog.
			MsScciPcViewer.Instance.ShowPendingChangesView(sandboxPath, false);
		}
	}
}
