namespace com.ibm.team.workitem.ui.operationhandlers
{
    using System;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client.internalimpl;
    public class WorkItemURIUtil
    {        
        public const String WORKITEM_WEB_URI_KEY = "#action=com.ibm.team.workitem.viewWorkItem&id=";

        /// <summary>
        /// Returns null for empty input, a missing key, or an id that does not parse as an int.
        /// </summary>
        public static Nullable<int> GetId(String url)
        {
            try
            {
				if(String.IsNullOrEmpty(url)){
					return null;
                }
                int pos = url.IndexOf(WorkItemURIUtil.WORKITEM_WEB_URI_KEY);
                if (pos >= 0) {
				    String substring = url.Substring(pos + WorkItemURIUtil.WORKITEM_WEB_URI_KEY.Length);
				    if(!String.IsNullOrEmpty(substring)){
					    int andPos = substring.IndexOf("&");
					    int question = substring.IndexOf("?");
					    // Picks the earlier of '&' and '?', or -1 when neither occurs; e.g.
					    // "42&x=1?y" gives 2, so the id is "42".
					    int posEnd = andPos < 0? question: question < 0? andPos : andPos < question? andPos : question;
					
					    if (posEnd >= 0) {
						    // Parse may throw on text such as "abc" or an empty id; the catch
						    // turns that into null.
						    return Int32.Parse(substring.Substring(0, posEnd));
					    } else {
						    return Int32.Parse(substring);
					    }
				    }
                }
				return null;
            }
            catch (Exception)//toInt exception
            {
                // do our best effort
				return null;
            }
        }

        public static ITeamRepository GetRepository(String repoURL){
            return TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
        }
        
       /// <summary>
       /// Expects itemTypeIdentifier to be non-null; it is read before url is checked.
       /// </summary>
       public static void GetItemIdFromUrl(String url, String itemTypeIdentifier, out String itemId)
        {
            itemId = null;
            String workItemIdWithSlash = itemTypeIdentifier;
            if (!workItemIdWithSlash.EndsWith("/"))        
                workItemIdWithSlash += "/";

            if (String.IsNullOrEmpty(url))
            {
                return;
            }
            int pos = url.IndexOf(workItemIdWithSlash);
            int questionMark = pos == -1 ? url.IndexOf("?") : url.IndexOf("?", pos + workItemIdWithSlash.Length);
            // Only a "?" after the identifier is considered, so the length below is never
            // negative.
            if (pos != -1 && questionMark != -1)
            {
                /* Query parameters are available in the end, in such case the length is set to the characters before them;
                * the length can not be passed unconditionally as some urls may not have trailing parameters
                */
                int length = (questionMark) - (pos + workItemIdWithSlash.Length); 
            itemId = url.Substring(pos + workItemIdWithSlash.Length, length);
            return;
            }
            /* handles urls without query parameters, like .../resolveUUID/<itemId> */
            else if (questionMark==-1 && pos != -1 && url.Length > pos)
            {
                itemId = url.Substring(pos + workItemIdWithSlash.Length);
            }
        }

    }
}
