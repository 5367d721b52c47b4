namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.conflict;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    /// <summary>
    /// Resolves conflicts with the proposed (incoming) content, with the request an
    /// EvaluateResolveWithProposedOperation built and the user confirmed.
    /// </summary>
    public class ResolveWithProposedOperation : AbstractOperation
    {
        private readonly ParmsResolveWithProposed parms;
        private readonly string cfa;
        /// <summary>
        /// Set once the user has been asked about changes the resolve requires, so that a rerun
        /// does not ask again.
        /// </summary>
        public bool flagMissingRequiredChanges = false;
        /// <summary>
        /// The answer to the missing-required-changes dilemma ("continue" or "cancel"); null until
        /// the user is asked.
        /// </summary>
        public string MissingRequiredChangesDilemmaHandler { get; set; }
        public ResolveWithProposedResultDTO Result { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public ResolveWithProposedOperation(ParmsResolveWithProposed parms, string cfa)
        {
            this.parms = parms;
            this.cfa = cfa;
            OutOfSyncDilemma = new OutOfSyncDilemma();
        }

        /// <summary>
        /// Returns false when the server cancels, for a dilemma the result names.
        /// </summary>
        override public bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveWithProposedOperation_progress, 10);
            try
            {
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.missingRequiredChangesDilemmaHandler = MissingRequiredChangesDilemmaHandler;
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.ResolveWithProposed(cfa, parms, new SubProgressMonitor(monitor, 8));
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
