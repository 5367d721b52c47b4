namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.changeset;
    using com.ibm.team.foundation.core.operations;
    /// <summary>
    /// What every deliver shares: the answers to the dilemmas a deliver can stop at, the flags
    /// that record which questions the user has already answered (so a rerun does not ask them
    /// again) and the result of the last run.
    /// </summary>
    public abstract class AbstractDeliverOperation : AbstractOperation
    {
        public bool flagFlowToNonDefaultTarget = false;
        public bool flagComponentsToFlow = false;
        public bool flagConfigurationsWithUnCheckedInChanges = false;
        public bool flagHistoryReorderingRequired = false;

        /// <summary>
        /// By default the deliver stops at each of its dilemmas and the result reports it.
        /// </summary>
        protected AbstractDeliverOperation()
        {
            DeliverDilemmaHandler = DeliverDilemma.DefaultInstance;
            HistoryDilemmaHandler = new ParmsDeliveryRequiresHistoryReorderingDilemmaHandler();
            HistoryDilemmaHandler.deliveryRequiresHistoryReordering = DilemmaInstructions.CANCEL;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }

        public DeliverResultDTO Result { get; set; }

        public ParmsDeliverDilemmaHandler DeliverDilemmaHandler { get; set; }

        public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler HistoryDilemmaHandler { get; set; }

        public PendingChangesDilemma PendingChangesDilemma { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Whether the locks the deliver no longer needs are released without asking; null lets
        /// the server report them so the user can choose.
        /// </summary>
        public bool? AutoReleaseLocks { get; set; }
    }
}
