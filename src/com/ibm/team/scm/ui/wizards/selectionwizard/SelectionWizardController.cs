/*
 * Drives a multi-page wizard that picks components, a baseline or a snapshot to add to or replace
 * in a workspace or stream, and prepares the lists that the later operation consumes.
 * CreateNextPage chooses the next page from flags on the shared SelectionWizardData.
 * RunBeforeOperation resolves snapshot or replacement components under a progress monitor and then
 * calls RunPrechecksForAddOrReplace. The prechecks expand selections to include subcomponents,
 * split them into clean additions and conflicts against existingComponents, run confirmation
 * dialogs on the UI thread through Dispatcher.Invoke, and then fill the data's ComponentsTo...
 * lists. RunBeforeOperationCompleted reports errors and returns OK to the wizard host only when
 * the prechecks passed, while two nested validators check that the component to replace exists in
 * the chosen workspace, stream or snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;
using System.Threading;
using com.ibm.team.foundation.ui.client;
using System.Drawing;
using System.Collections;
using com.ibm.team.filesystem.common;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{    
    /// <summary>
    /// A Wizard Controller for selecting components to add to or replace in a workspace or stream
    /// </summary>
    public abstract class SelectionWizardController : WizardControllerWithOperationRunner
    {
        protected bool isCancellable = true;
        /// <summary>
        /// Ids of components already in the target workspace or stream; every conflict check
        /// matches selected component ids against this list. It starts as a copy of the constructor
        /// argument and may be replaced by a server fetch in RunPrechecksForAddOrReplace.
        /// </summary>
        protected List<string> existingComponents = new List<String>();

        /// <summary>
        /// State shared by the pages, the validators and the prechecks; the prechecks append their
        /// results to its lists.
        /// </summary>
        public SelectionWizardData data { get; private set; }

        /// <summary>
        /// Copies the given ids instead of keeping the caller's list, and registers data as
        /// WizardData so the same object is handed back in the OK result raised by
        /// RunBeforeOperationCompleted.
        /// </summary>
        public SelectionWizardController(DependencyObject parent, List<String> existingComponentIds, SelectionWizardData data)
            : base(parent, SCMUILibraryResources.ADD_COMPONENT_TITLE)
        {
            existingComponents.AddRange(existingComponentIds);
            this.data = data;
            this.WizardData = this.data;            
        }

        /// <summary>
        /// Create the first page of this Wizard
        /// </summary>
        public override Page CreateFirstPage()
        {
            return new SelectionWizard_Page1(this);
        }
        
        /// <summary>
        /// Creates the next page of this wizard
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            // Page 1 branches on the source kind chosen there: a baseline source leads to page
            // 2_1, a contributed source has no next page, and any other source leads to page 2_2.
            if (currentPage as SelectionWizard_Page1 != null)
            {
                if (data.SelectBaselineAsSource)
                {
                    return new SelectionWizard_Page2_1(this);
                }
                else if (data.SelectContributedAsSource)
                {
                    // Do nothing
                    return null;
                }
                else
                {
                    return new SelectionWizard_Page2_2(this);
                }
            }
            else if (currentPage as SelectionWizard_Page2_1 != null)
            {
                return new SelectionWizard_Page2_1_1(this);
            }
            else if (currentPage as SelectionWizard_Page2_2 != null)
            {
                // From page 2_2, a snapshot (baseline set) source goes to page 2_2_2 and any other
                // source to page 2_2_1.
                if (data.SelectBaselineSetAsSource)
                {
                    return new SelectionWizard_Page2_2_2(this);
                }
                else
                {
                    return new SelectionWizard_Page2_2_1(this);
                }
            }

            // Pages not listed above, including 2_1_1, 2_2_1 and 2_2_2, have no successor.
            return null;
        }

        /// <summary>
        /// Prepares the wizard data for the add or replace operation and returns the precheck
        /// result, where false means the user cancelled a dialog. The work is reported through
        /// sub-monitors carved from the 140 units begun here.
        /// </summary>
        public virtual bool RunBeforeOperation(SelectionWizardData wizardData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 140);
            try
            {
                monitor.Worked(10);
                // Snapshot source: the list is cleared first so that a rerun does not accumulate
                // entries. In add mode every baselined component of the snapshot is kept; in
                // replace mode only the first one whose component id matches ComponentToReplace is
                // kept, so the list holds zero or one entry.
                if (wizardData.SelectBaselineSetAsSource)
                {
                    wizardData.BaselinedComponentsFromSelectedSnapshot.Clear();
                    if (!wizardData.ReplaceComponent)
                    {
                        wizardData.BaselinedComponentsFromSelectedSnapshot.AddRange(GetBaselinedComponentsFromSnapshot(new SubProgressMonitor(monitor, 40)));
                    }
                    else
                    {
                        List<BaselinedComponent> allComponents = GetBaselinedComponentsFromSnapshot(new SubProgressMonitor(monitor, 40));
                        foreach (BaselinedComponent component in allComponents)
                        {
                            if (component.ComponentId.Equals(wizardData.ComponentToReplace.ItemId))
                            {
                                wizardData.BaselinedComponentsFromSelectedSnapshot.Add(component);
                                break;
                            }
                        }
                    }
                }
                else if (!wizardData.SelectBaselineAsSource && data.ReplaceComponent)
                {
                    bool isStream;
                    ComponentWorkingCopy replaceComponent = GetComponentFromSelectedStreamOrWorkspace(out isStream, new SubProgressMonitor(monitor, 20));
                    if (replaceComponent != null)
                    {
                        wizardData.SelectedComponents.Add(replaceComponent);
                    }
                }
                // The precheck result becomes this method's result.
                return RunPrechecksForAddOrReplace(new SubProgressMonitor(monitor, 40));
            }
            finally
            {
                // Runs on every exit, including exceptions from the server calls, so the monitor
                // is closed either way.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion callback for RunBeforeOperation. An exception is traced and shown in an error
        /// dialog. Independently of that, a true result raises OnReturn with WizardResult.OK and
        /// the shared wizard data; a false result raises nothing.
        /// </summary>
        public virtual void RunBeforeOperationCompleted(SelectionWizardData input, bool result, bool isCanceled, Exception e)
        {
            // If an error occured
            if (e != null)
            {
                RTCTrace.Msg(TraceLevel.Error, e);
                ExceptionHandler.HandleException(DialogTitle, SCMUILibraryResources.SELECT_COMPONENTS_ERROR, e);
            }            
            // If operation ran without any error 
            if (result == true)
            {
                this.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.OK, WizardData));
            }
        }

        /// <summary>
        /// The base implementation accepts every workspace.
        /// </summary>
        internal virtual bool IsValidWorkspace()
        {
            return true;
        }

        /// <summary>
        /// Precheck with three mutually exclusive branches, tried in order: explicitly selected
        /// components, a selected baseline, then a snapshot. Each branch computes conflicts on the
        /// calling thread and then runs its dialogs through Dispatcher.Invoke, which blocks until
        /// the delegate finishes, so isCancelled and the data lists are final when the method
        /// returns. It returns false only when a dialog cancelled; if no branch applies, it returns
        /// true without changing data.
        /// </summary>
        protected bool RunPrechecksForAddOrReplace(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 120);
            try
            {
                monitor.Worked(10);

                // These locals sit outside the branches because the dispatcher lambdas capture
                // them; values written inside a lambda, such as isCancelled, are read after Invoke
                // returns.
                bool needPermission = false;
                bool involvesHierarchy = false;
                string confirmationMessage = null;
                bool isStream = false;
                string[] buttonLabels = null;
                List<IHierarchicalComponentWorkingCopy> expandedSelection = null;
                bool isCancelled = false;
                List<ComponentWorkingCopy> conflictComponentsContainingHierarchy = null;

                // Existing ids are fetched from the server only outside the editor context and
                // only when the caller supplied none. The fetched list replaces the field, so
                // later calls reuse it; the else branch keeps the progress total the same.
                if (!data.EditorContext && existingComponents.Count == 0)
                {
                    existingComponents = GetComponentsForSelectedWorkspace(new SubProgressMonitor(monitor, 10));
                }
                else
                {
                    monitor.Worked(10);
                }

                // Component branch. Example: existing is {A, B} and the selection is [A], where A
                // has children B and C. The expansion puts children before parents, e.g. [B, C,
                // A]. Segregation then puts A in conflictComponents because it was selected, B in
                // conflictSubcomponents because it came in only as a child, and C in cleanAdd.
                if (data.SelectedComponents != null && data.SelectedComponents.Count > 0)
                {
                    expandedSelection = ExpandSelectionToIncludeSubcomponents(data.SelectedComponents);

                    List<ComponentWorkingCopy> cleanAdd;
                    List<ComponentWorkingCopy> conflictComponents;
                    List<ComponentWorkingCopy> conflictSubcomponents;
                    List<IHierarchicalComponentWorkingCopy> inaccessibleComponents;
                    SeggregateComponentsToAddOrReplace(expandedSelection, out cleanAdd, out conflictComponents, out conflictSubcomponents, out inaccessibleComponents);

                    // Only top-level conflicts are checked for a hierarchy in the target
                    // workspace; a hit triggers the warning about replacing without a backup
                    // baseline in the dialog lambda.
                    if (conflictComponents.Count > 0)
                    {
                        List<string> componentsIds = new List<string>(conflictComponents.Count);
                        componentsIds.AddRange(conflictComponents.Select(component => component.ItemId));
                        conflictComponentsContainingHierarchy = GetComponentsContainingHierarchy(componentsIds, new SubProgressMonitor(monitor, 20));
                        involvesHierarchy = conflictComponentsContainingHierarchy.Count > 0;
                    }

                    // A missing workspace counts as a stream here; the flag only changes the
                    // wording chosen by CreateConfirmationMessage.
                    isStream = (data.Workspace == null || data.Workspace.Stream) ? true : false;
                    Parent.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        // Only an explicit No cancels; any other result, including Cancel,
                        // continues to the next check.
                        if (involvesHierarchy)
                        {
                            string message = CreateMessageForReplaceWithoutBaseline(conflictComponentsContainingHierarchy);
                            MessageBoxResult result = ShowWarningForReplaceWithoutBaseline(message);
                            if (result == MessageBoxResult.No)
                            {
                                isCancelled = true;
                                return;
                            }
                        }

                        // Inaccessible entries come only from MissingComponentWorkingCopy items in
                        // the expansion. A single one gets a message naming its id, and several
                        // get a generic message. The dialog defaults to No, and anything but Yes
                        // cancels.
                        if (inaccessibleComponents.Count > 0)
                        {
                            string title;
                            string message;
                            if (inaccessibleComponents.Count == 1)
                            {
                                title = SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentTitle_single;
                                message = String.Format(SCMUILibraryResources.WarnWorkspaceUpdate_InaccessibleComponent_Single, inaccessibleComponents[0].ItemId);
                            }
                            else
                            {
                                title = SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentTitle_multiple;
                                message = SCMUILibraryResources.WarnWorkspaceUpdate_InaccessibleComponent_Multiple;
                            }
                            MessageBoxResult result = MessageDialog.YesNo(Parent, title, message, MessageBoxResult.No);
                            if (result != MessageBoxResult.Yes)
                            {
                                isCancelled = true;
                                return;
                            }
                        }

                        // In replace mode, a hierarchical operation keeps clean additions separate
                        // and marks both kinds of conflict for replacement. Otherwise the
                        // original, unexpanded selection is replaced as is, without a confirmation
                        // dialog.
                        if (data.ReplaceComponent)
                        {
                            if (data.IsHierarchicalOperation)
                            {
                                data.ComponentsToAdd.AddRange(cleanAdd);
                                data.ComponentsToReplaceAndAdd.AddRange(conflictComponents);
                                data.ComponentsToReplaceAndAdd.AddRange(conflictSubcomponents);
                            }
                            else
                            {
                                data.ComponentsToReplaceAndAdd.AddRange(data.SelectedComponents);
                            }
                        }
                        else
                        {
                            // In add mode, clean additions are always kept, while conflicts need
                            // the user's choice.
                            data.ComponentsToAdd.AddRange(cleanAdd);

                            if (conflictComponents.Count > 0 || conflictSubcomponents.Count > 0)
                            {
                                // Example: with one conflicting component and no conflicting
                                // subcomponents, CreateConfirmationMessage returns the
                                // single-component text naming it and OK/Cancel labels. With any
                                // conflicting subcomponent it returns three labels: add and
                                // replace, add and skip, and cancel.
                                IEnumerable<ComponentIdNameTuple> componentIdNameTuples = ConvertToComponentIdNameTuples(conflictComponents);
                                IEnumerable<ComponentIdNameTuple> subcomponentIdNameTuples = ConvertToComponentIdNameTuples(conflictSubcomponents);

                                MessageBoxResult result = MessageBoxResult.Cancel;
                                confirmationMessage = CreateConfirmationMessage(componentIdNameTuples.ToList(), subcomponentIdNameTuples.ToList(), isStream, out buttonLabels);
                                result = ShowConfirmationDialog(confirmationMessage, buttonLabels as string[]);

                                // Yes comes from the three-button dialog and OK from the
                                // two-button one; both mean add and replace. No, possible only
                                // with three buttons, keeps the clean additions and skips the
                                // conflicts, and any other result cancels the whole operation.
                                if (result == MessageBoxResult.Yes || // MessageBoxResult.Yes, CHOICE_ADD_AND_REPLACE
                                    result == MessageBoxResult.OK) // MessageBoxResult.OK, Button add and replace
                                {
                                    data.ComponentsToReplaceAndAdd.AddRange(conflictComponents);
                                    data.ComponentsToReplaceAndAdd.AddRange(conflictSubcomponents);
                                    data.IsAddAndReplace = true;
                                }
                                else if (result == MessageBoxResult.No) // CHOICE_ADD_AND_SKIP
                                {
                                    data.IsAddAndReplace = false;
                                }
                                else
                                {
                                    // Cancel without doing anything
                                    isCancelled = true;
                                }
                            }
                        }
                    }));
                }
                else if (data.SelectedBaseline != null)
                {
                    // Baseline branch: the server hierarchy of the selected baseline is expanded
                    // so that child baselines come before their parent, then split by component
                    // id. The selected baseline's own component is a conflict if present, every
                    // other present component is a subcomponent conflict, and the rest are clean
                    // additions.
                    HierarchicalBaselineWorkingCopy hierarchyForBaseline = GetHierarchyForBaseline(data.SelectedBaseline, new SubProgressMonitor(monitor, 10));
                    List<HierarchicalBaselineWorkingCopy> baselinesToAddOrOverride = ExpandSelectionToIncludeSubcomponentBaselines(new List<HierarchicalBaselineWorkingCopy> { hierarchyForBaseline });

                    List<BaselinedComponent> cleanAdd;
                    List<BaselinedComponent> conflictComponents;
                    List<BaselinedComponent> conflictSubcomponents;
                    SeggregateBaselinesToAddOrReplace(baselinesToAddOrOverride, out cleanAdd, out conflictComponents, out conflictSubcomponents);

                    // As in the component branch, only top-level conflicts are checked for a
                    // hierarchy in the workspace.
                    if (conflictComponents.Count > 0)
                    {
                        List<string> componentsIds = new List<string>(conflictComponents.Count);
                        foreach (BaselinedComponent component in conflictComponents)
                        {
                            componentsIds.Add(component.ComponentId);
                        }
                        conflictComponentsContainingHierarchy = GetComponentsContainingHierarchy(componentsIds, new SubProgressMonitor(monitor, 20)); ;
                        involvesHierarchy = conflictComponentsContainingHierarchy.Count > 0;
                    }

                    // An inaccessible baseline anywhere in the expanded hierarchy blocks the
                    // operation in the dialog lambda below.
                    bool inaccessibleBaselineInHierarchy = false;
                    foreach (HierarchicalBaselineWorkingCopy hbl in baselinesToAddOrOverride)
                    {
                        if (!hbl.Accessible)
                        {
                            inaccessibleBaselineInHierarchy = true;
                            break;
                        }
                    }

                    isStream = (data.Workspace == null || data.Workspace.Stream) ? true : false;
                    Parent.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        if (involvesHierarchy)
                        {
                            string message = CreateMessageForReplaceWithoutBaseline(conflictComponentsContainingHierarchy);
                            MessageBoxResult result = ShowWarningForReplaceWithoutBaseline(message);
                            if (result == MessageBoxResult.No)
                            {
                                isCancelled = true;
                                return;
                            }
                        }

                        // Unlike inaccessible components, an inaccessible baseline offers no
                        // choice: an error is shown and the operation is cancelled.
                        if (inaccessibleBaselineInHierarchy)
                        {
                            MessageDialog.Error(Parent,
                                SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentTitle_multiple,
                                new MessageDetails(SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentsInBaselineHierarchy));
                            isCancelled = true;
                            return;
                        }

                        if (data.ReplaceComponent)
                        {
                            // A hierarchical replace uses the segregated lists; the
                            // non-hierarchical case builds a single entry for the selected
                            // baseline.
                            if (data.IsHierarchicalOperation)
                            {
                                data.ComponentsToAddFromBaseline.AddRange(cleanAdd);
                                data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictComponents);
                                data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictSubcomponents);
                            }
                            else
                            {
                                // The baseline's own component id and name are the starting point.
                                // Within this branch ComponentToReplace overrides them, and
                                // SelectedComponentForBaseline, when set, takes precedence over
                                // both, so the baseline is applied to that component.
                                BaselineDTO baseline = data.SelectedBaseline.Handle;
                                string componentId = baseline.ComponentItemId;
                                string name = baseline.ComponentName;
                                if (data.ReplaceComponent)
                                {
                                    componentId = data.ComponentToReplace.ItemId;
                                    name = data.ComponentToReplace.Name;
                                }
                                if (data.SelectedComponentForBaseline != null)
                                {
                                    componentId = data.SelectedComponentForBaseline.ComponentId;
                                    name = data.SelectedComponentForBaseline.Name;
                                }
                                BaselinedComponent v = new BaselinedComponent(baseline, componentId, name);
                                data.ComponentsToReplaceAndAddFromBaseline.Add(v);
                            }
                        }
                        else
                        {
                            // Add mode mirrors the component branch but writes to the FromBaseline
                            // lists.
                            data.ComponentsToAddFromBaseline.AddRange(cleanAdd);

                            if (conflictComponents.Count > 0 || conflictSubcomponents.Count > 0)
                            {
                                IEnumerable<ComponentIdNameTuple> componentIdNameTuples = ConvertToComponentIdNameTuples(conflictComponents);
                                IEnumerable<ComponentIdNameTuple> subcomponentIdNameTuples = ConvertToComponentIdNameTuples(conflictSubcomponents);

                                MessageBoxResult result = MessageBoxResult.Cancel;
                                confirmationMessage = CreateConfirmationMessage(componentIdNameTuples.ToList(), subcomponentIdNameTuples.ToList(), isStream, out buttonLabels);
                                result = ShowConfirmationDialog(confirmationMessage, buttonLabels as string[]);

                                if (result == MessageBoxResult.Yes || // MessageBoxResult.Yes, CHOICE_ADD_AND_REPLACE
                                    result == MessageBoxResult.OK) // MessageBoxResult.OK, Button add and replace
                                {
                                    data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictComponents);
                                    data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictSubcomponents);
                                    data.IsAddAndReplace = true;
                                }
                                else if (result == MessageBoxResult.No) // CHOICE_ADD_AND_SKIP
                                {
                                    data.IsAddAndReplace = false;
                                }
                                else
                                {
                                    // Cancel without doing anything
                                    isCancelled = true;
                                }
                            }
                        }
                    }));
                }
                else if (data.SelectBaselineSetAsSource)
                {
                    // Snapshot branch: the conflicts are the components stored by
                    // RunBeforeOperation in BaselinedComponentsFromSelectedSnapshot that already
                    // appear in existingComponents. The list is cleared so a rerun does not
                    // duplicate earlier entries.
                    data.ComponentsToReplaceAndAddFromSnapshot.Clear();
                    List<BaselinedComponent> conflictingComponents = new List<BaselinedComponent>();
                    // needPermission is true exactly when IsReplaceNeeded added at least one entry
                    // to conflictingComponents.
                    needPermission = IsReplaceNeeded(conflictingComponents);
                    if (conflictingComponents.Count > 0)
                    {
                        List<string> componentsIds = new List<string>(conflictingComponents.Count);
                        foreach (BaselinedComponent component in conflictingComponents)
                        {
                            componentsIds.Add(component.ComponentId);
                        }
                        conflictComponentsContainingHierarchy = GetComponentsContainingHierarchy(componentsIds, new SubProgressMonitor(monitor, 20)); ;
                        involvesHierarchy = conflictComponentsContainingHierarchy.Count > 0;
                    }

                    Parent.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        if (involvesHierarchy)
                        {
                            string message = CreateMessageForReplaceWithoutBaseline(conflictComponentsContainingHierarchy);
                            MessageBoxResult result = ShowWarningForReplaceWithoutBaseline(message);
                            if (result == MessageBoxResult.No)
                            {
                                isCancelled = true;
                                return;
                            }
                        }
                        // Only add mode asks for permission, using a two-button dialog where
                        // Cancel cancels. In replace mode the conflicts become replacements
                        // without a prompt.
                        if (data.ReplaceComponent == false)
                        {
                            if (needPermission)
                            {
                                string[] buttonLable = { SCMUILibraryResources.ButtonLabel_OK, SCMUILibraryResources.Cancel };
                                MessageBoxResult result = ShowConfirmationDialog(SCMUILibraryResources.ComponentExistsInWorkspace_Multiple, buttonLable);
                                if (result == MessageBoxResult.Cancel)
                                {
                                    isCancelled = true;
                                }
                            }
                        }
                    }));
                    // Set after the dialog, whatever its result: adding from a snapshot is a
                    // hierarchical operation and replacing is not.
                    data.IsHierarchicalOperation = !data.ReplaceComponent;
                    // Conflicts are recorded as replacements whenever any exist; after a cancel,
                    // the false return keeps RunBeforeOperationCompleted from returning OK.
                    if (needPermission)
                    {
                        data.ComponentsToReplaceAndAddFromSnapshot.AddRange(conflictingComponents);
                    }
                }
                // True unless a dialog lambda set isCancelled; Invoke has already returned, so
                // that write is visible here.
                return !isCancelled;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }            
        }

        /// <summary>
        /// Resolves the selected snapshot into baselined components with two server calls: one
        /// fetches the baseline DTOs by id and one fetches their components by id. Each baseline is
        /// paired with the first component whose id matches its ComponentItemId, and a baseline
        /// with no returned component is left out. The result follows the order of
        /// BaselinesInRepository, and a null or empty array yields an empty list.
        /// </summary>
        protected List<BaselinedComponent> GetBaselinedComponentsFromSnapshot(IProgressMonitor monitor)
        {
            List<BaselinedComponent> baselinedComponents = new List<BaselinedComponent>();
            List<BaselineWorkingCopy> baselines = data.SelectedBaselineSet.Handle.Baselines;
            List<string> baselinesIDs = new List<string>();
            foreach (BaselineWorkingCopy baseline in baselines)
            {
                baselinesIDs.Add(baseline.ItemId);
            }
            GetBaselinesDTO dto = FilesystemClient.DefaultInstance.GetBaselines(data.WorkspaceStreamPickerData.SearchCriteria.Repository, baselinesIDs, new SubProgressMonitor(monitor, 40));

            BaselineDTO[] baselinesDTO = dto.BaselinesInRepository;
            if (baselinesDTO != null && baselinesDTO.Length > 0)
            {
                List<string> componentsIds = new List<string>();
                foreach (BaselineDTO baseline in baselinesDTO)
                {
                    string id = baseline.ComponentItemId;
                    componentsIds.Add(id);
                }
                ScmComponent2List componentsDTO = ScmClient.DefaultInstance.GetComponentsByIds(data.WorkspaceStreamPickerData.SearchCriteria.Repository, componentsIds.ToArray(), new SubProgressMonitor(monitor, 40));
                // Every baseline is compared with every returned component, so the cost grows with
                // the product of the two counts.
                foreach (BaselineDTO baseline in baselinesDTO)
                {
                    foreach (ScmComponent2 component in componentsDTO.Components)
                    {
                        if (component.ItemId.Equals(baseline.ComponentItemId))
                        {
                            BaselinedComponent tuple = new BaselinedComponent(baseline, component.ItemId, component.Name);
                            baselinedComponents.Add(tuple);
                            break;
                        }
                    }
                }
            }
            return baselinedComponents;
        }

        /// <summary>
        /// Validation helper that returns true when the selected snapshot holds a baseline for
        /// ComponentToReplace. ComponentToReplace must be set, and both server calls of
        /// GetBaselinedComponentsFromSnapshot are made.
        /// </summary>
        public bool GetComponentFromSelectedSnapshot(IProgressMonitor monitor)
        {
            List<BaselinedComponent> components = GetBaselinedComponentsFromSnapshot(new SubProgressMonitor(monitor, 40));
            foreach (BaselinedComponent component in components)
            {
                if (component.ComponentId.Equals(data.ComponentToReplace.ItemId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the current state of ComponentToReplace in SelectedWorkspace. When the
        /// workspace cannot be read, isStream is false and null is returned. Otherwise isStream
        /// reports whether it is a stream, and the component lookup's result, possibly null, is
        /// returned.
        /// </summary>
        public ComponentWorkingCopy GetComponentFromSelectedStreamOrWorkspace(out bool isStream, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.FETCHING_COMPONENT_MESSAGE, data.ComponentToReplace.Name), 100);
            monitor.Worked(10);
            try
            {
                monitor.Worked(10);

                ITeamRepository repository = data.WorkspaceStreamPickerData.SearchCriteria.Repository;
                WorkspaceDTO workspaceContext = ScmClient.DefaultInstance.GetWorkspace(repository, data.SelectedWorkspace.ItemId, new SubProgressMonitor(monitor, 20));
                com.ibm.team.scm.Workspace iWorkspaceContext = null;
                if (workspaceContext != null)
                {
                    iWorkspaceContext = workspaceContext.Workspace;
                }
                if (iWorkspaceContext == null)
                {
                    isStream = false;
                    return null;
                }
                isStream = iWorkspaceContext.Stream;
                return FilesystemClient.DefaultInstance.GetComponentForWorkspace(repository, iWorkspaceContext, data.ComponentToReplace.ItemId, false, new SubProgressMonitor(monitor, 60));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds each snapshot component whose id is in existingComponents to the caller's list and
        /// returns whether any was found. Every pair is compared, so an id listed twice in
        /// existingComponents adds its component twice.
        /// </summary>
        private bool IsReplaceNeeded(List<BaselinedComponent> baselinedComponentsToReplace)
        {
            bool needPermission = false;
            foreach (BaselinedComponent comp in data.BaselinedComponentsFromSelectedSnapshot)
            {
                foreach (string existingComponent in existingComponents)
                {
                    if (comp.ComponentId.Equals(existingComponent))
                    {
                        if (!needPermission)
                        {
                            needPermission = true;
                        }
                        baselinedComponentsToReplace.Add(comp);
                    }
                }
            }
            return needPermission;
        }

        /// <summary>
        /// Asks the server for the full hierarchy of the selected baseline and builds the
        /// working-copy tree from it; returns null when the server returns no DTO.
        /// </summary>
        protected HierarchicalBaselineWorkingCopy GetHierarchyForBaseline(ListBox_BaselineItem baseline, IProgressMonitor monitor)
        {
            ParmsBaseline parms = new ParmsBaseline
            {
                baselineItemId = baseline.Handle.ItemId,
                repositoryUrl = baseline.Handle.RepositoryURL
            };
            BaselineDTO baselineDTO = FilesystemClient.DefaultInstance.GetBaselineHierarchy(parms, monitor);
            if (baselineDTO != null)
            {
                return BaselineHierarchyUtil.CreateBaselineHierarchy(data.Repository, baselineDTO);
            }
            return null;
        }

        /// <summary>
        /// The singular text names the one component; a null list, an empty list or several
        /// components all get the plural text.
        /// </summary>
        protected string CreateMessageForReplaceWithoutBaseline(List<ComponentWorkingCopy> components)
        {
            if (components != null && components.Count == 1)
            {
                return String.Format(SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessageSingular, components[0].Name);
            }
            else
            {
                return SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessagePlural;
            }
        }

        /// <summary>
        /// Same choice for baselined components; this overload reads Count directly, so the list
        /// must not be null.
        /// </summary>
        protected string CreateMessageForReplaceWithoutBaseline(List<BaselinedComponent> components)
        {
            if (components.Count == 1)
            {
                return String.Format(SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessageSingular, components[0].ComponentName);
            }
            else
            {
                return SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessagePlural;
            }
        }
        
        /// <summary>
        /// Picks the conflict message and the dialog buttons from the two counts and whether the
        /// target is a stream. Only top-level conflicts get OK/Cancel; any subcomponent conflict,
        /// or no top-level conflict, gets Add and Replace, Add and Skip and Cancel. Example: in a
        /// workspace, 0 components and 2 subcomponents give the multiple-subcomponent text with
        /// three buttons, while 1 component and 0 subcomponents give the single-component text with
        /// two. With both lists empty the message stays null and three labels are returned.
        /// </summary>
        protected string CreateConfirmationMessage(List<ComponentIdNameTuple> components, List<ComponentIdNameTuple> subcomponents, bool isStream, out string[] buttonLabels)
        {
            string message = null;

            bool isThereAGoodComponent = true;

            string[] labelsForOkCancel = {SCMUILibraryResources.ButtonLabel_OK, SCMUILibraryResources.Cancel};
            string[] labelsForAddAndReplace = { SCMUILibraryResources.ButtonLabel_AddAndReplace, SCMUILibraryResources.ButtonLabel_AddAndSkip, SCMUILibraryResources.Cancel };
            
            if (isStream)
            {
                if (components.Count == 0)
                {
                    isThereAGoodComponent = false;
                    if (subcomponents.Count == 1)
                    {
                        message = String.Format(SCMUILibraryResources.SubcomponentExistsInWorkspace_Single, subcomponents[0].ComponentName);
                    }
                    else if (subcomponents.Count > 1)
                    {
                        message = String.Format(SCMUILibraryResources.SubcomponentExistsInStream_Multiple);
                    }
                }
                else if (subcomponents.Count == 0)
                {
                    if (components.Count == 1)
                    {
                        message = String.Format(SCMUILibraryResources.ComponentExistsInStream_Single, components[0].ComponentName);
                    }
                    else if (components.Count > 1)
                    {
                        message = SCMUILibraryResources.ComponentExistsInStream_Multiple;
                    }
                }
                else if (components.Count > 0 && subcomponents.Count > 0)
                {
                    message = SCMUILibraryResources.ComponentAndSubcomponentExistsInStream;
                    isThereAGoodComponent = false;
                }
            }
            else
            {
                if (components.Count == 0)
                {
                    isThereAGoodComponent = false;
                    if (subcomponents.Count == 1)
                    {
                        message = String.Format(SCMUILibraryResources.SubcomponentExistsInWorkspace_Single, subcomponents[0].ComponentName);
                    }
                    else if (subcomponents.Count > 1)
                    {
                        message = String.Format(SCMUILibraryResources.SubcomponentExistsInWorkspace_Multiple);
                    }
                }
                else if (subcomponents.Count == 0)
                {
                    if (components.Count == 1)
                    {
                        message = String.Format(SCMUILibraryResources.ComponentExistsInWorkspace_Single, components[0].ComponentName);
                    }
                    else if (components.Count > 1)
                    {
                        message = SCMUILibraryResources.ComponentExistsInWorkspace_Multiple;
                    }
                }
                else if (components.Count > 0 && subcomponents.Count > 0)
                {
                    message = SCMUILibraryResources.ComponentAndSubcomponentExistsInWorkspace;
                    isThereAGoodComponent = false;
                }
            }

            if (isThereAGoodComponent)
            {
                buttonLabels = labelsForOkCancel;
            }
            else
            {
                buttonLabels = labelsForAddAndReplace;
            }
            return message;
        }

        /// <summary>
        /// Yes/No warning about replacing without a backup baseline; callers treat only No as a
        /// cancel.
        /// </summary>
        protected MessageBoxResult ShowWarningForReplaceWithoutBaseline(string message)
        {
            return MessageDialog.YesNo(Parent, SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogTitle, message, MessageBoxResult.Cancel);
        }

        /// <summary>
        /// The label count picks the dialog: two labels give OK/Cancel with a question icon, three
        /// give Yes/No/Cancel, and any other count returns Cancel without showing anything.
        /// </summary>
        protected MessageBoxResult ShowConfirmationDialog(string message, string[] buttonLabels)
        {
            if (buttonLabels.Length == 2)
            {
                return MessageDialog.OkCancel(Parent, SCMUILibraryResources.CONFIRM_REPLACE_COMPONENT_TITLE, message,
                    SystemIcons.Question, MessageBoxResult.Cancel, buttonLabels);
            }
            else if (buttonLabels.Length == 3)
            {
                return MessageDialog.YesNoCancel(Parent, SCMUILibraryResources.CONFIRM_REPLACE_COMPONENT_TITLE, message, MessageBoxResult.Cancel, buttonLabels);
            }
            return MessageBoxResult.Cancel;
        }

        /// <summary>
        /// Common id-and-name shape, so one message builder serves both working copies and
        /// baselined components.
        /// </summary>
        protected class ComponentIdNameTuple
        {
            public string ComponentId { get; private set; }
            public string ComponentName { get; private set; }
            public ComponentIdNameTuple(string componentId, string componentName)
            {
                ComponentId = componentId;
                ComponentName = componentName;
            }
        }

        /// <summary>
        /// Produces one tuple per component, in input order.
        /// </summary>
        protected List<ComponentIdNameTuple> ConvertToComponentIdNameTuples(List<ComponentWorkingCopy> input)
        {
            List<ComponentIdNameTuple> output = new List<ComponentIdNameTuple>(input.Count);
            foreach (ComponentWorkingCopy component in input)
            {
                output.Add(new ComponentIdNameTuple(component.ItemId, component.Name));
            }
            return output;
        }

        protected List<ComponentIdNameTuple> ConvertToComponentIdNameTuples(List<BaselinedComponent> input)
        {
            List<ComponentIdNameTuple> output = new List<ComponentIdNameTuple>(input.Count);
            foreach (BaselinedComponent component in input)
            {
                output.Add(new ComponentIdNameTuple(component.ComponentId, component.ComponentName));
            }
            return output;
        }

        /// <summary>
        /// Builds a list without duplicates in which each selected hierarchical component's
        /// descendants, from SubcomponentsUtil, come before it. Components that are not
        /// IHierarchicalComponentWorkingCopy are dropped. A component already added as a child of
        /// an earlier selection is neither expanded again nor added again, and a null or empty
        /// selection yields an empty list.
        /// </summary>
        private List<IHierarchicalComponentWorkingCopy> ExpandSelectionToIncludeSubcomponents(List<ComponentWorkingCopy> selection)
        {
            List<IHierarchicalComponentWorkingCopy> expandedSelection = new List<IHierarchicalComponentWorkingCopy>();
            if (selection != null && selection.Count > 0)
            {
                foreach (ComponentWorkingCopy component in selection)
                {
                    if (component is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy hierarchicalComponent = component as IHierarchicalComponentWorkingCopy;
                        if (!expandedSelection.Contains(hierarchicalComponent) && hierarchicalComponent.HasSubcomponents)
                        {
                            List<IHierarchicalComponentWorkingCopy> children = SubcomponentsUtil.GetAllChildComponents(hierarchicalComponent, false);
                            foreach (IHierarchicalComponentWorkingCopy child in children)
                            {
                                if (!expandedSelection.Contains(child))
                                {
                                    expandedSelection.Add(child);
                                }
                            }
                        }
                        if (!expandedSelection.Contains(hierarchicalComponent))
                        {
                            expandedSelection.Add(hierarchicalComponent);
                        }
                    }
                }
            }
            return expandedSelection;
        }


        /// <summary>
        /// Returns the components of data.Workspace, looked up in the local registry, whose ids are
        /// in componentIds and that have subcomponents. An empty list comes back when there is no
        /// workspace or no ids, when the registry does not know the workspace, or when it lists no
        /// components.
        /// </summary>
        private List<ComponentWorkingCopy> GetComponentsContainingHierarchy(List<string> componentIds, IProgressMonitor monitor)
        {
            if (data.Workspace != null && componentIds.Count > 0)
            {
                bool anyHierarchy = false;
                WorkspaceWorkingCopy workspace = WorkspaceRegistry.DefaultInstance.GetWorkspace(data.Repository.ConnectionInfo.RepositoryURI, data.Workspace.ItemId);
                if (workspace != null)
                {
                    List<ComponentWorkingCopy> components = WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, monitor);
                    if (components != null && components.Count > 0)
                    {
                        List<ComponentWorkingCopy> componentsWithHierarchy = new List<ComponentWorkingCopy>(componentIds.Count);
                        foreach (ComponentWorkingCopy component in components)
                        {
                            if (componentIds.Contains(component.ItemId) && component is HierarchicalComponentWorkingCopy)
                            {
                                HierarchicalComponentWorkingCopy component2 = component as HierarchicalComponentWorkingCopy;
                                if (component2.HasSubcomponents)
                                {
                                    if (!anyHierarchy)
                                    {
                                        anyHierarchy = true;
                                    }
                                    componentsWithHierarchy.Add(component);
                                }
                            }
                        }
                        return componentsWithHierarchy;
                    }
                }
            }
            return new List<ComponentWorkingCopy>(0);
        }

        /// <summary>
        /// Same expansion for baselines: child baselines from BaselineHierarchyUtil come before
        /// their parent, and duplicates are skipped.
        /// </summary>
        private List<HierarchicalBaselineWorkingCopy> ExpandSelectionToIncludeSubcomponentBaselines(List<HierarchicalBaselineWorkingCopy> selection)
        {
            List<HierarchicalBaselineWorkingCopy> expandedSelection = new List<HierarchicalBaselineWorkingCopy>();
            if (selection != null && selection.Count > 0)
            {
                foreach (var baseline in selection)
                {
                    if (!expandedSelection.Contains(baseline))
                    {
                        HierarchicalBaselineWorkingCopy hierarchicalBaseline = baseline as HierarchicalBaselineWorkingCopy;
                        if (hierarchicalBaseline.HasChildBaselines)
                        {
                            List<HierarchicalBaselineWorkingCopy> children = BaselineHierarchyUtil.GetAllChildBaselines(hierarchicalBaseline);
                            foreach (var child in children)
                            {
                                if (!expandedSelection.Contains(child))
                                {
                                    expandedSelection.Add(child);
                                }
                            }
                        }
                        if (!expandedSelection.Contains(baseline))
                        {
                            expandedSelection.Add(baseline);
                        }
                    }
                }
            }
            return expandedSelection;
        }

        /// <summary>
        /// Sorts the expansion into four lists. A hierarchical component already present is a
        /// conflict if it was itself in SelectedComponents, and a subcomponent conflict if it came
        /// in only as a descendant. An inaccessible missing component goes to
        /// inaccessibleComponents, and any other hierarchical component is a clean addition.
        /// Accessible missing components and other types land in no list; the hash set makes each
        /// presence check a constant-time lookup.
        /// </summary>
        private void SeggregateComponentsToAddOrReplace(IEnumerable<IHierarchicalComponentWorkingCopy> expandedSelection, out List<ComponentWorkingCopy> cleanAdd, out List<ComponentWorkingCopy> conflictComponents, out List<ComponentWorkingCopy> conflictSubcomponents, out List<IHierarchicalComponentWorkingCopy> inaccessibleComponents)
        {
            cleanAdd = new List<ComponentWorkingCopy>();
            conflictComponents = new List<ComponentWorkingCopy>();
            conflictSubcomponents = new List<ComponentWorkingCopy>();
            inaccessibleComponents = new List<IHierarchicalComponentWorkingCopy>();

            HashSet<String> existingHashSet = new HashSet<String>(existingComponents);
            foreach (IHierarchicalComponentWorkingCopy childComponent in expandedSelection)
            {
                bool isSameComponent = true;
                if (childComponent is HierarchicalComponentWorkingCopy 
                    && existingHashSet.Contains(childComponent.ItemId))
                {
                    foreach (ComponentWorkingCopy component in data.SelectedComponents)
                    {
                        if (component.ItemId.Equals(childComponent.ItemId))
                        {
                            isSameComponent = false;
                            conflictComponents.Add(childComponent as ComponentWorkingCopy);
                            break;
                        }
                    }
                    if (isSameComponent)
                    {
                        conflictSubcomponents.Add(childComponent as ComponentWorkingCopy);
                    }
                }
                else if (childComponent is MissingComponentWorkingCopy) 
                {
                    if (!(childComponent as MissingComponentWorkingCopy).IsAccessible)
                    {
                        inaccessibleComponents.Add(childComponent);
                    }
                }
                else if (childComponent is HierarchicalComponentWorkingCopy)
                {
                    cleanAdd.Add(childComponent as ComponentWorkingCopy);
                }
            }
        }

        /// <summary>
        /// Baseline counterpart: nodes that cannot be converted are skipped. A present component
        /// matching the selected baseline's component is a conflict, other present ones are
        /// subcomponent conflicts, and absent ones are clean additions.
        /// </summary>
        private void SeggregateBaselinesToAddOrReplace(List<HierarchicalBaselineWorkingCopy> expandedSelection, out List<BaselinedComponent> cleanAdd, out List<BaselinedComponent> conflictComponents, out List<BaselinedComponent> conflictSubcomponents)
        {
            cleanAdd = new List<BaselinedComponent>();
            conflictComponents = new List<BaselinedComponent>(1);
            conflictSubcomponents = new List<BaselinedComponent>();
            HashSet<String> existingHashSet = new HashSet<String>(existingComponents);

            foreach (HierarchicalBaselineWorkingCopy childBaseline in expandedSelection)
            {
                BaselinedComponent childComponent = ConvertToBaselinedComponent(childBaseline);
                if (childComponent != null)
                {
                    if (existingHashSet.Contains(childBaseline.ComponentId))
                    {
                        if (childBaseline.ComponentId.Equals(data.SelectedBaseline.Handle.ComponentItemId))
                        {
                            conflictComponents.Add(childComponent);
                        }
                        else
                        {
                            conflictSubcomponents.Add(childComponent);
                        }
                    }
                    else
                    {
                        cleanAdd.Add(childComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the two handle types a hierarchy node can carry; anything else, or a null node
        /// or handle, yields null, which the caller skips.
        /// </summary>
        private BaselinedComponent ConvertToBaselinedComponent(HierarchicalBaselineWorkingCopy baseline)
        {
            if (baseline != null && baseline.Handle != null)
            {
                if (baseline.Handle is BaselineDTO)
                {
                    return new BaselinedComponent(baseline.Handle as BaselineDTO, baseline.ComponentId, baseline.ComponentName);
                }
                else if (baseline.Handle is BaselineHierarchyDTO)
                {
                    return new BaselinedComponent(baseline.Handle as BaselineHierarchyDTO);
                }
            }
            return null;
        }     

        /// <summary>
        /// Fetches from the server the ids of the components in data.Workspace, which must be set.
        /// </summary>
        private List<String> GetComponentsForSelectedWorkspace(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                List<string> componentIds = ScmClient.DefaultInstance.GetComponentIdsByWorkspace(data.Repository, 
                    data.Workspace.ItemId, new SubProgressMonitor(monitor, 70));
                return componentIds;
            }
            finally
            {
                monitor.Done();
            }
        }
        

        /// <summary>
        /// Validator that checks if the component to replace is in the selected stream or workspace
        /// </summary>
        public class ComponentInWorkspaceValidator : SelectionWizardGoNextValidator
        {
            /// <summary>
            /// Controller whose GetComponentFromSelectedStreamOrWorkspace performs the lookup.
            /// </summary>
            private SelectionWizardController controller;

            public ComponentInWorkspaceValidator(SelectionWizardController controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Runs the lookup as a blocking operation with a status viewer on the page and
            /// captures its results through the closure. It fails with a message naming workspace
            /// or stream when no component was found. isStream comes from the lookup, so the
            /// message says workspace when the workspace itself could not be read.
            /// </summary>
            public override bool Validate(out string errorMessage)
            {
                bool isStream = false;
                errorMessage = null;
                OperationRunner<object, object> runner = new OperationRunner<object, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(PageToValidate,
                SCMUILibraryResources.COMPONENT_IN_WORKSPACE_OR_SNAPSHOT_MESSAGE));
                runner.IsBlocking = true;
                ComponentWorkingCopy newcomponentState = null;

                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    newcomponentState = controller.GetComponentFromSelectedStreamOrWorkspace(out isStream, new SubProgressMonitor(monitor, 20));
                    return null;
                }, null, null);
                if (newcomponentState == null)
                {
                    string location = SCMUILibraryResources.WORKSPACE;
                    if (isStream)
                    {
                        location = SCMUILibraryResources.STREAM;
                    }

                    errorMessage = String.Format(SCMUILibraryResources.NO_COMPONENT_FOR_REPLACE_IN_STREAM_WORKSPACE, location);
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Validator that blocks moving on unless the selected snapshot contains a baseline for the
        /// component to replace; like the workspace validator, the check runs as a blocking
        /// operation whose result the closure captures.
        /// </summary>
        public class ComponentInSnapshotValidator : SelectionWizardGoNextValidator
        {
            private SelectionWizardController controller;
            public ComponentInSnapshotValidator(SelectionWizardController controller)
            {
                this.controller = controller;
            }
            public override bool Validate(out string errorMessage)
            {
                errorMessage = null;
                OperationRunner<object, object> runner = new OperationRunner<object, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(PageToValidate,
                SCMUILibraryResources.COMPONENT_IN_WORKSPACE_OR_SNAPSHOT_MESSAGE));
                runner.IsBlocking = true;
                bool isThere = false;
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    isThere = controller.GetComponentFromSelectedSnapshot(new SubProgressMonitor(monitor, 20));
                    return null;
                }, null, null);
                if (!isThere)
                {
                    errorMessage = SCMUILibraryResources.NO_COMPONENT_FOR_REPLACE_IN_SNAPSHOT;
                }
                return isThere;
            }
        }
    }
}
