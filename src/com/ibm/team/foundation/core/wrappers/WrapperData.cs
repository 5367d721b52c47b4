/*
 * A plain property bag describing a wrapped repository item. Its static helpers join two ids with
 * a "::" separator and split them back apart.
 */
using System;

namespace com.ibm.team.foundation.core.wrappers
{
    public class WrapperData
    {
        public String RepoURL
        {
            get;
            set;
        }

        public String RepoId
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        public String ItemId
        {
            get;
            set;
        }

        public String TypeId
        {
            get;
            set;
        }

        public String OwiningPA
        {
            get;
            set;
        }

        public String OwningProcessArea
        {
            get;
            set;
        }

        public Uri IconUri
        {
            get;
            set;
        }

        public static string CombineIds(String id1, String id2)
        {
            // Null ids format as empty text, so CombineIds(null, "q") gives "::q", which
            // GetItemIds then rejects.
            return String.Format("{0}::{1}", id1, id2);
        }

        public static Boolean GetItemIds(string combinedString, out string itemid, out string queryId)
        {
            itemid = queryId = null;
            if(!string.IsNullOrEmpty(combinedString))
            {
                // Empty pieces are dropped, so "abc::def" and "::abc::def" both give abc and def.
                // "abc", "abc::" and "a::b::c" give false. On every false return both outs stay
                // null.
                String[] splittedIds = combinedString.Split(new String[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                if (splittedIds.Length == 2)
                {
                    itemid = splittedIds[0];
                    queryId = splittedIds[1];
                    return true;
                }
            }
            return false;
        }
    }
}
