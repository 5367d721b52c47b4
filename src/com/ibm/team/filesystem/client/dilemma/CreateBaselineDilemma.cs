using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// How creating a baseline treats conflicted configurations and the active change sets,
    /// inaccessible or missing configurations of subcomponents: by default it stops on each and
    /// reports it, so the caller can ask and try again with that direction set to continue.
    /// </summary>
    public static class CreateBaselineDilemma
    {
        /// <summary>
        /// A new handler with every direction set to cancel; callers change their own copy.
        /// </summary>
        public static ParmsCreateBaselineDilemmaHandler DefaultInstance
        {
            get
            {
                ParmsCreateBaselineDilemmaHandler handler = new ParmsCreateBaselineDilemmaHandler();
                handler.conflictedConfigurationsDirection = DilemmaInstructions.CANCEL;
                handler.conflictedConfigurationsInSubcomponentsDirection = DilemmaInstructions.CANCEL;
                handler.activeChangeSetsInSubcomponentsDirection = DilemmaInstructions.CANCEL;
                handler.inaccessibleConfigurationsInSubcomponentsDirection = DilemmaInstructions.CANCEL;
                handler.notFoundConfigurationsInSubcomponentsDirection = DilemmaInstructions.CANCEL;
                return handler;
            }
        }
    }
}
