using System.Collections.Generic;

namespace com.ibm.team.process.ui.teamadvisor.data
{
    /// <summary>
    /// Class that contains the methods that will translate the advise string from the server into the local enumeration
    /// </summary>
    class ServerAdviseTypes
    {
        /// <summary>
        /// The constants below are compile-time values, so declaring them after this initializer is
        /// fine.
        /// </summary>
        private static IDictionary<string, AdviseType> adviseTypes = new Dictionary<string, AdviseType> { 
            {VAL_WORKITEM, AdviseType.WORKITEM }, 
            {VAL_COMMENT, AdviseType.COMMENT},
            {VAL_WORKITEM_AND_COMMENT, AdviseType.WORKITEM_AND_COMMENT}, 
            {VAL_WORKITEM_OR_COMMENT, AdviseType.WORKITEM_OR_COMMENT}}; 

        private const string VAL_WORKITEM = "workitem"; 
        private const string VAL_COMMENT = "comment"; 
        private const string VAL_WORKITEM_OR_COMMENT = "workitem-or-comment"; 
        private const string VAL_WORKITEM_AND_COMMENT = "workitem-and-comment";

        internal static AdviseType GetAdviseType(string adviseString)
        {
            // A null string throws from ContainsKey rather than yielding UNKNOWN.
            if (adviseTypes.ContainsKey(adviseString))
                return adviseTypes[adviseString];
            else
                return AdviseType.UNKNOWN; 
        }
    }
}
