/*
 * Turns the advise strings sent by the server into AdviseType values through a fixed lookup table.
 * Any string not in the table maps to AdviseType.UNKNOWN instead of throwing, so a new server
 * value degrades to UNKNOWN.
 */
using System.Collections.Generic;

namespace com.ibm.team.process.ui.teamadvisor.data
{
    /// <summary>
    /// Class that contains the methods that will translate the advise string from the server into the local enumeration
    /// </summary>
    class ServerAdviseTypes
    {
        /// <summary>
        /// The table can use the constants declared below it because const values are fixed at
        /// compile time, so declaration order does not matter here.
        /// </summary>
        private static IDictionary<string, AdviseType> adviseTypes = new Dictionary<string, AdviseType> { 
            {VAL_WORKITEM, AdviseType.WORKITEM }, 
            {VAL_COMMENT, AdviseType.COMMENT},
            {VAL_WORKITEM_AND_COMMENT, AdviseType.WORKITEM_AND_COMMENT}, 
            {VAL_WORKITEM_OR_COMMENT, AdviseType.WORKITEM_OR_COMMENT},
            {VAL_CHANGE, AdviseType.CHANGE},
            {VAL_DELIVER, AdviseType.DELIVER},
            {VAL_ENDWORK, AdviseType.ENDWORK},
            {VAL_INCOMING_CHANGE, AdviseType.INCOMING_CHANGE},
            {VAL_OUTGOING_CHANGE, AdviseType.OUTGOING_CHANGE},
            {VAL_CONFLICTING_CHANGE, AdviseType.CONFLICTING_CHANGE}}; 

        private const string VAL_WORKITEM = "workitem"; 
        private const string VAL_COMMENT = "comment"; 
        private const string VAL_WORKITEM_OR_COMMENT = "workitem-or-comment"; 
        private const string VAL_WORKITEM_AND_COMMENT = "workitem-and-comment";
        private const string VAL_CHANGE = "change";
        private const string VAL_DELIVER = "deliver";
        private const string VAL_ENDWORK = "endwork";
        private const string VAL_INCOMING_CHANGE = "incoming-change";
        private const string VAL_OUTGOING_CHANGE = "outgoing-change";
        private const string VAL_CONFLICTING_CHANGE = "conflicting-change";

        /// <summary>
        /// Matching is exact and case-sensitive with the default string comparer: "deliver" gives
        /// DELIVER, but "Deliver" gives UNKNOWN. A null argument makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        internal static AdviseType GetAdviseType(string adviseString)
        {
            if (adviseTypes.ContainsKey(adviseString))
                return adviseTypes[adviseString];
            else
                return AdviseType.UNKNOWN; 
        }
    }
}
