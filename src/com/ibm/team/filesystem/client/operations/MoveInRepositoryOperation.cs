/*
 * Moves a resource to another component or parent folder on the server with one
 * FilesystemClient.MoveInRepository call. If no target component is given but a destination
 * sandbox folder is, the component id, parent id and component name are read from that folder's
 * resource properties. The constructor creates three dilemma objects whose Instruction values are
 * passed to the move; callers can replace them before Run. The server reply is stored in Result,
 * and Run returns true unless that reply reports cancellation.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.workspace;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Move files and folders within the repository (server-side)
    /// </summary>
    public class MoveInRepositoryOperation : com.ibm.team.foundation.core.operations.AbstractOperation
    {
        /// <summary>
        /// The resource to move; it must be shared, because its share's sandbox path is read in
        /// Run.
        /// </summary>
        private ResourcePropertiesDTO sourceProperties;
        private string targetComponentId;
        private string targetComponentName;
        /// <summary>
        /// May be replaced in Run by the destination folder's item id when the component is looked
        /// up from the folder.
        /// </summary>
        private string targetParentId;
        private string destinationFolder;

        /// <summary>
        /// The target may be given directly as component and parent ids, or indirectly as a sandbox
        /// folder; Run resolves the folder only when targetComponentId is null.
        /// </summary>
        public MoveInRepositoryOperation(ResourcePropertiesDTO sourceProperties, string destinationSandboxFolder, string targetComponentId, string targetComponentName, string targetParentId)
        {
            this.sourceProperties = sourceProperties;
            this.destinationFolder = destinationSandboxFolder;
            this.targetComponentId = targetComponentId;
            this.targetComponentName = targetComponentName;
            this.targetParentId = targetParentId;

            this.PendingChangesDilemma = new PendingChangesDilemma();
            this.OutOfSyncDilemma = new OutOfSyncDilemma();
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }
     
        /// <summary>
        /// Null until Run finishes the move call, then holds the server's reply.
        /// </summary>
        public MoveFoldersInWorkspaceResultDTO Result
        {
            get;
            set;
        }

        public bool flagConfigurationsWithUnCheckedInChanges;

        public PendingChangesDilemma PendingChangesDilemma { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }


        /// <summary>
        /// Uses 20 progress units: 10 for the optional destination lookup and 10 for the move
        /// itself.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            string message = this.targetComponentName;
            if (this.targetComponentName == null)
            {
                message = FilesystemClientResources.MOVING_IN_REPOSITORY;
            }
            else
            {
                message = string.Format(FilesystemClientResources.MOVING_TO_COMPONENT, this.targetComponentName);
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 20);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                // Commands are run against the source's share sandbox path, which is also used to
                // resolve the destination folder.
                string sharingPath = this.sourceProperties.Share.SandboxPath; // folder wehre the move operation is running - mandatory for some commands 

                // The folder lookup overwrites all three target fields, including any
                // targetParentId passed to the constructor.
                if (this.targetComponentId == null && this.destinationFolder != null)
                {
                    ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(
                        sharingPath, 
                        this.destinationFolder, 
                        false,
                        new SubProgressMonitor(monitor, 10)
                    );

                    // If the destination folder is not shared, the component stays null and the
                    // check below throws.
                    if (properties.Share != null)
                    {
                        this.targetComponentId = properties.Share.ComponentItemId;
                        this.targetParentId = properties.ItemId;
                        this.targetComponentName = properties.Share.ComponentName;
                        monitor.Subtask = string.Format(
                            FilesystemClientResources.MOVING_TO_COMPONENT, 
                            this.targetComponentName
                        );
                    }
                }

                if (this.targetComponentId == null)
                {
                    // The message names the destination folder, which may itself be null when
                    // neither target form was given.
                    throw new com.ibm.team.repository.TeamRepositoryException(
                        string.Format(FilesystemClientResources.MOVE_IN_REPO_FAILED_DEST_FOLDER_NOT_SHARED, this.destinationFolder)
                    );
                }
                
                // Do the move in repository
                this.Result = client.MoveInRepository(            
                    sharingPath,
                    this.sourceProperties,                 
                    this.targetComponentId, 
                    this.targetComponentName, 
                    this.targetParentId, 
                    PendingChangesDilemma.Instruction, 
                    OutOfSyncDilemma.Instruction, 
                    UpdateSandboxDilemma.Instruction,
                    new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }

            // Reached only when the move call returned, so Result is set here; exceptions from the
            // lookup or the move leave Run instead.
            return !this.Result.Cancelled;
        }
    }
}
