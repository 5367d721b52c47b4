/*
 * Marks the nodes of the pending-changes tree that relate to files with build errors, then shows
 * or hides the control's build-error message. Deorate runs Run through an OperationRunner with a
 * hidden progress viewer. Run resolves the error file paths to item ids and component ids,
 * UpdateNodes adds to each matching node's BuildErrorCount, and DecorateNodes colors every node
 * whose count is positive. RunCompleted then uses Run's result to show or hide the message. Clear
 * resets counts, colors and overlays through ClearNodes. All three tree walks skip workspace and
 * baseline-group nodes together with their whole subtrees.
 */
namespace com.ibm.team.filesystem.ui.core {
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Threading;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.RTC.NET.diagnostic;

    public class DecorateBuildErrors {

        private const string COLOR_BUILD_ERROR = "#FFFF0000";
        private readonly PendingChangesControl control;
        private readonly List<string> erroneousFiles;
        private readonly PCTreeItem treeItemRoots;
        /// <summary>
        /// Deorate resets this flag, and only a matching component node sets it, so file matches
        /// alone never cause the message to be shown.
        /// </summary>
        private bool errorFound;

        public DecorateBuildErrors(PendingChangesControl control, List<string> erroneousFiles,
            PCTreeItem treeItemRoots) {
            this.control = control;
            this.erroneousFiles = erroneousFiles;
            this.treeItemRoots = treeItemRoots;
        }

        public void Deorate() {
            RTCTrace.Msg(TraceLevel.Info, "Executing DecorateBuildErrors.Deorate()...");
            errorFound = false;
            IProgressViewer progressViewer = new HiddenProgressViewer();
            var runner = new OperationRunner<object, bool>(progressViewer);
            runner.Run(Run, null, RunCompleted);
        }

        public void Clear() {
            RTCTrace.Msg(TraceLevel.Info, "Executing DecorateBuildErrors.Clear()...");
            ClearNodes(treeItemRoots);
            // Hiding the message is queued on the control's Dispatcher at Background priority, so
            // it runs on the control's thread rather than on the caller's.
            control.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(control.HideInformationMessage));
        }


        private bool Run(object input, IProgressMonitor monitor) {

            var components = new HashSet<string>();
            var fileItems = new HashSet<string>();

            // Each early exit clears any earlier decoration and returns false, and RunCompleted
            // then hides the message.
            if (erroneousFiles == null || erroneousFiles.Count == 0) {
                Clear();
                return false;
            }

            // The copy file area root is passed along with the paths to the lookup; without a root
            // nothing is resolved.
            var uncAreaRoot = SyncCache.Instance.GetCopyFileArea();
            if (string.IsNullOrEmpty(uncAreaRoot)) {
                Clear();
                return false;
            }

            var resPropDtos = FilesystemClient.DefaultInstance.GetResourceProperties(uncAreaRoot, 
                erroneousFiles.ToArray(), false, monitor);
            if (resPropDtos == null) {
                Clear();
                return false;
            }

            // Every returned entry adds its item id, and its component id is added only when it
            // has a share. Because these are sets, several error files in one component yield that
            // component id once.
            foreach (var resPropDto in resPropDtos) {
                fileItems.Add(resPropDto.ItemId);
                if (resPropDto.Share != null) {
                    components.Add(resPropDto.Share.ComponentItemId);
                }
            }

            // Counts are added to whatever values the nodes already hold; only ClearNodes sets
            // them back to zero.
            UpdateNodes(treeItemRoots, components, fileItems);
            DecorateNodes(treeItemRoots);
            return errorFound;
        }

        private void UpdateNodes(PCTreeItem node, HashSet<string> componentIds, HashSet<string> fileIds) {
            foreach (var item in node) {
                var pcretItem = (PCTreeItem) item;

                if (pcretItem.Type == PCTreeItemType.WORKSPACE ||
                    pcretItem.Type == PCTreeItemType.CURRENTBASELINES ||                    
                    pcretItem.Type == PCTreeItemType.FLOWTARGETBASELINES) {
                    // The continue comes before the recursive call, so the children of these nodes
                    // are never visited either.
                    continue;
                }

                if (pcretItem.Type == PCTreeItemType.COMPONENT) {                
                    var compoDTO = pcretItem.Handle as ComponentSyncDTO;
                    if (compoDTO != null && componentIds.Contains(compoDTO.ComponentItemId)) {
                        // A component node gets one count for containing any error file, no matter
                        // how many such files it has.
                        pcretItem.BuildErrorCount++;
                        errorFound = true;
                    }
                } else if (pcretItem.Type == PCTreeItemType.LOCALCHANGE) {
                    var localChangeDTO = pcretItem.Handle as LocalChangeSyncDTO;
                    if (localChangeDTO != null && fileIds.Contains(localChangeDTO.TargetVersionableItemId)) {
                        var compoDTO = pcretItem.FindHandleOfType<ComponentSyncDTO>();
                        // A local change counts only when its file also appears in the outgoing
                        // change sets of its enclosing component.
                        if (compoDTO != null && FoundInOutgoingChangeSets(compoDTO, localChangeDTO.TargetVersionableItemId)) {

                            // Walks upward from the change, adding one to it and to each ancestor
                            // until the component node, which this walk does not raise. Example: a
                            // change two levels below its component raises itself and its parent
                            // by one each.
                            var parent = pcretItem;
                            while (parent.Type != PCTreeItemType.COMPONENT) {
                                parent.BuildErrorCount++;
                                parent = parent.Parent;
                            }
                        }                       
                    }
                } else if (pcretItem.Type == PCTreeItemType.CHANGE) {
                    var changeSyncDTO = pcretItem.Handle as ChangeSyncDTO;
                    // A CHANGE node counts on a file-id match alone, without the outgoing
                    // change-set check used for local changes.
                    if (changeSyncDTO != null && fileIds.Contains(changeSyncDTO.VersionableItemId)) {
                        var parent = pcretItem;
                        while (parent.Type != PCTreeItemType.COMPONENT) {
                            parent.BuildErrorCount++;
                            parent = parent.Parent;
                        }                        
                    }
                }

                // Give a try for a child node, recursively
                UpdateNodes(pcretItem, componentIds, fileIds);
            }
        }

