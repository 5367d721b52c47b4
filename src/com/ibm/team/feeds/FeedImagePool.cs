/*
 * Turns icon file names into WPF pack URIs pointing at the images folder compiled into this
 * assembly, and wraps those URIs as BitmapImage sources or Image controls for display. All
 * name-based lookups go through GetImageUri, which prepends one fixed prefix built at type
 * initialization; the public fields and constants only supply file names to pass in. GetImage and
 * GetIconImage trace failures as warnings and return null, while GetImageSource lets exceptions
 * reach its caller.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Resources;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds {
    public class FeedImagePool {

        /// <summary>
        /// Static readonly initializers run in textual order, so this field must stay above
        /// IMAGE_PATH_PREFIX. If it were moved below, the prefix would be built while this is still
        /// null and would lose the assembly name.
        /// </summary>
        private static readonly String ASSEMBLY_PATH = typeof(FeedImagePool).Assembly.GetName().Name;

        private const String PACK_NAME = "pack://application:,,,/";

        private const String COMPONENT_RESOURCE_PATH = ";component/images/";

        private static readonly string IMAGE_PATH_PREFIX =
            PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        /// <summary>
        /// These are plain static fields copied from FeedsConstants at type initialization.
        /// Reassigning one changes it for every later caller.
        /// </summary>
        public static String WORKITEM_ICON = FeedsConstants.WORKITEM_ICON;
        public static String BUILD_ICON = FeedsConstants.BUILD_ICON;
        public static String STREAM_ICON = FeedsConstants.STREAM_ICON;
        public static String COMPONENT_ICON = FeedsConstants.COMPONENT_ICON;
        public static String BASELINE_ICON = FeedsConstants.BASELINE_ICON;
        public static String CHANGE_EXPLORER_ICON = FeedsConstants.CHANGE_EXPLORER_ICON;
        public static String NEWS_ICON = FeedsConstants.NEWS_ICON;
        public static String BLANK_ICON = FeedsConstants.BLANK_ICON;
        public static String BLANK_OVER_ICON = FeedsConstants.BLANK_OVER_ICON;
        public static String READ_NEWSITEM_ICON = FeedsConstants.READ_NEWSITEM_ICON;
        public static String UNREAD_NEWSITEM_ICON = FeedsConstants.UNREAD_NEWSITEM_ICON;
        public static String ERROR = FeedsConstants.ERROR_ICON;
        public static String PROGRESS_ICON = FeedsConstants.PROGRESS_ICON;
        public static String FEED_TITLE_ICON = FeedsConstants.FEED_TITLE_ICON;
        public static String PA_CREATED = FeedsConstants.PA_CREATED;
        public static String TA_CREATED = FeedsConstants.TA_CREATED;
        public static String APPR_GENERIC = FeedsConstants.APPR_GENERIC;

        public const String SUBJREL_OWNER = "relatn_owner.gif";
        public const String SUBJREL_CREATOR = "relatn_creator.gif";
        public const String SUBJREL_CONTRIBUTOR = "relatn_modifier.gif";
        public const String SUBJREL_SUBSCRIBER = "relatn_subscribr.gif";
        public const String SUBJREL_CONSUMER = "subjrel_tri.gif";
        public const String MESSAGE_AT_ME = "messagesatme.gif";
        public const String CONNECTOR = "proxy_obj.gif";
        public const String TEAM_PROCESS = "processspec_obj.gif";
        public const String SUBJREL_UNKNOWN = "blank.gif";
        public const String REFRESH_ICON = "refresh.gif";
        public const String DELETE_ICON = "delete.gif";

        /// <summary>
        /// The name is appended without escaping; the Uri constructor throws UriFormatException if
        /// the result is not a valid absolute URI.
        /// </summary>
        public static Uri GetImageUri(String iconName)
        {
            return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
        }

        public static BitmapImage GetImage(String iconName)
        {
            // Any exception from building the URI or the bitmap is logged as a warning and turned
            // into a null result.
            try
            {
                Uri imageUri = GetImageUri(iconName);
                BitmapImage image = new BitmapImage(imageUri);
                return image;
            }
            catch (Exception e) {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception occurred in getting Image: " + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// When you have a hyperlink to an image, use this method to get an image source.
        /// </summary>
        /// <param name="imageUri"></param>
        /// <returns></returns>
        public static ImageSource GetImageSource(Uri imageUri)
        {
            // A null URI gives null. There is no catch here, so a failure in the BitmapImage
            // constructor propagates.
            if (imageUri != null)
            {
                BitmapImage image = new BitmapImage(imageUri);
                return image;
            }
            return null;
        }

        
        public static Image GetIconImage(String iconName) {
            // The try covers the Image construction and GetImageSource, so an exception that
            // GetImageSource lets through is traced here and null is returned instead of a
            // control.
            try {
                Image image = new Image();
                Uri imageUri = GetImageUri(iconName);
                image.Source = GetImageSource(imageUri);
                return image;
            } catch(Exception e) {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
            }
            return null;
        }
    }
}
