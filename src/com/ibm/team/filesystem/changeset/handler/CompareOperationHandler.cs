/*
 * Opens a two-sided compare in the change set explorer for workspaces, streams, snapshots,
 * baselines and components, driven by WPF routed commands. CmdCanExecute decides whether the
 * command is enabled, and CmdExecuted picks a compare method by the runtime type of the command
 * parameter. Each compare method finds the other side from a second array element, a dialog or
 * wizard, or a REST lookup. It then builds source and destination ParmsContext objects and hands
 * them to SetConfigAndCallCE, which shows the result in the view. REST lookups run on a blocking
 * OperationRunner whose completion callbacks store results in instance fields, and those fields
 * are read as soon as Run returns.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.filesystem.changeset.handler
{
    /// <summary>
    /// Handles Compare operations for the workspaces and snapshots in the compounded ChangeSetExplorer view
    /// </summary>
    public class CompareOperationHandler
    {
        /// <summary>
        /// Supplies the change set explorer view; SetConfigAndCallCE asks it for the view at the
        /// end of every compare.
        /// </summary>
        private readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        /// <summary>
        /// Holds the baseline list written by WorkerCompleted and read by GetPreviousBaseline once
        /// its blocking run returns; GetPreviousBaseline and GetComponentIdForBaseline reset it to
        /// null before running, and the cancel and error paths of both completion callbacks also
        /// set it to null.
        /// </summary>
        private GetBaselinesDTO resultBaselineDTO = null;
        /// <summary>
        /// Written only on success by GetCurrentBaselineCompleted; GetCurrentBaseline sets it to
        /// null before each run, so a cancelled or failed lookup returns null rather than an
        /// earlier result.
        /// </summary>
        private BaselineDTO currentBaselineInWorkspace = null;
        /// <summary>
        /// Written by the completion lambda in GetComponentIdForBaseline and read by that method
        /// straight after the blocking run returns.
        /// </summary>
        private GetBaselinesDTO currentBaselineDTO = null;


        public CompareOperationHandler(IChangeSetExplorerViewProvider changeSetExplorerPackage)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
        }

        /// <summary>
        /// A component wrapper described by a ComponentSyncDTO is disabled when the component was
        /// added on the target side or removed locally. Every other parameter, including a
        /// component wrapper whose DTO is some other type, leaves the command enabled.
        /// </summary>
        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // This needs to check out whether we are executing the compare operation
            // onto a stream/workspace wrapper
            if (args.Parameter is ComponentWrapper)
            {
                ComponentWrapper wrapper = args.Parameter as ComponentWrapper;
                // The as-cast yields null when DescribingDTO is not a ComponentSyncDTO, and the
                // code then falls through to the enabled default below.
                ComponentSyncDTO syncDTO = wrapper.DescribingDTO as ComponentSyncDTO;
                if (syncDTO != null)
                {
                    args.CanExecute = !syncDTO.TargetAddedType && !syncDTO.LocalRemovedType;
                    return;
                }
            }
            args.CanExecute = true;
        }

        /// <summary>
        /// The first type test that matches wins, so a single WorkspaceWrapper and a
        /// WorkspaceWrapper[] reach different methods. A parameter matching none of the tests is
        /// ignored. Any exception from a compare path, including dialogs and REST calls, is traced
        /// as a warning and reported through ExceptionHandler.
        /// </summary>
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                if (args.Parameter is ComponentWrapper)
                {
                    // The as-cast gives null for a command that is not a RoutedUICommand.
                    // CompareUsingComponent then takes its workspace/stream branch, and
                    // CompareUsingBaseline does nothing.
                    CompareUsingComponent((ComponentWrapper)args.Parameter, args.Command as RoutedUICommand);
                    return;
                }

                if (args.Parameter is WorkspaceWrapper)
                {
                    CompareUsingWorkspace((WorkspaceWrapper)args.Parameter, args.Command as RoutedUICommand);
                    return;
                }

                if (args.Parameter is WorkspaceWrapper[])
                {
                    Compare2Workspaces((WorkspaceWrapper[])args.Parameter);
                    return;
                }

                if (args.Parameter is BaselineWrapper[])
                {
                    Compare2Baselines((BaselineWrapper[])args.Parameter);
                    return;
                }

                if (args.Parameter is BaselineWrapper)
                {
                    CompareUsingBaseline((BaselineWrapper)args.Parameter, args.Command as RoutedUICommand);
                    return;
                }

                if (args.Parameter is SnapshotWrapper)
                {
                    CompareUsingSnapshots((SnapshotWrapper)args.Parameter, args.Command as RoutedUICommand);
                    return;
                }

                if (args.Parameter is SnapshotWrapper[])
                {
                    Compare2Snapshots((SnapshotWrapper[])args.Parameter);
                    return;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Problem in compare operation up CE: " + ex.ToString());
                ExceptionHandler.HandleException(null, ChangeSetExplorerResources.Compare,
                                                    ChangeSetExplorerResources.ErrorInCompare,
                                                    ex);
            }
        }

        /// <summary>
        /// Compares a baseline with the entry just before it in the component's baseline list. When
        /// componentId is empty, it is looked up from the baseline itself, and baselineName is
        /// overwritten with an "id:name" label from the same lookup. If that lookup fails,
        /// componentId stays null and is passed on to GetPreviousBaseline as is.
        /// </summary>
        public void ExecuteCompareWithPreviousBaselineExplicitly(string repositoryURL, string componentId, string baselineId, string workspaceId, string baselineName)
        {
            String outgoingId = null;
            String targetName = null;
            String sourceType = null;

            // Avoid NPE's while calling the below API
            if (string.IsNullOrEmpty(componentId))
            {
                // This implies that the handler is being invoked from a Diff Widget
                // Diff viewer does not initialize the componentId
                // So, we need the componentId to make any other REST calls
                componentId = GetComponentIdForBaseline(repositoryURL, baselineId, out baselineName);
            }

            // Null here means the lookup failed or was cancelled, the baseline was first in the
            // list, or it was not found at all; in each case no compare view is opened.
            BaselineDTO currentBaseline = GetPreviousBaseline(repositoryURL, componentId, baselineId);
            if (null == currentBaseline)
            {
                return;
            }

            // Based on compare parameters, call the change set explorer to compare with previous baseline
            outgoingId = currentBaseline.ItemId;
            // Labels the destination as id, colon, name; a baseline with Id 12 and Name "Release"
            // is shown as "12:Release".
            targetName = String.Format("{0}:{1}", currentBaseline.Id, currentBaseline.Name);
            sourceType = "baseline";

            // Side A is always the baseline that was passed in, and side B is the previous
            // baseline found above.
            ParmsContext source = new ParmsContext()
            {
                itemId = baselineId,
                repositoryUrl = repositoryURL,
                type = "baseline"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = outgoingId,
                repositoryUrl = repositoryURL,
                type = sourceType
            };

            // The caller's workspaceId becomes side A's component container; side B gets none.
            SetConfigAndCallCE(componentId, repositoryURL, outgoingId, sourceType, baselineName, targetName, source, destination, workspaceId, null);
        }

        /// <summary>
        /// Compares a workspace or stream either with a snapshot chosen in a wizard or with another
        /// workspace or stream chosen in a picker. In both cases side A is the wrapper's own
        /// workspace, typed "workspace".
        /// </summary>
        private void CompareUsingWorkspace(WorkspaceWrapper wrapper, RoutedUICommand cmd)
        {
            if (null == wrapper)
            {
                return;
            }

            String outgoingId = null;
            String repositoryUrl = wrapper.RepositoryURL;
            String targetName = null, sourceType = null, restSourceId = null;

            BasicWorkspaceDetails container;

            // "Compare with Snapshot.." for workspace/stream
            if (cmd == ChangeSetExplorerCommands.CompareWithSnapshot)
            {
                // The wizard is seeded with the wrapper's repository URL, so only snapshots from
                // that repository are offered.
                SnapshotSelectionWizardController controller = new SnapshotSelectionWizardController(null,
                                            ChangeSetExplorerResources.CompareWithSnapshotTittle,
                                            ChangeSetExplorerResources.CompareWithSnapshotTittle,
                                            ChangeSetExplorerResources.SelectSnapshotForCompare,
                                            wrapper.RepositoryURL);

                controller.Show();
                // Get selected snapshot
                SnapshotSelectionWizardData wizardData = controller.WizardData as SnapshotSelectionWizardData;

                // WizardData is read straight after Show and used only when IsFinished is set, so
                // closing the wizard early aborts the compare without an error.
                if (null != wizardData && wizardData.IsFinished)
                {
                    sourceType = "baselineset";

                    targetName = string.Format(ChangeSetExplorerResources.SnapshotListDialogDisplayName,
                                               wizardData.SelectedSnapshot.DisplayName,
                                               wizardData.SelectedSnapshot.DateTime);

                    outgoingId = wizardData.SelectedSnapshot.BaselineSet.ItemId;
                    // The snapshot owner's id becomes side B's component container id.
                    restSourceId = wizardData.SelectedSnapshot.BaselineSet.Owner.ItemId;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A null result from the picker is treated as a cancel, and the method returns
                // without opening anything.
                container = Util.GetSelectedWorkspaceOrStream(wrapper, true);
                if (null != container)
                {
                    outgoingId = container.ItemId;
                    // The destination URL is taken from the chosen container, so side B may point
                    // at a different repository; SetConfigAndCallCE still receives the wrapper's
                    // URL.
                    repositoryUrl = container.repositoryUrl;
                    sourceType = "workspace";
                    targetName = container.Name;
                    // For a workspace or stream target, side B's component container is the target
                    // itself.
                    restSourceId = container.ItemId;
                }
                else
                {
                    return;
                }
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrapper.ItemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "workspace"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = outgoingId,
                repositoryUrl = repositoryUrl,
                type = sourceType
            };

            // Side A's container id is the id of the wrapper's own workspace.
            SetConfigAndCallCE(null, wrapper.RepositoryURL, outgoingId, sourceType, wrapper.Name, targetName,
                               source, destination, wrapper.ItemId, restSourceId);
        }

        /// <summary>
        /// Follows CompareUsingWorkspace step for step, with three differences: side A is the
        /// snapshot itself, typed "baselineset"; the workspace picker is seeded with the snapshot's
        /// WorkspaceWrapper; and side A's container id is the snapshot's WorkspaceID.
        /// </summary>
        private void CompareUsingSnapshots(SnapshotWrapper wrapper, RoutedUICommand cmd)
        {
            if (null == wrapper)
            {
                return;
            }

            String outgoingId = null;
            String repositoryUrl = wrapper.RepositoryURL;
            String targetName = null, sourceType = null, restSourceId = null;

            BasicWorkspaceDetails container;

            // "Compare with Snapshot.." snapshot
            if (cmd == ChangeSetExplorerCommands.CompareWithSnapshot)
            {
                SnapshotSelectionWizardController controller = new SnapshotSelectionWizardController(null,
                                            ChangeSetExplorerResources.CompareWithSnapshotTittle,
                                            ChangeSetExplorerResources.CompareWithSnapshotTittle,
                                            ChangeSetExplorerResources.SelectSnapshotForCompare,
                                            wrapper.RepositoryURL);

                controller.Show();
                // Get selected snapshot
                SnapshotSelectionWizardData wizardData = controller.WizardData as SnapshotSelectionWizardData;

                if (null != wizardData && wizardData.IsFinished)
                {
                    sourceType = "baselineset";

                    targetName = string.Format(ChangeSetExplorerResources.SnapshotListDialogDisplayName,
                                               wizardData.SelectedSnapshot.DisplayName,
                                               wizardData.SelectedSnapshot.DateTime);

                    outgoingId = wizardData.SelectedSnapshot.BaselineSet.ItemId;
                    restSourceId = wizardData.SelectedSnapshot.BaselineSet.Owner.ItemId;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // The picker works from the snapshot's workspace wrapper, not from the snapshot
                // itself.
                container = Util.GetSelectedWorkspaceOrStream(wrapper.WorkspaceWrapper, true);
                if (null != container)
                {
                    outgoingId = container.ItemId;
                    repositoryUrl = container.repositoryUrl;
                    sourceType = "workspace";
                    targetName = container.Name;
                    restSourceId = container.ItemId;
                }
                else
                {
                    return;
                }
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrapper.ItemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "baselineset"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = outgoingId,
                repositoryUrl = repositoryUrl,
                type = sourceType
            };

            SetConfigAndCallCE(null, wrapper.RepositoryURL, outgoingId, sourceType, wrapper.Name, targetName,
                               source, destination, wrapper.WorkspaceID, restSourceId);
        }

        /// <summary>
        /// Needs exactly two selected baselines: element 0 becomes side A and element 1 becomes
        /// side B. Any other count, or a null array, returns without doing anything. The first
        /// baseline's component and item id serve as the component and context for the view.
        /// </summary>
        private void Compare2Baselines(BaselineWrapper[] wrappers)
        {
            if (null == wrappers || wrappers.Length != 2)
            {
                return;
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrappers[0].BaselineItemId,
                repositoryUrl = wrappers[0].RepositoryURL,
                type = "baseline"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = wrappers[1].BaselineItemId,
                repositoryUrl = wrappers[1].RepositoryURL,
                type = "baseline"
            };

            SetConfigAndCallCE(wrappers[0].ComponentId, wrappers[0].RepositoryURL, wrappers[0].BaselineItemId, "baseline",
                               wrappers[0].CompositeName, wrappers[1].CompositeName, source, destination,
                               wrappers[0].WorkspaceId, wrappers[1].WorkspaceId);
        }

        /// <summary>
        /// Same two-element rule as Compare2Baselines. Each workspace also serves as its own
        /// component container, so the item ids are repeated as container ids A and B.
        /// </summary>
        private void Compare2Workspaces(WorkspaceWrapper[] wrappers)
        {
            if (null == wrappers || wrappers.Length != 2)
            {
                return;
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrappers[0].ItemId,
                repositoryUrl = wrappers[0].RepositoryURL,
                type = "workspace"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = wrappers[1].ItemId,
                repositoryUrl = wrappers[1].RepositoryURL,
                type = "workspace"
            };

            SetConfigAndCallCE(null, wrappers[0].RepositoryURL, wrappers[0].ItemId, "workspace",
                               wrappers[0].Name, wrappers[1].Name, source, destination,
                               wrappers[0].ItemId, wrappers[1].ItemId);
        }

        /// <summary>
        /// Same two-element rule. Both sides are typed "baselineset", and each snapshot's
        /// WorkspaceID serves as its component container.
        /// </summary>
        private void Compare2Snapshots(SnapshotWrapper[] wrappers)
        {
            if (null == wrappers || wrappers.Length != 2)
            {
                return;
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrappers[0].ItemId,
                repositoryUrl = wrappers[0].RepositoryURL,
                type = "baselineset"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = wrappers[1].ItemId,
                repositoryUrl = wrappers[1].RepositoryURL,
                type = "baselineset"
            };

            SetConfigAndCallCE(null, wrappers[0].RepositoryURL, wrappers[0].ItemId, "baselineset",
                               wrappers[0].Name, wrappers[1].Name, source, destination,
                               wrappers[0].WorkspaceID, wrappers[1].WorkspaceID);
        }

        /// <summary>
        /// Compares the component as held in its workspace against a baseline picked from a list,
        /// against the current baseline, or against another workspace or stream. The wrapper must
        /// carry a WorkspaceWrapper, because its name labels side A. Side A is always the
        /// workspace, and the view is scoped by passing the component id.
        /// </summary>
        private void CompareUsingComponent(ComponentWrapper wrapper, RoutedUICommand cmd)
        {
            if (null == wrapper || null == wrapper.WorkspaceWrapper)
            {
                return;
            }

            String outgoingId = null;
            String repositoryUrl = wrapper.RepositoryURL;
            String targetName = null, sourceType = null;

            // "Compare with Baseline.." is selected
            if (cmd == ChangeSetExplorerCommands.CompareWithBaseline)
            {
                BaselineListDialog dialog = new BaselineListDialog(null, ChangeSetExplorerResources.SelectBaselineToCompare);

                // The dialog lists this component's baselines in context of the owning workspace.
                // DialogResult is a nullable bool, so only an explicit true counts as a confirmed
                // selection.
                dialog.ShowBaselines(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.WorkspaceId, wrapper.WorkspaceWrapper.Name);
                BaselineListDialogData selectedBaselineData = null;

                if (dialog.DialogResult == true)
                {
                    selectedBaselineData = dialog.SelectedBaseline;
                }

                if (null == selectedBaselineData)
                {
                    return;
                }

                outgoingId = selectedBaselineData.Baseline.ItemId;
                targetName = String.Format("{0}:{1}", selectedBaselineData.Baseline.Id, selectedBaselineData.Baseline.Name);
                sourceType = "baseline";
            }
            // "Compare with Current Baseline" is selected
            else if (cmd == ChangeSetExplorerCommands.CompareWithCurrentBaseline)
            {
                // Blocks while the latest baseline of the component in this workspace is fetched;
                // null means none was found, or the fetch failed or was cancelled.
                BaselineDTO baseline = GetCurrentBaseline(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.WorkspaceId);

                if (null == baseline)
                {
                    return;
                }

                outgoingId = baseline.ItemId;
                targetName = String.Format("{0}:{1}", baseline.Id, baseline.Name);
                sourceType = "baseline";
            }
            // The command is implicitly "Compare with ..." with Workspace/Stream
            else
            {
                // This branch handles every other command, including a null one, as a compare with
                // a workspace or stream.
                BasicWorkspaceDetails container = Util.GetSelectedWorkspaceOrStream(wrapper, true);
                if (null == container)
                {
                    return;
                }

                outgoingId = container.ItemId;
                repositoryUrl = container.repositoryUrl;
                targetName = container.Name;
                sourceType = "workspace";
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrapper.WorkspaceId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "workspace"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = outgoingId,
                repositoryUrl = repositoryUrl,
                type = sourceType
            };


            // Side B has no component container id.
            SetConfigAndCallCE(wrapper.ComponentId, wrapper.RepositoryURL, outgoingId, sourceType,
                               wrapper.WorkspaceWrapper.Name, targetName, source, destination, wrapper.WorkspaceId, null);
        }

        /// <summary>
        /// Matches commands by comparing their Name with a command-name constant, not by reference.
        /// A null command, or any command other than the two named here, returns without doing
        /// anything.
        /// </summary>
        private void CompareUsingBaseline(BaselineWrapper wrapper, RoutedUICommand cmd)
        {
            if (null == wrapper)
            {
                return;
            }

            String outgoingId = null;
            String targetName = null;
            String sourceType = null;

            if (null != cmd && cmd.Name.Equals(ChangeSetExplorerCommands.CompareWithPreviousBaselineCommand))
            {
                BaselineDTO previousBaseline = GetPreviousBaseline(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.BaselineItemId);

                if (null == previousBaseline)
                {
                    return;
                }

                outgoingId = previousBaseline.ItemId;
                targetName = String.Format("{0}:{1}", previousBaseline.Id, previousBaseline.Name);
                sourceType = "baseline";
            }
            else if (null != cmd && cmd.Name.Equals(ChangeSetExplorerCommands.CompareWithBaselineCommand))
            {
                BaselineListDialog dialog = new BaselineListDialog(null, ChangeSetExplorerResources.SelectBaselineToCompare);

                // Workspace id and name are passed as null, so the dialog is not tied to a
                // workspace.
                dialog.ShowBaselines(wrapper.RepositoryURL, wrapper.ComponentId, null, null);
                BaselineListDialogData selectedBaselineData = null;

                if (dialog.DialogResult == true)
                {
                    selectedBaselineData = dialog.SelectedBaseline;
                }

                if (null == selectedBaselineData)
                {
                    return;
                }

                outgoingId = selectedBaselineData.Baseline.ItemId;
                targetName = String.Format("{0}:{1}", selectedBaselineData.Baseline.Id, selectedBaselineData.Baseline.Name);
                sourceType = "baseline";
            }
            else
            {
                return;
            }

            ParmsContext source = new ParmsContext()
            {
                itemId = wrapper.BaselineItemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "baseline"
            };

            ParmsContext destination = new ParmsContext()
            {
                itemId = outgoingId,
                repositoryUrl = wrapper.RepositoryURL,
                type = sourceType
            };

            SetConfigAndCallCE(wrapper.ComponentId, wrapper.RepositoryURL, outgoingId, sourceType,
                               wrapper.CompositeName, targetName, source, destination, wrapper.WorkspaceId, null);
        }

        /// <summary>
        /// Runs the worker overload of the same name on a blocking runner with a progress dialog
        /// and returns whatever its completion callback stored in currentBaselineInWorkspace.
        /// </summary>
        private BaselineDTO GetCurrentBaseline(string repositoryURL, string componentId, string workspaceId)
        {
            ParmsGetBaselines parms = new ParmsGetBaselines()
            {
                componentItemId = componentId,
                repositoryUrl = repositoryURL,
                workspaceItemId = workspaceId,
            };

            IProgressViewer monitor = new ProgressMonitorDialog(null, ChangeSetExplorerResources.ChangeSets);

            currentBaselineInWorkspace = null;
            OperationRunner<ParmsGetBaselines, BaselineDTO> runner = new OperationRunner<ParmsGetBaselines, BaselineDTO>(monitor);
            // Blocking mode is what makes it valid to read currentBaselineInWorkspace right after
            // Run returns.
            runner.IsBlocking = true;

            runner.Run(GetCurrentBaseline,
                      parms,
                      GetCurrentBaselineCompleted);

            return currentBaselineInWorkspace;
        }

        /// <summary>
        /// Fetches every baseline of the component (no workspace filter), finds the current
        /// baseline's index and returns the entry one before it, following the order the server
        /// returned. With the list [B0, B1, B2] and current B2, i is 2, so position is 1 and the
        /// method returns B1. Current B0 gives position -1, and a baseline that is not in the list
        /// leaves position at -1; both return null.
        /// </summary>
        private BaselineDTO GetPreviousBaseline(string repositoryURL, string componentId, string currentBaslineID)
        {
            ParmsGetBaselines parms = new ParmsGetBaselines()
            {
                componentItemId = componentId,
                repositoryUrl = repositoryURL,
            };

            IProgressViewer monitor = new ProgressMonitorDialog(null, ChangeSetExplorerResources.ChangeSets);

            resultBaselineDTO = null;
            OperationRunner<ParmsGetBaselines, GetBaselinesDTO> runner = new OperationRunner<ParmsGetBaselines, GetBaselinesDTO>(monitor);
            runner.IsBlocking = true;

            runner.Run(WorkerRun,
                       parms,
                       WorkerCompleted);

            // Parse all baselines
            BaselineDTO retVal = null;

            // Guards against a failed or cancelled fetch (null), an empty result, or a missing
            // list before anything is indexed.
            if (null != resultBaselineDTO && 0 != resultBaselineDTO.TotalEntries && null != resultBaselineDTO.BaselinesInRepository)
            {
                // Find the previous baseline to current one selected in the context menu
                int position = -1;

                for (int i = 0; i < resultBaselineDTO.TotalEntries; i++)
                {
                    if (resultBaselineDTO.BaselinesInRepository[i].ItemId.Equals(currentBaslineID))
                    {
                        position = i - 1;
                        break;
                    }
                }

                // don't compare outgoing changes with an empty baseline
                if (position == -1)
                {
                    return null;
                }

                return resultBaselineDTO.BaselinesInRepository[position];
            }

            return retVal;
        }

        #region Long running operations

        /// <summary>
        /// Runs on the operation runner. It reserves 50 units of work and hands all of them to the
        /// sub-monitor for the REST call. Done runs in finally, so the monitor is closed even when
        /// the call throws. Being virtual, it can be overridden.
        /// </summary>
        protected virtual BaselineDTO GetCurrentBaseline(ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ChangeSets, 50);

            try
            {
                return FilesystemClient.DefaultInstance.GetLatestBaselineInWorkspace(
                                                                    parms.repositoryUrl,
                                                                    parms.workspaceItemId,
                                                                    parms.componentItemId,
                                                                    FileSystemConstants.NO_CFA,
                                                                    new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// On cancel or error it sets resultBaselineDTO to null and leaves
        /// currentBaselineInWorkspace at the null set before the run; errors are also reported.
        /// Only a successful run stores the result.
        /// </summary>
        protected virtual void GetCurrentBaselineCompleted(ParmsGetBaselines parms, BaselineDTO result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                resultBaselineDTO = null;
                return;
            }

            if (null != error)
            {
                resultBaselineDTO = null;
                ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets,
                                        ChangeSetExplorerResources.ErrorInCompare, error);
                return;
            }

            currentBaselineInWorkspace = result;
        }

        /// <summary>
        /// Worker shared by GetPreviousBaseline and GetComponentIdForBaseline. The parms pass
        /// through unchanged, so the caller's filter, component id or baseline item ids, decides
        /// what comes back.
        /// </summary>
        protected virtual GetBaselinesDTO WorkerRun(ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ChangeSets, 50);

            try
            {
                return FilesystemClient.DefaultInstance.GetBaselines(parms, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Stores the list only on success; a cancelled or failed run leaves resultBaselineDTO
        /// null, and a failure is also reported.
        /// </summary>
        protected virtual void WorkerCompleted(ParmsGetBaselines parms, GetBaselinesDTO result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                resultBaselineDTO = null;
                return;
            }

            if (null != error)
            {
                resultBaselineDTO = null;
                ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets,
                                        ChangeSetExplorerResources.ErrorInCompare, error);
                return;
            }

            resultBaselineDTO = result;
        }

        /// <summary>
        /// Queries the repository for this one baseline by item id and takes the first entry of the
        /// reply. It returns that entry's component id and sets baselineName to "id:name". On
        /// failure, cancellation or an empty reply, both come back null.
        /// </summary>
        private string GetComponentIdForBaseline(string repositoryURL, string baselineId, out string baselineName)
        {
            ParmsGetBaselines parms = new ParmsGetBaselines()
            {
                baselineItemIds = new String[] { baselineId },
                repositoryUrl = repositoryURL
            };

            IProgressViewer monitor = new ProgressMonitorDialog(null, ChangeSetExplorerResources.ChangeSets);

            resultBaselineDTO = null;
            OperationRunner<ParmsGetBaselines, GetBaselinesDTO> runner = new OperationRunner<ParmsGetBaselines, GetBaselinesDTO>(monitor);
            runner.IsBlocking = true;

            // The completion lambda writes to currentBaselineDTO, not resultBaselineDTO, so this
            // lookup keeps its own slot for the result that is read below.
            runner.Run(WorkerRun,
                       parms,
                       (ParmsGetBaselines args, GetBaselinesDTO result, bool isCancelled, Exception error) =>
                       {
                           if (isCancelled)
                           {
                               currentBaselineDTO = null;
                               return;
                           }
                           if (null != error)
                           {

                               currentBaselineDTO = null;
                               ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets,
                                                       ChangeSetExplorerResources.ErrorInCompare, error);
                               return;
                           }
                           currentBaselineDTO = result;
                           return;
                       });

            // Parse all baselines
            if (null != currentBaselineDTO && 0 != currentBaselineDTO.TotalEntries && null != currentBaselineDTO.BaselinesInRepository)
            {
                // Only index 0 is read, since the query names a single baseline.
                baselineName = String.Format("{0}:{1}", currentBaselineDTO.BaselinesInRepository[0].Id, currentBaselineDTO.BaselinesInRepository[0].Name);
                return currentBaselineDTO.BaselinesInRepository[0].ComponentItemId;
            }

            baselineName = null;
            return null;
        }
        #endregion

        /// <summary>
        /// Builds a ChangeSetConfigInput in Compare mode for outgoing changes, with no preset
        /// change set ids. ContextID and ContextIDType name one side for the view. workspaceNameA
        /// and workspaceNameB label the two "only in" groups, and the container ids tell it where
        /// each side's component lives. The view is fetched from the provider on every call.
        /// </summary>
        private void SetConfigAndCallCE(String componentId, String repoURL,
                                        String contextID, String contextType,
                                        String workspaceNameA, String workspaceNameB,
                                        ParmsContext contextA, ParmsContext contextB,
                                        string componentContainerItemIdA, string componentContainerItemIdB)
        {
            // Setup the config object and call the ChangeSetExplorer
            ChangeSetConfigInput configInput = new ChangeSetConfigInput()
            {
                ChangeSetIDs = null,
                ComponentID = componentId,
                IsInComing = false,
                Mode = ChangeSetConfigInput.OpenMode.Compare,
                RepositoryURL = repoURL,
                ContextID = contextID,
                ContextIDType = contextType,
                OnlyInGroupNameA = workspaceNameA,
                OnlyInGroupNameB = workspaceNameB,
                ContextA = contextA,
                ContextB = contextB,
                ComponentContainerItemIdA = componentContainerItemIdA,
                ComponentContainerItemIdB = componentContainerItemIdB,
            };

            // The view is assumed to be non-null here; it is dereferenced straight away to show
            // the compare.
            ChangeSetExplorerView changeSetExplorerView = changeSetExplorerPackage.GetChangeSetExplorerView();
            changeSetExplorerView.ShowChangeSets(configInput);
        }
    }
}
