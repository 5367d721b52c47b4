/*
 * Exposes a fixed set of feed UI strings from FeedsResources as static fields.
 */
namespace com.ibm.team.feeds.resources
{
    public class FeedsResourceProvider
    {
        /// <summary>
        /// Each field is copied from FeedsResources once, when the class is initialized. Later
        /// changes in what FeedsResources returns do not reach these fields.
        /// </summary>
        public static readonly string CanNotCreateWindow = FeedsResources.CanNotCreate;
        public static readonly string OpenFeedError = FeedsResources.Open_Feed_Error;
        public static readonly string OpenFeed = FeedsResources.Open_Feed;
        public static readonly string PROPERTIES = FeedsResources.PROPERTIES;
        public static readonly string FeedsPropertiesError = FeedsResources.FeedsPropertiesError;
        public static readonly string Feed_Error_Dialog_Title = FeedsResources.Feed_Error_Dialog_Title;
        public static readonly string Feed_Creation_Error = FeedsResources.Feed_Creation_Error;
        public static readonly string Delete_Feed_Dialog_Box_Msg = FeedsResources.Delete_Feed_Dialog_Box_Msg;
        public static readonly string Delete_Feed = FeedsResources.Delete_Feed;

        /// <summary>
        /// Instances carry no state, because every field is static.
        /// </summary>
        public FeedsResourceProvider()
        {
            //Do Notning.
        }
    }
}
