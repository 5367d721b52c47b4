using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What a deliver does when it would change the components of the target, flow to a target
    /// that is not the default, flow with an incoming replace or have several participants. By
    /// default it stops on each and the result reports them.
    /// </summary>
    public static class DeliverDilemma
    {
        /// <summary>
        /// A new handler with the defaults on each call, so that a caller changing it changes no
        /// other request.
        /// </summary>
        public static ParmsDeliverDilemmaHandler DefaultInstance
        {
            get
            {
                ParmsDeliverDilemmaHandler handler = new ParmsDeliverDilemmaHandler();
                handler.flowComponents = DilemmaInstructions.CANCEL;
                handler.flowToNonDefault = DilemmaInstructions.CANCEL;
                handler.flowWithIncomingReplace = DilemmaInstructions.CANCEL;
                handler.multipleParticipantsDirection = DilemmaInstructions.CANCEL;
                return handler;
            }
        }
    }
}
