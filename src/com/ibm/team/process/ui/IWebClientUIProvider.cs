using System;

namespace com.ibm.team.process.ui
{
    /// Providing the UI feature related to the Web client, such as opening the new web window.
    /// 
    public interface IWebClientUIProvider
    {
        /// <summary>
        /// Opens a new web window with a default window title equal to the web URL.
        /// </summary>
        ///
        /// <param name="webUrl">
        /// The new web window will disply information from this URL.
        ///
        void OpenWebURL(System.String webUrl);

        /// <summary>
        /// Opens a new web window.
        /// </summary>
        ///
        /// <param webUrl="The new web window will disply information from this URL.
        ///
        /// <param testMode = "whether running in test mode"
        void OpenWebURL(System.String webUrl, System.Boolean testMode);

        /// <summary>
        /// Opens a new web window.
        /// </summary>
        ///
        /// <param webUrl="The new web window will disply information from this URL.
        ///
        /// <param title="The title for the new open web window.
        ///
        /// <param key="the key will be used to track whether web view has been transferred to rich client
        void OpenWebURL(System.String webUrl, System.String title, System.String key);
    }

    /// <summary>
    /// The values are plain integer codes for menu commands, so any code that switches on them
    /// relies on them staying distinct.
    /// </summary>
    public class WorkItemEditorMenuActions
    {
        public const System.Int32 COPY_ID_SUMMARY = 1;

        public const System.Int32 COPY_URL = 2;

        public const System.Int32 LOCATE_CHANGE_SET = 3;
    }
}
