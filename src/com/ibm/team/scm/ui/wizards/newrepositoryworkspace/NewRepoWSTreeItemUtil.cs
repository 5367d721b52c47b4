/*
 * Maps a tree item type to an icon URI by choosing an image file name for project areas, streams
 * and components, then resolving it through the SCM image collection; tree item constructors call
 * it.
 */
using System;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    class NewRepoWSTreeItemUtil
    {
        public Uri GetIconUri(NewRepoWSTreeItemType type)
        {
            string iconname = string.Empty;
            // Types without a case keep the initial empty name.
            switch (type)
            {
                case NewRepoWSTreeItemType.PROJECTAREA:
                  iconname = "projectarea_obj.gif";
                  break;
                case NewRepoWSTreeItemType.STREAM:
                  iconname = "stream_obj.gif";
                  break;
                case NewRepoWSTreeItemType.COMPONENT:
                  iconname = "compont_unld_obj.gif";
                  break;
            }
            Uri icon = SCMImageCollection.GetImageUri(iconname);
            return icon;
        }
    }
}
