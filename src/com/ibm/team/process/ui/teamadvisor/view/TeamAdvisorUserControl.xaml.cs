namespace com.ibm.team.process.ui.teamadvisor.view
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using com.ibm.team.foundation.core.data;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.process.ui.teamadvisor.data;
    using com.ibm.team.process.ui.teamadvisor.events;
    using com.ibm.team.process.ui.teamadvisor.resources;
    using com.ibm.team.process.ui.teamadvisor.util;
    using com.ibm.team.process.ui.teamadvisor.wrapper;
    using com.ibm.team.RTC.NET.diagnostic;
    using System.Text;
    using System.IO;

    /// <summary>
    /// UserControl for TeamAdvisor View.
    /// </summary>
    public partial class TeamAdvisorUserControl : UserControl
    {
        // data model for TreeView which is created from AdviseDataModel.
        private TeamAdviceTreeItem ViewDataContext
        {
            get;
            set;
        }

        // Lock object for updating/cleaning UI
        private readonly Object dataLock = new object();

        /// <summary>
        /// Constructor for TeamAdvisorView
        /// </summary>
        public TeamAdvisorUserControl()
        {
            InitializeComponent();
            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            this.Button_RemoveAll.ToolTip = TeamAdvisorResources.RemoveAllBtnToolTip;

            // The tree binds to this single root item, so the view is refreshed by changing its
            // children rather than replacing the context.
            this.ViewDataContext = new TeamAdviceTreeItem();
            this.advisorTreeView.DataContext = this.ViewDataContext;
            // A class handler on the routed SelectedEvent catches selection of any item at any
            // depth, including selections set from code through the Selected binding.
            this.advisorTreeView.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnItemSelected));
        }

        /// <summary>
        /// Clears the view
        /// </summary>
        public void ClearView()
        {
            lock (this.dataLock)
            {
                // Clearing the root empties the tree through the ItemsSource binding; the details
                // pane is reset separately so it never shows advice for a removed item.
                this.ViewDataContext.Clear();
                if (this.detailedMessageBox.Document != null)
                {
                    this.detailedMessageBox.Document = new FlowDocument();
                }
            }
        }

        /// <summary>
        /// Refresh the View
        /// </summary>
        public void UpdateView()
        {
            // ClearView takes the same lock, so it runs before this method locks; the lock is
            // re-entrant on one thread, so the two steps cannot deadlock, but another thread may
            // slip in between them.
            ClearView();
            lock (this.dataLock)
            {
                // Rebuilds the whole tree from the shared model each time; nothing is merged with
                // the previous contents.
                foreach (OperationData opdata in AdviseDataModel.DefaultInstance.GetData())
                {
                    TeamAdviceTreeItem opItem = TeamAdviceTreeItem.CreateTreeItem(opdata);
                    this.ViewDataContext.Add(opItem);
                    // Selects and expands the first child of each operation, so when several
                    // operations exist, the pane ends up showing the first child of the last one
                    // added.
                    if (opItem.Count > 0)
                    {
                        TeamAdviceTreeItem adItem = opItem[0];
                        if (adItem != null)
                        {
                            adItem.Selected = true;
                            adItem.Expanded = true;
                            // Called directly as well, because the selected handler only fires
                            // once the item container exists and may not fire for items just
                            // added.
                            this.SetMessageboxContentx(adItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the message contents.
        /// </summary>
        /// <param name="item">The item.</param>
        private void SetMessageboxContentx(TeamAdviceTreeItem item)
        {
            if (item != null)
            {
                lock (this.dataLock)
                {
                    // May assign null when the handle is neither operation nor sub-operation data,
                    // which leaves the pane empty.
                    this.detailedMessageBox.Document = TeamAdvisorUserControl.CreateMessageContents(item.Handle);
                }
            }
        }

        /// <summary>
        /// Creates the message contents.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>FlowDocument</returns>
        private static FlowDocument CreateMessageContents(Object data)
        {
            if (data is OperationData)
            {
                return TeamAdvisorUserControl.CreateOperationMessage(data as OperationData);
            }
            else if (data is SubOperationData)
            {
                return TeamAdvisorUserControl.CreateAdviseMessage(data as SubOperationData);
            }
            return null;
        }

        /// <summary>
        /// Creates the operation message.
        /// </summary>
        /// <param name="operationData">The operation data.</param>
        /// <returns>FlowDocument</returns>
        private static FlowDocument CreateOperationMessage(OperationData operationData)
        {
            FlowDocument mcFlowDoc = new FlowDocument();

            Paragraph operationParagraph = new Paragraph();
            operationParagraph.Inlines.Add(new Bold(new Run(TeamAdvisorResources.StateTitle)));
            operationParagraph.Inlines.Add(new LineBreak());

            String stateFailedMessage;
            // The heading is picked by severity: any ERROR sub-operation yields the failed text,
            // otherwise the warnings text. A null or empty sub-operation list counts as no errors.
            if (TeamAdvisorUserControl.HasErrors(operationData.SubOperations))
            {
                // The multiple-errors text gets the count of all sub-operations, warnings
                // included; for example 3 sub-operations with one error give a count of 3.
                stateFailedMessage = operationData.SubOperations.Length > 1
                                         ? String.Format(
                                               TeamAdvisorResources.StateFailedMessageMutipleErrors,
                                               operationData.OperationTitle,
                                               operationData.SubOperations.Length)
                                         : String.Format(
                                               TeamAdvisorResources.StateFailedMessageSingleError,
                                               operationData.OperationTitle);
            }
            else
            {
                stateFailedMessage = String.Format(
                    TeamAdvisorResources.OperationWithWarnings,
                    operationData.OperationTitle);
            }

            operationParagraph.Inlines.Add(new Run(stateFailedMessage));
            operationParagraph.Inlines.Add(new LineBreak());

            mcFlowDoc.Blocks.Add(operationParagraph);

            return mcFlowDoc;
        }

        /// <summary>
        /// Determines whether there are errors in the suboperation data.
        /// </summary>
        /// <param name="subOperationData">The sub operation data.</param>
        /// <returns>
        /// 	<c>true</c> if the specified sub operation data has errors; otherwise, <c>false</c>.
        /// </returns>
        private static bool HasErrors(SubOperationData[] subOperationData)
        {
            if (subOperationData != null)
            {
                foreach (SubOperationData subOp in subOperationData)
                {
                    if (subOp.Severity == Severity.ERROR)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the advise message.
        /// </summary>
        /// <param name="subOperationData">The sub operation data.</param>
        /// <returns>FlowDocument</returns>
        private static FlowDocument CreateAdviseMessage(SubOperationData subOperationData)
        {
            FlowDocument mcFlowDoc = new FlowDocument();

            // The description goes in first, because ParseAndAddDescription loads into the whole
            // document range and puts its title before the first block.
            TeamAdvisorUserControl.ParseAndAddDescription(mcFlowDoc, subOperationData.Data);

            Paragraph adviceParagraph = new Paragraph();
            // Matches the line height forced on the description blocks, so the sections share the
            // same spacing.
            adviceParagraph.LineHeight = 15;

            if (!String.IsNullOrEmpty(subOperationData.Problem))
            {
                adviceParagraph.Inlines.Add(new Bold(new Run(TeamAdvisorResources.ProblemTitle)));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new Run(subOperationData.Problem));
                adviceParagraph.Inlines.Add(new LineBreak());
            }

            if (!String.IsNullOrEmpty(subOperationData.Reason))
            {
                adviceParagraph.Inlines.Add(new Bold(new Run(TeamAdvisorResources.ReasonTitle)));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new Run(subOperationData.Reason));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new LineBreak());
            }

            if (!String.IsNullOrEmpty(subOperationData.Action))
            {
                adviceParagraph.Inlines.Add(new Bold(new Run(TeamAdvisorResources.ActionTitle)));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new Run(subOperationData.Action));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new LineBreak());
            }

            if (!String.IsNullOrEmpty(subOperationData.ID))
            {
                adviceParagraph.Inlines.Add(new Bold(new Run(TeamAdvisorResources.IdTitle)));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new Run(subOperationData.ID));
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new LineBreak());
            }

            // MUST fire events here to get the actions
            AdviseActionEventArgs actionContribution = TeamAdvisorUserControl.AdviseActionContributions(subOperationData);

            if (actionContribution != null && actionContribution.ActionInfo != null && actionContribution.ActionInfo.Count > 0)
            {
                adviceParagraph.Inlines.Add(new Bold(new Run(TeamAdvisorResources.Actions)));
                adviceParagraph.Inlines.Add(new LineBreak());

                foreach (AdviseActionEventArgs.ActionData action in actionContribution.ActionInfo)
                {
                    // Each link carries the repository URL, the advice data and the contributed
                    // method, so a click can run the action without looking up the selection
                    // again.
                    AdviseActionLink adviceActionLink = new AdviseActionLink(
                        new Run(action.ActionTitle),
                        subOperationData.RepositoryURL,
                        actionContribution.Data,
                        action.ActionMethod);

                    Image actionImage = ImageUtil.GetImage(ImageUtil.ACTION_HINT);
                    actionImage.Height = actionImage.Width = 16;
                    adviceParagraph.Inlines.Add(actionImage);
                    adviceParagraph.Inlines.Add(adviceActionLink);
                    adviceParagraph.Inlines.Add(new LineBreak());
                }
                adviceParagraph.Inlines.Add(new LineBreak());
                adviceParagraph.Inlines.Add(new LineBreak());
            }

            mcFlowDoc.Blocks.Add(adviceParagraph);

            return mcFlowDoc;
        }

        /// <summary>
        /// Parses the data for the description and adds it to the flow document.
        /// </summary>
        /// <param name="mcFlowDoc">The mc flow doc.</param>
        /// <param name="xmlData">The XML data.</param>
        private static void ParseAndAddDescription(FlowDocument mcFlowDoc, string xmlData)
        {
            // parse to get description
            string adviceDecs = Aml2FlowDoc.ConvertAml2Xaml(RSFParser.GetDescription(xmlData));

            // A missing or empty description adds nothing, and the document then starts with the
            // problem section.
            if (!string.IsNullOrEmpty(adviceDecs))
            {
                try
                {
                    TextRange range = new TextRange(mcFlowDoc.ContentStart, mcFlowDoc.ContentEnd);
                    using (MemoryStream mcStream = new MemoryStream(Encoding.UTF8.GetBytes(adviceDecs)))
                    {
                        // Load replaces the range contents, which is why this must run while the
                        // document is still empty.
                        range.Load(mcStream, DataFormats.Xaml);
                    }

                    // Make sure we have the line height
                    mcFlowDoc.Blocks.FirstBlock.LineHeight = 15;

                    // Add the description title
                    Paragraph titlePara = new Paragraph();
                    titlePara.LineHeight = 15;
                    titlePara.Inlines.Add(new Bold(new Run(TeamAdvisorResources.DescriptionTitle)));
                    mcFlowDoc.Blocks.InsertBefore(mcFlowDoc.Blocks.FirstBlock, titlePara);

                    // add a hook on internal links
                    mcFlowDoc.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(HyperlinkInDescriptionClick));
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "error adding description " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Advises the action contributions.
        /// </summary>
        /// <param name="subOperationData">The sub operation data.</param>
        /// <returns>AdviseActionEventArgs</returns>
        private static AdviseActionEventArgs AdviseActionContributions(SubOperationData subOperationData)
        {
            try
            {
                // With no data no event fires, and null is returned so the Actions section is left
                // out.
                if (!string.IsNullOrEmpty(subOperationData.Data))
                {
                    AdviseActionEventArgs aaeArgs = new AdviseActionEventArgs(subOperationData.Data);
                    TeamAdvisorEventMediator.DefaultInstance.OnNewActionAdvises(aaeArgs);
                    return aaeArgs;
                }
            }
            catch (Exception)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error Getting Actions for advice");
            }
            return null;
        }

        /// <summary>
        /// Called when [hyperlink in description click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private static void HyperlinkInDescriptionClick(object sender, RoutedEventArgs args)
        {
            Hyperlink hyperlinkSource = args.Source as Hyperlink;
            if (hyperlinkSource != null && hyperlinkSource.NavigateUri != null
                && !string.IsNullOrEmpty(hyperlinkSource.NavigateUri.OriginalString))
            {
                // The link target is wrapped as a self-closing element so it can be parsed back
                // into an event type and field values.
                string xmlString = string.Format("<{0}/>", hyperlinkSource.NavigateUri.OriginalString);
                string eventType;
                System.Collections.Generic.IDictionary<string, string> fieldData;
                // Links that fail to parse are ignored without any notice.
                if (Aml2FlowDoc.ParseDescriptionString(xmlString, out eventType, out fieldData))
                {
                    DescriptionLinkEventArgs dleArgs = new DescriptionLinkEventArgs(eventType, fieldData);
                    TeamAdvisorEventMediator.DefaultInstance.OnDescriptionLinkClick(dleArgs);
                }
            }
        }

        /// <summary>
        /// Occurs when [context menu opening].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.ContextMenuEventArgs"/> instance containing the event data.</param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement control = sender as FrameworkElement;
            //Set up context menu
            if (control == null)
            {
                return;
            }

            // find the selected handle
            System.Collections.Generic.List<object> selected = this.advisorTreeView.GetSelectedItems();
            // With nothing selected the existing menu is not filled with contributions.
            if (selected.Count == 0)
            {
                return;
            }

            var menu = control.ContextMenu;

            if (menu == null)
            {
                // Created lazily and kept on the control, so later openings reuse the same menu
                // instance.
                menu = new ContextMenu();
                control.ContextMenu = menu;
            }

            // selection of data wrappers
            System.Collections.Generic.List<AdviseDataWrapper> dataWrapper = new System.Collections.Generic.List<AdviseDataWrapper>(selected.Count);
            foreach (object handle in selected)
            {
                var item = handle as TeamAdviceTreeItem;
                // Entries without a handle are skipped, so the contribution may get fewer items
                // than were selected.
                if (item != null && (item.Handle != null))
                {
                    dataWrapper.Add(new AdviseDataWrapper(item.Handle));
                }
            }

            // contribute using selection
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<AdviseDataWrapper>(this, dataWrapper), menu);
        }

        /// <summary>
        /// Key down handler
        /// </summary>
        /// <param name="sender">NA</param>
        /// <param name="e">NA</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Event Handler for OnRemove All.
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">rounted Any event</param>
        private void OnRemoveAll_Button(object sender, RoutedEventArgs e)
        {
            // Clear data model
            AdviseDataModel.DefaultInstance.ClearData();

            // update to remove result.
            this.ClearView();
        }

        /// <summary>
        /// Occurs when [preview mouse right button down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Called when [item selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            // Header holds the bound data item; a non-tree-item header becomes null and leaves the
            // pane as it is.
            this.SetMessageboxContentx(((TreeViewItem)e.OriginalSource).Header as TeamAdviceTreeItem);
        }

        /// <summary>
        /// Mouses the double click.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Called when [click on help button].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.TeamAdvisor);
        }
    }
}