        private void DecorateNodes(PCTreeItem node) {
            foreach (var item in node) {
                var pcretItem = (PCTreeItem)item;

                if (pcretItem.Type == PCTreeItemType.WORKSPACE ||
                    pcretItem.Type == PCTreeItemType.CURRENTBASELINES ||
                    pcretItem.Type == PCTreeItemType.FLOWTARGETBASELINES) {
                    continue;
                }

                // Any positive count gets COLOR_BUILD_ERROR, and component nodes also get the
                // error overlay in slot 4.
                if (pcretItem.BuildErrorCount > 0) {
                    pcretItem.DisplayNameColor = COLOR_BUILD_ERROR;

                    if (pcretItem.Type == PCTreeItemType.COMPONENT) {
                        pcretItem.Overlay4 = "images\\error_ovr.gif";
                    }
                }

                // Give a try for a child node, recursively
                DecorateNodes(pcretItem);
            }
        }

        private static void ClearNodes(PCTreeItem node) {
            foreach (var item in node) {
                var pcretItem = (PCTreeItem)item;

                if (pcretItem.Type == PCTreeItemType.WORKSPACE ||
                    pcretItem.Type == PCTreeItemType.CURRENTBASELINES ||
                    pcretItem.Type == PCTreeItemType.FLOWTARGETBASELINES) {
                    continue;
                }

                // Restores the values that DecorateNodes and UpdateNodes changed; the color goes
                // back to the node's DefaultDisplayNameColor.
                pcretItem.BuildErrorCount = 0;
                pcretItem.DisplayNameColor = pcretItem.DefaultDisplayNameColor;

                if (pcretItem.Type == PCTreeItemType.COMPONENT) {
                    pcretItem.Overlay4 = null;
                }

                // Give a try for a child node, recursively
                ClearNodes(pcretItem);
            }
        }

        private bool FoundInOutgoingChangeSets(ComponentSyncDTO compoDTO, string fileItemId) {
            var found = false;

            // Change sets after the basis are searched first. Baselines are searched only if that
            // finds nothing, and the loop stops at the first baseline that holds the file.
            if (compoDTO.OutgoingChangeSetsAfterBasis != null) {
                found = FoundInOutgoingChangeSets(compoDTO.OutgoingChangeSetsAfterBasis, fileItemId);
            }

            if (!found && compoDTO.OutgoingBaselines != null) {
                foreach (var blDTO in compoDTO.OutgoingBaselines) {
                    if (blDTO.ChangeSets != null) {
                        found = FoundInOutgoingChangeSets(blDTO.ChangeSets, fileItemId);
                    }
                    if (found) {
                        break;
                    }
                }
            }
            
            return found;
        }

        /// <summary>
        /// Searches change sets, their change folders and those folders' changes for an exact,
        /// case-sensitive id match. Null Changes arrays are skipped, and the found flag breaks out
        /// of all three loops at the first hit.
        /// </summary>
        private static bool FoundInOutgoingChangeSets(ChangeSetSyncDTO[] csDTOs, string fileItemId) {
            var found = false;

            foreach (var csDTO in csDTOs) {
                if (csDTO.Changes != null) {
                    foreach (var changeFolderDTO in csDTO.Changes) {
                        if (changeFolderDTO.Changes != null) {
                            foreach (var changeDTO in changeFolderDTO.Changes) {
                                if (string.Equals(changeDTO.VersionableItemId, fileItemId)) {
                                    found = true;
                                    break;
                                }
                            }
                            if (found) {
                                break;
                            }
                        }
                    }
                    if (found) {
                        break;
                    }
                }
            }
            
            return found;
        }

        private void RunCompleted(object input, bool result, bool isCancelled, System.Exception error) {

            // After a cancelled run or an error the message is left as it was; errors are only
            // traced.
            if (isCancelled) {
                return;
            }
            if (error != null) {
                RTCTrace.Msg(TraceLevel.Error, "Error while decorating Pending Changes view for build errors.\n" + error);
                return;
            }

            if (result) {
                control.ShowBuildErrorInformationMessage();
            }
            else {
                control.HideInformationMessage();
            }
        }
    }
}
