/*
 * Creates a snapshot of one workspace and works through the problems the server reports when
 * creation fails. CreateOperation shows a modal dialog and builds a CreateSnapshotOperation from
 * the user's choices, or returns null if the dialog is not confirmed. When creation succeeds and a
 * search view provider was given, RunCompleted opens a snapshot search for the workspace.
 * HandleOperationFailure checks the problem fields of the result DTO in a fixed order and acts
 * only on the first one that applies. Conflicts only show a message. Confirmable problems ask
 * OK/Cancel, set a flag on the operation and a direction on one of its dilemma objects, then rerun
 * that same operation object.
 */
namespace com.ibm.team.filesystem.ui.handlers {
    using System;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.filesystem.ui.uiutil;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.foundation.ui.search;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.common.wrappers;
    /// <summary>
    /// Handles the create new snapshot command.
    /// </summary>
    public class CreateSnapshotHandler : OperationCommandHandler {
        private readonly WorkspaceWrapper wrapper;
        /// <summary>
        /// Null when the two-argument constructor is used; RunCompleted then skips the follow-up
        /// snapshot search.
        /// </summary>
        private ISearchViewProvider searchViewProvider;

        /// <summary>
        /// Initializes the create new snapshot command.
        /// </summary>
        public CreateSnapshotHandler(DependencyObject parent, WorkspaceWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewSnapshotCommand) {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        public CreateSnapshotHandler(DependencyObject parent, WorkspaceWrapper wrapper)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewSnapshotCommand) {
            this.wrapper = wrapper;
            this.searchViewProvider = null;
        }

        public override string ActionTitle {
            get { return FilesystemUILibraryResources.NewSnapshotTitle; }
        }

