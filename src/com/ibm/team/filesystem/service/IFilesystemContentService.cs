namespace com.ibm.team.filesystem.service.@internal.rest
{
    using System;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.foundation.dtos;

    /// <summary>
    /// This interface describes methods for retrieving and evaluating state
    /// data on files and directories on the underling operating system.
    /// </summary>
    
    [RestServiceName("com.ibm.team.filesystem.service.internal.rest.IFilesystemContentService")]
    public interface IFilesystemContentService
    {
        /// <summary>
        /// Returns the contents of the specified file.
        /// </summary>
        /// 
        /// <param name="parmsFor">  -  Optional. Document in progress.</param>
        /// <param name="workspaceItemId">The item identifier for the desired workspace</param>
        /// <param name="componentItemId">The item identifier for the desired component</param>
        /// <param name="fileNameOrPath">The name or relative path name of the file to return</param>
        /// <param name="monitor">A progress monitor to use to indicate that this routine is active.</param>
        /// <returns>NOT NULL.  Array of bytes with contents of the requested file.</returns>
        byte[] getContent(
            ParmsGetContentForFileState parmsFor,
            string workspaceItemId, string componentItemId, string fileNameOrPath,
            IProgressMonitor monitor);

        /// <summary>
        /// Returns the contents of the specified file.
        /// </summary>
        /// 
        /// <param name="parmsFor">  -  Optional. Document in progress.</param>
        /// <param name="workspaceItemId">The item identifier for the desired workspace</param>
        /// <param name="componentItemId">The item identifier for the desired component</param>
        /// <param name="monitor">A progress monitor to use to indicate that this routine is active.</param>
        /// <returns>NOT NULL.  Array of bytes with contents of the requested file.</returns>
        byte[] getContent(
            ParmsGetContentForFileState parmsFor,
            string workspaceItemId, string componentItemId,
            IProgressMonitor monitor);

    }
}
