/*
 * Extension method that turns an OwnerType into the lowercase owner-type string stored in
 * ParmsSearchWorkspaces, and sets single-element owner id and owner type arrays.
 */
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.searchdata;
using System;
namespace com.ibm.team.filesystem.ui.searchdata
{
    public static class OwnerParms
    {
        public static void SetOwner(this ParmsSearchWorkspaces parms, String ownedUser, OwnerType ownedUserType)
        {
            String ownedType = null;
            switch (ownedUserType)
            {
                case OwnerType.contributor:
                    ownedType = "contributor";
                    break;
                case OwnerType.projectarea:
                    ownedType = "projectarea";
                    break;
                case OwnerType.teamarea:
                    ownedType = "teamarea";
                    break;
            }
            // A null ownedUser, or any OwnerType other than the three handled cases (for example
            // Unknown), leaves parms unchanged.
            if ((ownedUser != null) && (ownedType != null))
            {
                parms.ownerItemId = new String[] { ownedUser };
                parms.ownerType = new String[] { ownedType };
            }
        }
    }
}
