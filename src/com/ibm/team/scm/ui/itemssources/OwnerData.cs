/*
 * Describes an owner that is a contributor, team area or project area, with a display name and an
 * icon picked from its type. Ordinary owners are created from a contributor working copy or from
 * explicit ids. Special placeholder entries, such as any user or current user, come from a private
 * constructor that leaves the ids empty and sets IsSpecial. The Is checks recognize those
 * placeholders by IsSpecial plus an exact match of Name against resource texts captured once when
 * the type is initialized.
 */
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.labels;
using System;

namespace com.ibm.team.scm.ui.itemssources
{
    public class OwnerData
    {
        private string icon = null;
        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
            }
        }

        public string DisplayName
        {
            get
            {
                // Name is passed through LabelUtil.PreserveAcceleratorCharacter for display, while
                // every comparison in this class uses the raw Name.
                return LabelUtil.PreserveAcceleratorCharacter(this.Name);
            }
        }

        private static string CURRENT_USER = SCMUILibraryResources.CurrentUser;
        private static string ANY_USER = SCMUILibraryResources.Any;
        private static string OTHER_USER = SCMUILibraryResources.OtherUser;
        private static string OTHER_TEAM_PA = SCMUILibraryResources.OtherTeamProjectArea;

        public string ItemID { get; private set; }

        public string Name { get; private set; }

        public string UserID { get; private set; }

        public bool IsSpecial { get; private set; }

        public OwnerType Type { get; private set; }



        /// <summary>
        /// Reads the members of user before the chained constructor runs, so a null user throws
        /// NullReferenceException.
        /// </summary>
        public OwnerData(ContributorWorkingCopy user) : this(user.ItemId, user.Name, user.UserId, OwnerType.CONTRIBUTOR)
        {

        }

        public OwnerData(string ItemID, string Name, string UserID, OwnerType type)
        {
            this.ItemID = ItemID;
            this.Name = Name;
            this.UserID = UserID;
            this.Type = type;
            // Must run after Type is assigned, because GetIcon chooses the icon from Type.
            this.Icon = GetIcon();
        }
        private string GetIcon()
        {
            switch (Type)
            {
                case OwnerType.CONTRIBUTOR:
                    return SCMImageCollection.USER;
                case OwnerType.TEAM_AREA:
                    return "teamarea_obj.gif";
                case OwnerType.PROJECT_AREA:
                    return "projectarea_obj.gif";
                default:
                    // Any type value not listed above also gets the user icon.
                    return SCMImageCollection.USER;
            }
        }


        private OwnerData(string name, OwnerType type) : this(String.Empty, name, String.Empty, type)
        {
            // Set after the chained constructor returns, which leaves IsSpecial false on every
            // public construction path.
            this.IsSpecial = true;
        }

        #region Any user
        public static OwnerData AnyUser
        {
            get
            {
                return new OwnerData(OwnerData.ANY_USER, OwnerType.CONTRIBUTOR);
            }
        }
        public bool IsAnyUser
        {
            get
            {
                // The IsSpecial check short-circuits, so an ordinary owner whose name equals this
                // text is not taken for a placeholder, and a null Name is never dereferenced.
                return this.IsSpecial && this.Name.Equals(ANY_USER);
            }
        }
        #endregion

        #region Current user
        public bool IsCurrentUser
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(CURRENT_USER);
            }
        }
        #endregion

        #region Team project area
        public bool IsTeamPaArea
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(OTHER_TEAM_PA);
            }
        }

        #endregion

        #region Special nodes calls
        /// <summary>
        /// Each read builds a new instance, so these nodes should be recognized through
        /// IsCurrentUser, IsOtherUser or IsTeamPaArea rather than by reference.
        /// </summary>
        public static OwnerData CurrentUserNode
        {
            get
            {
                return new OwnerData(CURRENT_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public static OwnerData OtherUserNode
        {
            get
            {
                return new OwnerData(OTHER_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public static OwnerData OtherTeamPaArea
        {
            get
            {
                return new OwnerData(OTHER_TEAM_PA, OwnerType.TEAM_AREA);
            }
        }

        public bool IsOtherUser
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(OTHER_USER);
            }
        }


        #endregion

    }
}
