/*
 * Plain holder for a hover's title, icon URL, small and large preview URLs with their sizes, and
 * an authentication flag.
 */
using System;
using System.Windows;

namespace com.ibm.team.process.ui.richhover
{
    public class RichHoverData
    {
        public String SmallPreview;
        public String LargePreview;
        public Size SmallSize;
        public Size LargeSize;
        public String IconUrl;
        public String Title;
        public bool RequiresAuthentication;
    }
}
