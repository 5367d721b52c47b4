using System.ComponentModel;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// Category attribute supporting localized strings
    /// </summary>
    public class GlobalCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// These constants are the keys the localization switch matches, so attribute arguments
        /// must use them exactly.
        /// </summary>
        public const string CATEGORY_JAZZ = "Jazz";
        public const string CATEGORY_BASELINE = "Baseline";
        public GlobalCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// Gets localized string for "Category" attribute. If not found declaring assembly or declaring context,
        /// it goes back to resource value
        /// </summary>
        /// <param name="value">the string to be localized</param>
        /// <returns>localized string</returns>
        protected override string GetLocalizedString(string value)
        {
            // Unknown categories go to the base lookup, which returns the value unchanged when no
            // resource is found.
            switch(value)
            {
                case CATEGORY_JAZZ:
                    return SCMUILibraryResources.CATEGORY_JAZZ;
                case CATEGORY_BASELINE:
                    return SCMUILibraryResources.CATEGORY_BASELINE;
                default:
                    return base.GetLocalizedString(value);
            }
        }
    }
}
