/*
 * Hold the process-wide web client UI provider and a few editor type names. The getter creates a
 * DefaultWebClientUIProvider on first use. Assigning null makes the next read create a new
 * default.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.web;

namespace com.ibm.team.process.ui
{
    public class WebUIEnvironment
    {
        static private IWebClientUIProvider provider = null;
        static public IWebClientUIProvider CurrentWebClientUIProvider
        {
            get
            {
                if (provider == null)
                {
                    provider = new DefaultWebClientUIProvider();
                }
                return provider;
            }

            set
            {
                provider = value;
            }
        }
    }
    
    public class EditorTypes 
    {
        /// <summary>
        /// Plain string constants. Nothing in this code reads them.
        /// </summary>
        public const string WORK_ITEM = "workitem";
        public const string PLANNING = "planning";
        public const string BUILD = "build";
    }
}
