/*
 * Recognises work item links and decides whether two such links point to the same work item. A
 * single shared instance registers itself with UriHandler under three key strings. UriMatches
 * extracts an id from each URL with GetWorkItemId and compares the two.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using com.ibm.team.process.ui.web;

namespace com.ibm.team.process.ui.utils
{
    public class WorkItemUriMatcher : IUriMatcher
    {
        /// <summary>
        /// A URL counts as this matcher's if it contains any of these substrings.
        /// </summary>
        private List<string> keys = new List<string>() { "com.ibm.team.workitem.WorkItem", "com.ibm.team.workitem.viewWorkItem" , "com.ibm.team.workitem.newWorkItem" };

        private static object lockInstance = new Object();
        private static WorkItemUriMatcher instance;

        public static WorkItemUriMatcher Instance
        {
            get
            {
                // Lazily creates the shared matcher. The lock also covers the read, so every
                // caller sees the same instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkItemUriMatcher();
                    }
                    return instance;
                }
            }
        }

        public void RegisterMatcher()
        {
            // Registers this matcher under all three keys; it must be called before UriHandler can
            // route work item URLs here.
            UriHandler.DefaultInstance.RegisterUriMatcher(keys.ToArray(), this);
        }

        public bool UriMatches(string displayedUrl, string currentUri)
        {
            // On a work item, you can embed several types of URLs in the description/summary/HTML documents(?)...
            // For RTC the possible types are WorkItem,WorkItem/<id>, viewWorkItem?id=<id> and newWorkItem (private)
            if (currentUri.Contains("com.ibm.team.workitem.WorkItem") || currentUri.Contains("com.ibm.team.workitem.viewWorkItem") && (displayedUrl.Contains("com.ibm.team.workitem.WorkItem") || displayedUrl.Contains("com.ibm.team.workitem.viewWorkItem")))
            {
                if (MatchWorkItems(displayedUrl, currentUri))
                {
                    return true;
                }
            }

            if (currentUri.Contains("com.ibm.team.workitem.WorkItem") || currentUri.Contains("com.ibm.team.workitem.newWorkItem") && (displayedUrl.Contains("com.ibm.team.workitem.WorkItem") || displayedUrl.Contains("com.ibm.team.workitem.newWorkItem")))
            {
                if (MatchWorkItems(displayedUrl, currentUri))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if the URI contains any key. It returns false for null or empty input.
        /// </summary>
        public bool HasMyKey(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                foreach (string key in keys)
                {
                    if (uri.Contains(key))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string GetWorkItemId(string displayedUrlString)
        {
            // A viewWorkItem URL is searched for the last "id="; a WorkItem URL is searched for
            // the last "com.ibm.team.workitem.WorkItem/". Any other URL returns null.
            string itemUrl = string.Empty;
            int index = -1;
            if (displayedUrlString.Contains("com.ibm.team.workitem.viewWorkItem"))
            {
                itemUrl = "id=";
                index = displayedUrlString.LastIndexOf(itemUrl);
            }
            else if (displayedUrlString.Contains("com.ibm.team.workitem.WorkItem"))
            {
                itemUrl = "com.ibm.team.workitem.WorkItem/";
                index = displayedUrlString.LastIndexOf(itemUrl);
            }

            if (index >= 0)
            {
                string tempUrl = displayedUrlString.Substring(index + itemUrl.Length);
                // A "?" takes precedence, and "&" is used only when there is none. For example,
                // "...viewWorkItem?id=17&tab=x" yields "17", and
                // ".../com.ibm.team.workitem.WorkItem/42?x=1" yields "42".
                int paramIndex = tempUrl.IndexOf("?");
                if (paramIndex < 0)
                {
                    paramIndex = tempUrl.IndexOf("&");
                }
                string tempId = string.Empty;
                if (paramIndex < 0)
                {
                    tempId = tempUrl;
                }
                else
                {
                    tempId = tempUrl.Substring(0, paramIndex);
                }
                return tempId;
            }
            return null;
        }

        private bool MatchWorkItems(string displayedUrl, string currentUri)
        {
            string displayId = GetWorkItemId(displayedUrl);
            string currentId = GetWorkItemId(currentUri);

            // Two URLs with no extractable id both give null, and string.Equals then returns true.
            if (string.Equals(displayId, currentId))
            {
                return true;
            }

            return false;
        }       
    }
}