        protected override string ErrorMessage {
            get { return FilesystemUILibraryResources.ProblemCreatingSnapshot; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            // The workspace name fills the placeholder in the localized dialog title.
            string dialogTitle = string.Format(FilesystemUILibraryResources.NewSnapshot, wrapper.Name);

            // NewSnapshotName is passed as the name the dialog starts with.
            CreateSnapshotDialog dialog = new CreateSnapshotDialog(ParentControl, dialogTitle, wrapper, FilesystemUILibraryResources.NewSnapshotName);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult.HasValue && dialog.DialogResult.Value) {
                // Excluded components, name, description and the force-baseline option all come
                // from the confirmed dialog.
                return new CreateSnapshotOperation(wrapper, dialog.ExcludedComponents, dialog.SnapshotName, dialog.Description, dialog.ForceBaselineCreation);
            }
            return null;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            // A missing workspace is the only condition that disables the command.
            if (wrapper == null) {
                return false;
            }
            return true;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error) {
            // On cancel or error the search step is skipped and only the base handling runs.
            if (cancelled || error != null) {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            // A failure while opening the snapshot search is reported through ExceptionHandler and
            // does not stop the base completion below.
            try {
                if (operation != null && operation is CreateSnapshotOperation) {
                    var createBaselineSetResultDTO = (operation as CreateSnapshotOperation).Result;
                    // The search runs only if the result carries a created baseline set and a
                    // search view provider exists.
                    if (createBaselineSetResultDTO != null && createBaselineSetResultDTO.BaselineSet != null && searchViewProvider != null) {
                        ShowSnapshotsHandler showSnapShotHandler = new ShowSnapshotsHandler(wrapper, searchViewProvider);
                        showSnapShotHandler.SearchSnapShots();
                    }
                }
            } catch (Exception ex) {
                ExceptionHandler.Handle(this.ParentControl, ActionTitle, ErrorMessage, ex);
            }

            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Returns false when the problem was shown to the user and handling ends. Returns true
        /// when the operation was rerun after a confirmation. Falls back to the base handling for
        /// another operation type, a missing result, or when no check below applies.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation) {
            var createSnapShotOperation = operation as CreateSnapshotOperation;
            if (createSnapShotOperation == null) {
                return base.HandleOperationFailure(operation);
            }

            var createSnapShotResultDto = createSnapShotOperation.Result;
            if (createSnapShotResultDto == null) {
                return base.HandleOperationFailure(operation);
            }

            // Out-of-sync shares are passed to the operation's own OutOfSyncDilemma; this method
            // then returns false without rerunning.
            if (createSnapShotResultDto.OutOfSyncShares != null) {
                createSnapShotOperation.OutOfSyncDilemma.Handle(base.ParentControl, ActionTitle,
                    createSnapShotResultDto.OutOfSyncShares);
                return false;
            }

            // Conflicting configurations block creation: only an information message, no retry. A
            // length of 1 picks the singular text, any other length the plural.
            if (createSnapShotResultDto.ConfigurationsWithConflicts != null) {
                var title = FilesystemUILibraryResources.CreateSnapshotDilemma_CannotCreateSnapshot;
                string message;
                if (createSnapShotResultDto.ConfigurationsWithConflicts.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ConflictedConfiguration;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ConflictedConfigurations;
                }
                MessageDialog.Info(title, message);
                return false;
            }

            // Conflicts inside subcomponents are treated the same way: informational and final.
            if (createSnapShotResultDto.ConfigurationsWithConflictsInSubcomponents != null) {
                var title = FilesystemUILibraryResources.CreateSnapshotDilemma_CannotCreateSnapshot;
                string message;
                if (createSnapShotResultDto.ConfigurationsWithConflictsInSubcomponents.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ConflictedConfigurationInSubcomponent;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ConflictedConfigurationsInSubcomponents;
                }
                MessageDialog.Info(title, message);
                return false;
            }

            // The flag ensures each confirmable problem is asked about at most once per operation
            // object. Suppose a rerun reports both active change sets and missing subcomponents
            // again. The active change set check is then skipped by its flag, and the missing
            // subcomponent prompt is shown instead.
            if (createSnapShotResultDto.InaccessibleConfigurationsInSubcomponents != null && !createSnapShotOperation.flagInaccessibleConfigurationsInSubcomponents) {
                string title = FilesystemUILibraryResources.CreateSnapshotdilemma_ConfirmSnapshotCreation;

                string message;
                int inaccessibleComponentCount = createSnapShotResultDto.InaccessibleConfigurationsInSubcomponents.Length;
                // With exactly one inaccessible configuration, its component item id is put into
                // the message. With, say, 4, the message is formatted with the count 4 instead.
                if (inaccessibleComponentCount == 1) {
                    rest.client.core.ConfigurationDescriptorDTO inaccessibleComponent = createSnapShotResultDto.InaccessibleConfigurationsInSubcomponents[0];
                    message = String.Format(FilesystemUILibraryResources.CreateSnapshotDilemma_InaccessibleSubcomponent, inaccessibleComponent.ComponentItemId);
                } else {
                    message = String.Format(FilesystemUILibraryResources.CreateSnapshotDilemma_InaccessibleSubcomponents, inaccessibleComponentCount);
                }

                // Cancel is the default button, so dismissing the prompt declines.
                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);
                // The flag is set before the answer is checked, so a declined prompt is not shown
                // again for this operation either.
                createSnapShotOperation.flagInaccessibleConfigurationsInSubcomponents = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                // This direction is set before the rerun so the operation's dilemma handler can
                // act on it on the next attempt.
                createSnapShotOperation.CreateBaselineSetDilemmaHandler.inaccessibleConfigurationsInSubcomponentsDirection = "continue";
                // The same operation object is rerun, keeping every flag and direction set so far;
                // a further failure moves on to the next unanswered problem.
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }


            // Unchecked-in changes use the "cannot create" title but still offer OK/Cancel.
            // Confirming sets the pending changes instruction to "no" and reruns.
            if (createSnapShotResultDto.ConfigurationsWithUncheckedInChanges != null && !createSnapShotOperation.flagConfigurationsWithUnCheckedInChanges) {
                var title = FilesystemUILibraryResources.CreateSnapshotDilemma_CannotCreateSnapshot;
                string message;
                if (createSnapShotResultDto.ConfigurationsWithUncheckedInChanges.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_UncheckedInChange;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_UncheckedInChanges;
                }
                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);

                createSnapShotOperation.flagConfigurationsWithUnCheckedInChanges = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                createSnapShotOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }


