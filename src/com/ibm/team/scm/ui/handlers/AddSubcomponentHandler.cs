/*
 * Lets the user pick components of the same workspace and attach them as subcomponents of one
 * selected hierarchical component, then tells other views that the hierarchy changed.
 * CreateOperation checks that exactly one tree item is selected and that its handle is a
 * HierarchicalComponentWorkingCopy. It then gathers three lists for the picker dialog: the other
 * workspace components sorted by name, the ancestor ids of every occurrence of the selection, and
 * the ids of its current subcomponents. On confirmation it builds an AddSubcomponentOperation.
 * CreateOperation sets the repository and workspace fields and PostRun reads them, so PostRun
 * relies on the CreateOperation call of the same execution.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;

namespace com.ibm.team.scm.ui.handlers
{
    /**
     * This class deals with adding subcomponent to a component.
     */
    public class AddSubcomponentHandler : OperationCommandHandler
    {
        /// <summary>
        /// Set by CreateOperation from the selected component and read by PostRun when it raises
        /// the hierarchy event; null until a hierarchical component has been selected once.
        /// </summary>
        private ITeamRepository repository = null;
        private Workspace workspace = null;

        public AddSubcomponentHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.AddSubcomponent)
        {
        }

        #region implements
        public override string ActionTitle
        {
            get
            {
                return SCMUILibraryResources.ADD_SUBCOMPONENT_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.AddSubcomponent_FailedMessage;
            }
        }

        /// <summary>
        /// Returns null, so nothing runs, when the parameter is not a CustomTreeView, when the
        /// selection count is not one, when the handle is not a HierarchicalComponentWorkingCopy,
        /// when the dialog is not confirmed or when no component was picked.
        /// </summary>
        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            AddSubcomponentOperation op = null;
            Object arg = ea.Parameter;
            if (arg is CustomTreeView)
            {
                CustomTreeView source = arg as CustomTreeView;
                List<Object> selectedNodes = source.GetSelectedItems();

                // Repeats the single-selection rule of EvaluateCanExecute; with zero or several
                // items it only writes a verbose trace and creates nothing.
                if (selectedNodes.Count != 1)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Add Subcomponent command should be enabled for only single selection. Can not proceed with operation.");
                    return null;
                }

                Object selectedNode = selectedNodes[0];
                if (selectedNode is ScmTreeItem)
                {
                    ScmTreeItem selectedTreeNode = selectedNode as ScmTreeItem;
                    if (selectedTreeNode.Handle is HierarchicalComponentWorkingCopy)
                    {
                        HierarchicalComponentWorkingCopy selectedHCWC = selectedTreeNode.Handle as HierarchicalComponentWorkingCopy;
                        // store dto as instance variable
                        repository = selectedHCWC.Repository;
                        // The component's Parent is kept as the workspace that both the operation
                        // and the later change event refer to.
                        workspace = selectedHCWC.Parent;

                        // we need to find all the HCWC that need to be shown in the dialog.
                        List<ComponentWorkingCopy> allComponents = FindAllComponents(selectedTreeNode);

                        // find all ancestors of the component to remove components that would create loops
                        List<string> ancestors = FindAncestorNodes(selectedTreeNode, selectedHCWC);

                        // find all current subcomponents to determine what to filter out from list
                        List<string> subcomponents = FindSubcomponents(selectedHCWC);

                        // The candidates are working copies, but ancestors and subcomponents are
                        // plain item-id strings.
                        AddSubcomponentDialog dialog = new AddSubcomponentDialog(selectedHCWC, allComponents, ancestors, subcomponents);

                        dialog.Initialize();
                        // Blocks until the dialog closes, so DialogResult and SelectedComponents
                        // below hold the user's final choice.
                        dialog.ShowModalDialog();

                        // DialogResult is a nullable bool; GetValueOrDefault turns null into
                        // false, so only an explicit true confirmation goes on.
                        if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                        {
                            // did the user select anything?
                            if (null != dialog.SelectedComponents && dialog.SelectedComponents.Count > 0)
                            {
                                List<ComponentWorkingCopy> componentsToAdd = dialog.SelectedComponents;

                                // Takes the same repository and workspace fields that PostRun
                                // later passes to the event mediator.
                                op = new AddSubcomponentOperation(repository, workspace, selectedHCWC, componentsToAdd);
                            }
                        }
                    }
                }
            }
            return op;
        }

        #endregion

        /// <summary>
        /// Raises the event only when the run neither failed nor was cancelled and the operation is
        /// an AddSubcomponentOperation; its Result list of hierarchical components goes to
        /// listeners. Returns true in every case.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (!exceptionOrCancelled && operation is AddSubcomponentOperation)
            {
                AddSubcomponentOperation op = operation as AddSubcomponentOperation;
                List<IHierarchicalComponentWorkingCopy> hcwcs = op.Result;
                // raise event to update views
                ScmEventMediator.DefaultInstance.OnComponentHierarchyChanged(this,this.repository, this.workspace, hcwcs);
            }

            return true;
        }

        /// <summary>
        /// Enables the command for a CustomTreeView parameter with exactly one selected item; the
        /// item's type is not checked here, which is why CreateOperation checks it again.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            Object arg = args.Parameter;
            if (arg is CustomTreeView)
            {
                CustomTreeView source = arg as CustomTreeView;
                List<Object> selectedNodes = source.GetSelectedItems();
                return selectedNodes.Count == 1;
            }
            return false;
        }

        #region private utils

        /**
         * Returns all components of the workspace except the given one, sorted by name
         */
        private List<ComponentWorkingCopy> FindAllComponents(ScmTreeItem componentNode)
        {
            // Walks up to the enclosing workspace node; if there is none, or its handle is not a
            // WorkspaceWorkingCopy, the list stays empty.
            ScmTreeItem wsNode = componentNode.FindParentOfType(ScmTreeItemType.WORKSPACE);
            List<ComponentWorkingCopy> allComponents = new List<ComponentWorkingCopy>();

            if (wsNode != null && wsNode.Handle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy wsWC = wsNode.Handle as WorkspaceWorkingCopy;

                // Reads the registry's cached component list for the workspace.
                allComponents.AddRange(WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspaceFromCache(wsWC));
            }

            ComponentWorkingCopy currentComponent = componentNode.Handle as ComponentWorkingCopy;

            // Compares by ItemId, so the cached entry for the selected component is found even
            // when it is a different object from the node's handle.
            ComponentWorkingCopy selfReference = FindMatchingComponentInList(allComponents, currentComponent);

            if (allComponents.Count > 0 && selfReference != null)
            {
                allComponents.Remove(selfReference);
            }

            // Ordinal order compares character codes and is case-sensitive, e.g. "Zeta" sorts
            // before "alpha".
            allComponents.Sort(
                delegate(ComponentWorkingCopy comp1, ComponentWorkingCopy comp2)
                {
                    return String.Compare(comp1.Name, comp2.Name, StringComparison.Ordinal);
                }
            );

            return allComponents;
        }

        /**
         * Finds the list of all ancestor nodes in the workspace of the selected HCWC
         */
        private List<string> FindAncestorNodes(ScmTreeItem componentNode, HierarchicalComponentWorkingCopy component)
        {
            List<string> ancestors = new List<string>();
            // Without a workspace node the method returns an empty ancestor list.
            ScmTreeItem wsNode = componentNode.FindParentOfType(ScmTreeItemType.WORKSPACE);
            if (wsNode != null)
            {
                WorkspaceWorkingCopy wsWC = wsNode.Handle as WorkspaceWorkingCopy;

                // we want to use the cached version. if there is a stale component hierarchies, 
                // the worst case scenario is that this may be adding an ancestor-descendant relationship.
                List<IHierarchicalComponentWorkingCopy> compsInWsc =
                    WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForWorkspace(wsWC, false,
                                                                                            new NullProgressMonitor());
                if (null != compsInWsc)
                {
                    // find all occurrences
                    List<IHierarchicalComponentWorkingCopy> occurrences =
                        SubcomponentsUtil.FindAllOccurencesOfSubcomponent(compsInWsc, component);

                  
                    // Builds the union of all AncestorPath entries, keeping each id once in
                    // first-seen order; e.g. paths [A, B] and [A, C] give [A, B, C]. Null paths
                    // are skipped.
                    foreach (IHierarchicalComponentWorkingCopy hcwc in occurrences)
                    {
                        string[] ancestorNodes = hcwc.AncestorPath;
                        if (null != ancestorNodes)
                        {
                            foreach (string ancestorNode in ancestorNodes)
                            {
                                if (!ancestors.Contains(ancestorNode))
                                {
                                    ancestors.Add(ancestorNode);
                                }
                            }
                        }
                    }
                }
            }
            return ancestors;
        }

        /**
         * Returns the item ids of the direct subcomponents of the given HCWC
         */
        private List<string> FindSubcomponents(HierarchicalComponentWorkingCopy component)
        {
            // Sizes the list to the subcomponent count; a null Subcomponents collection gives an
            // empty list.
            int subsCount = component.Subcomponents != null ? component.Subcomponents.Count : 0;
            List<string> subcomponents = new List<string>(subsCount);

            if (component.Subcomponents != null)
            {
                foreach (IHierarchicalComponentWorkingCopy subcomponent in component.Subcomponents)
                {
                    // Entries of other IHierarchicalComponentWorkingCopy types are skipped, so the
                    // list can be shorter than its capacity.
                    if (subcomponent is HierarchicalComponentWorkingCopy)
                    {
                        subcomponents.Add((subcomponent as HierarchicalComponentWorkingCopy).ItemId);
                    }
                }
            }

            return subcomponents;
        }

        /// <summary>
        /// Linear search returning the first entry whose ItemId equals that of toMatch, or null for
        /// a null or empty list; toMatch is dereferenced for each entry, so it must not be null
        /// when the list has items.
        /// </summary>
        private ComponentWorkingCopy FindMatchingComponentInList(IList<ComponentWorkingCopy> list, ComponentWorkingCopy toMatch)
        {
            if (null != list && list.Count > 0)
            {
                foreach (ComponentWorkingCopy c in list)
                {
                    if (c.ItemId.Equals(toMatch.ItemId))
                    {
                        return c;
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
