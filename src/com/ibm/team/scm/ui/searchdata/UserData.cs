/*
 * Describes one entry of an owner selection combo. An entry is either a real contributor, team
 * area or project area, or a placeholder such as any user, current user, other user or other team
 * or project area. Placeholders come from the private constructor with empty IDs and IsSpecial
 * set. They are recognized by comparing Name with the same localized resource text. Each static
 * accessor returns a new instance, so callers should test the Is properties rather than compare
 * references.
 */
using System;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.searchdata
{

    public class UserData : ComboData
    {

        public string ItemID { get; private set; }
        /// <summary>
        /// These localized labels are read when the type is initialized. They serve both as the
        /// placeholders' names and as the values the Is checks compare against.
        /// </summary>
        private static string CURRENT_USER = SCMUILibraryResources.CurrentUser;
        private static string ANY_USER = SCMUILibraryResources.Any;
        private static string OTHER_USER = SCMUILibraryResources.OtherUser;
        private static string OTHER_TEAM_PA = SCMUILibraryResources.OtherTeamProjectArea;
        public string Name { get; private set; }
        public string UserID { get; private set; }
        public bool IsSpecial { get; private set; }
        public OwnerType Type { get; private set; }

        public UserData(ContributorDTO user) : this(user.ItemId, user.Name, user.UserId, OwnerType.CONTRIBUTOR) { }

        public UserData(string ItemID, string Name, string UserID, OwnerType type)
        {
            this.ItemID = ItemID;
            this.Name = Name;
            this.UserID = UserID;
            this.Type = type;
            this.Icon = GetIcon();
        }

        /// <summary>
        /// Icon paths are relative to the parent folder, and any owner type not listed falls back
        /// to the user icon.
        /// </summary>
        private string GetIcon()
        {
            switch (Type)
            {
                case OwnerType.CONTRIBUTOR:
                    return "..\\" + ImagePool.USER;
                case OwnerType.TEAM_AREA:
                    return "..\\" + ImagePool.TEAM_AREA;
                case OwnerType.PROJECT_AREA:
                    return "..\\" + ImagePool.PROJECT_AREA;
                default:
                    return "..\\" + ImagePool.USER;
            }
        }

        /// <summary>
        /// IsSpecial is set after the public constructor has run, so the icon has already been
        /// chosen from the type.
        /// </summary>
        private UserData(string name, OwnerType type) : this(string.Empty, name, string.Empty, type)
        {
            IsSpecial = true;
        }

        public static UserData AnyUser
        {
            get
            {
                return new UserData(ANY_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public bool IsAnyUser
        {
            get
            {
                return IsSpecial && Name.Equals(ANY_USER);   //the IsSpecial check is needed to differentiate between
                                                             //ANY_USER and any user
            }
        }

        public bool IsCurrentUser
        {
            get
            {
                return IsSpecial && Name.Equals(CURRENT_USER);
            }
        }

        public bool IsTeamPaArea
        {
            get
            {
                return IsSpecial && Name.Equals(OTHER_TEAM_PA);
            }
        }

        public static UserData CurrentUserNode
        {
            get
            {
                return new UserData(CURRENT_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public static UserData OtherUserNode
        {
            get
            {
                return new UserData(OTHER_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public static UserData OtherTeamPaArea
        {
            get
            {
                // This placeholder uses the team-area icon, while the other placeholders use the
                // contributor icon.
                return new UserData(OTHER_TEAM_PA, OwnerType.TEAM_AREA);
            }
        }

        public bool IsOtherUser
        {
            get
            {
                return IsSpecial && Name.Equals(OTHER_USER);
            }
        }

        public string DisplayName
        {
            get
            {
                // Only the displayed text passes through LabelUtil.PreserveAcceleratorCharacter;
                // Name stays unchanged for the Is checks.
                return LabelUtil.PreserveAcceleratorCharacter(Name);
            }
        }
    }
}