            // Unchecked-in changes in subcomponents set the subcomponent instruction instead,
            // leaving the top-level one as it was.
            if (createSnapShotResultDto.ConfigurationsWithUncheckedInChangesInSubcomponents != null && !createSnapShotOperation.flagConfigurationsWithUncheckedInChangesInSubcomponents) {
                var title = FilesystemUILibraryResources.CreateSnapshotdilemma_ConfirmSnapshotCreation;
                string message;
                if (createSnapShotResultDto.ConfigurationsWithUncheckedInChangesInSubcomponents.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_UncheckedInChangesInSubcomponent;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_UncheckedInChangesInSubcomponents;
                }
                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);
                createSnapShotOperation.flagConfigurationsWithUncheckedInChangesInSubcomponents = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                createSnapShotOperation.PendingChangesDilemma.Instruction.pendingChangesInSubcomponentsInstruction = "no";
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }

            // Active change sets in the configurations are confirmed the same way, with the
            // direction set on the baseline set dilemma handler.
            if (createSnapShotResultDto.ActiveChangeSetsInConfigurations != null && !createSnapShotOperation.flagActiveChangeSetsInConfigurations) {
                var title = FilesystemUILibraryResources.CreateSnapshotdilemma_ConfirmSnapshotCreation;
                string message;
                if (createSnapShotResultDto.ActiveChangeSetsInConfigurations.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ActiveChangeSetsInConfiguration;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ActiveChangeSetsInConfigurations;
                }
                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);

                createSnapShotOperation.flagActiveChangeSetsInConfigurations = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                createSnapShotOperation.CreateBaselineSetDilemmaHandler.activeChangeSetsInConfigurationsDirection = "continue";
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }

            // Active change sets in subcomponents are handled like the previous check, with their
            // own flag and direction.
            if (createSnapShotResultDto.ActiveChangeSetsInSubcomponents != null && !createSnapShotOperation.flagActiveChangeSetsInSubcomponents) {
                string title = FilesystemUILibraryResources.CreateSnapshotdilemma_ConfirmSnapshotCreation;
                string message;
                if (createSnapShotResultDto.ActiveChangeSetsInSubcomponents.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ActiveChangeSetsInSubcomponent;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_ActiveChangeSetsInSubcomponents;
                }
                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);

                createSnapShotOperation.flagActiveChangeSetsInSubcomponents = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                createSnapShotOperation.CreateBaselineSetDilemmaHandler.activeChangeSetsInSubcomponentsDirection = "continue";
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }

            // Subcomponents not found in the workspace: confirming lets creation continue without
            // them being found.
            if (createSnapShotResultDto.NotFoundConfigurationsInSubcomponents != null && !createSnapShotOperation.flagNotFoundConfigurationsInSubcomponents) {
                var title = FilesystemUILibraryResources.CreateSnapshotdilemma_ConfirmSnapshotCreation;
                string message;
                if (createSnapShotResultDto.NotFoundConfigurationsInSubcomponents.Length == 1) {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_SubcomponentNotInWorkspace;
                } else {
                    message = FilesystemUILibraryResources.CreateSnapshotDilemma_SubcomponentsNotInWorkspace;
                }

                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);

                createSnapShotOperation.flagNotFoundConfigurationsInSubcomponents = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                createSnapShotOperation.CreateBaselineSetDilemmaHandler.notFoundConfigurationsInSubcomponentsDirection = "continue";
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }

            // There is a single message here, with no singular or plural choice, because only the
            // field's presence is tested.
            if (createSnapShotResultDto.EntireHierarchyNotIncludedInSnapshot != null && !createSnapShotOperation.flagEntireHierarchyNotIncludedInSnapshot) {
                var title = FilesystemUILibraryResources.CreateSnapshotdilemma_ConfirmSnapshotCreation;
                var message = FilesystemUILibraryResources.CreateSnapshotDilemma_EntireHierarchyNotInSnapshot;
                MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, title, message, MessageBoxResult.Cancel);

                createSnapShotOperation.flagEntireHierarchyNotIncludedInSnapshot = true;

                if (result != MessageBoxResult.OK) {
                    return false;
                }

                createSnapShotOperation.CreateBaselineSetDilemmaHandler.entireHierarchyNotInSnapshotDirection = "continue";
                base.RunOperationWithProgressViewer(createSnapShotOperation);
                return true;
            }

            // Reached when no field is set or every confirmable problem has already been asked
            // about.
            return base.HandleOperationFailure(operation);
        }
    }
}
