using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What an automatic merge does with content for which no storage merger is known. By default
    /// it stops and the result reports the content.
    /// </summary>
    public static class MissingStorageMergerDilemma
    {
        /// <summary>
        /// A new handler with the default on each call, so that a caller changing it changes no
        /// other request.
        /// </summary>
        public static ParmsMissingStorageMergerDilemmaHandler DefaultInstance
        {
            get
            {
                ParmsMissingStorageMergerDilemmaHandler handler = new ParmsMissingStorageMergerDilemmaHandler();
                handler.generalStorageMergerInstruction = DilemmaInstructions.CANCEL;
                return handler;
            }
        }
    }
}
