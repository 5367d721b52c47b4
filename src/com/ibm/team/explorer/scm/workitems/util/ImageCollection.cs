using System;
using com.ibm.team.foundation.ui.explorer.utils;

namespace com.ibm.team.explorer.scm.workitems.util
{
    sealed class ImageCollection : ExplorerImageCollection
    {
        public static String RELATEDARTIFACTS_MENUICON = "related-artifact-menu.ico"; //$NON-NLS-1$
        public static String RELATEDWORKITEMS_MENUICON = "related-workitem-menu.ico"; //$NON-NLS-1$
        /// <summary>
        /// The explorer's deliver menu icon, so both menus show the same icon.
        /// </summary>
        public static String DELIVER_MENUICON = DeliverMenuicon;
    }
}
