/*
 * Constant string keys for a string-to-string map describing a news item: category, repository
 * URI, item, workspace, component and stream ids, workspace name, resource URL and news link.
 */
using System;

namespace com.ibm.team.feeds.utils
{
    public static class FeedNewsItemParmKeys
    {
        public const String CATEGORY = "category";
        public const String REPOSITORY_URI = "repositoryUri";
        public const String ITEM_ID = "itemId";
        public const String WORKSPACE_ID = "workspaceId";
        public const String WORKSPACE_NAME = "workspaceName";
        public const String COMPONENT_ID = "componentId";
        public const String STREAM_ID = "streamId";
        public const String RESOURCE_URL = "resourceURL";
        public const String NEWS_LINK = "newsLink";
    }
}
