using com.ibm.team.filesystem.client.rest.parameters;

using com.ibm.team.filesystem.client.dilemma;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Provides a container for the deliver dilemmas which are needed on the
    /// allow dirty workspace cases
    /// </summary>
    public class DeliverDilemmas
    {
        public ParmsDeliverDilemmaHandler deliverDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler;

        /// <summary>
        /// create a DeliverDilemmas instance, populated with the default dilemma handlers for the
        /// deliver operation
        /// </summary>
        public static DeliverDilemmas GetDefaultDeliverDilemmas()
        {
            DeliverDilemmas deliverDilemmaContainer = new DeliverDilemmas
            {
                
                deliverDilemmaHandler = new ParmsDeliverDilemmaHandler
                {
                    flowComponents = "continue", // flowComponents
                    flowToNonDefault = "continue" // flowToNonDefault
                },
                pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler
                {
                    pendingChangesInstruction = "no" // pendingchangesinstruction
                },
                outOfSyncInstructions = new OutOfSyncDilemma().Instruction,
                sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction,
                deliveryRequiresHistoryReorderingDilemmaHandler = new ParmsDeliveryRequiresHistoryReorderingDilemmaHandler
                {
                    deliveryRequiresHistoryReordering = "continue"
                }
            };

            return deliverDilemmaContainer;
        }
    }
}
