namespace com.ibm.team.filesystem.client.workitems
{
    using com.ibm.team.filesystem.client.workitems.rest.parameters;
    using com.ibm.team.filesystem.workitems.hierarchy;
    using com.ibm.team.filesystem.workitems.rest;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.scm.rich.rest.dto;

    /// <summary>
    /// The service name string is the routing key for these calls, so renaming the interface or
    /// namespace must not zenvonor.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.workitems.IFileSystemWorkItemRestClient")]
    public interface IFileSystemWorkItemRestClient
    {
        /// <summary>
        /// Delivers the changes and resolves the linked work items in one call, returning a result
        /// DTO rather than throwing for each item.
        /// </summary>
        DeliverAndResolveResultDTO postDeliverAndResolve(ParmsPostDeliverAndResolve parms, IProgressMonitor monitor);
        SubmitForReviewResultDTO postSubmitForReview(ParmsPostSubmitForReview parms, IProgressMonitor monitor);
        /// <summary>
        /// Add a work item to a change set.
        /// </summary>
        void postAddWorkItem(ParmsPostChangeSetWorkItem parms, IProgressMonitor monitor);
        /// <summary>
        /// Remove a work item from a change set.
        /// </summary>
        void postRemoveWorkItem(ParmsPostChangeSetWorkItem parms, IProgressMonitor monitor);
        /// <summary>
        /// Returns a single root DTO for the work item hierarchy described by the parameters.
        /// </summary>
        WorkItemHierarchyRootDTO getWorkItemHierarchy(ParmsWorkItemHierarchy parms, IProgressMonitor monitor);
        void postRefreshWorkItems(ParmsRefreshItems parms, IProgressMonitor monitor);
        /// <summary>
        /// Finds the workspace a code review would target for the given parameters.
        /// </summary>
        ScmWorkspace getCodeReviewTargetStream(ParmsGetCodeReviewTargetStream parm, IProgressMonitor monitor);
    }  

} 
