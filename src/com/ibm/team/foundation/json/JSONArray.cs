using System.Collections.Generic;

namespace com.ibm.team.foundation.json
{
    /// <summary>
    /// A JSON array: a list of values of the kinds a JSONObject holds. The indexer counts from 0,
    /// as for any list; Get counts from 1.
    /// </summary>
    public class JSONArray : List<object>
    {
        public JSONArray()
        {
        }

        /// <summary>
        /// The element at the given position, counted from 1: Get(1) is the first element, the
        /// same as this[0]. Throws ArgumentOutOfRangeException outside 1..Count.
        /// </summary>
        public object Get(int position)
        {
            return this[position - 1];
        }
    }
}
