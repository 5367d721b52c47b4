/*
 * Represents one entry of an owner picker. An entry is either a contributor, team area or project
 * area with an item id, a name and a user id, or one of four placeholders: any, current user,
 * other user, and other team or project area. The owner type selects the icon. Placeholders have
 * empty ids and IsSpecial set, and are recognised by comparing Name with resource text captured
 * once in static fields.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.labels;

using com.ibm.team.scm.rest.dto;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.searchdata
{
	public class UserData : ComboData
	{
		private static string CURRENT_USER = FilesystemUILibraryResources.CurrentUser;
		private static string ANY_USER = FilesystemUILibraryResources.Any;
		private static string OTHER_USER = FilesystemUILibraryResources.OtherUser;
		private static string OTHER_TEAM_PA = FilesystemUILibraryResources.OtherTeamProjectArea;

		public string ItemID { get; private set; }
		public string Name { get; private set; }
		public string UserID { get; private set; }
        public bool IsSpecial { get; private set; }
        public OwnerType Type { get; private set; }

		/// <summary>
		/// A contributor DTO always yields a contributor entry, which gets the user icon.
		/// </summary>
		public UserData(ContributorDTO user)
            : this(user.ItemId, user.Name, user.UserId, OwnerType.CONTRIBUTOR)
        { }

        public UserData(String ItemID, string Name, string UserID, OwnerType type)
		{
			this.ItemID = ItemID;
			this.Name = Name;
			this.UserID = UserID;
            this.Type = type;
            Icon = GetIcon();
		}

        /// <summary>
        /// Any owner type other than the three listed falls back to the user icon.
        /// </summary>
        string GetIcon()
        {
            switch (Type)
            {
                case OwnerType.CONTRIBUTOR: return "..\\" + FilesystemImageCollection.USER;
                case OwnerType.TEAM_AREA: return "..\\" + FilesystemImageCollection.TEAM_AREA;
                case OwnerType.PROJECT_AREA: return "..\\" + FilesystemImageCollection.PROJECT_AREA;
                default: return "..\\" + FilesystemImageCollection.USER;
            }
        }

		private UserData(string name, OwnerType type)
			: this(string.Empty, name, string.Empty, type)
		{
			// IsSpecial is set after the chained constructor has already computed the icon. The
			// icon depends only on Type, so this order does not change it.
			IsSpecial = true;
		}

		public static UserData AnyUser
		{
			get { return new UserData(ANY_USER, OwnerType.CONTRIBUTOR); }
		}

		public bool IsAnyUser
		{
			get { return IsSpecial && Name.Equals(ANY_USER); }
		}

		public bool IsCurrentUser
		{
			get { return IsSpecial && Name.Equals(CURRENT_USER); }
		}

        public bool IsTeamPaArea
        {
            get { return IsSpecial && Name.Equals(OTHER_TEAM_PA); }
        }

		public static UserData CurrentUserNode
		{
			get { return new UserData(CURRENT_USER, OwnerType.CONTRIBUTOR); }
		}

		public static UserData OtherUserNode
		{
			get { return new UserData(OTHER_USER, OwnerType.CONTRIBUTOR); }
		}

        /// <summary>
        /// This is the only placeholder with a non-contributor type, so it shows the team area
        /// icon.
        /// </summary>
        public static UserData OtherTeamPaArea
        {
            get { return new UserData(OTHER_TEAM_PA, OwnerType.TEAM_AREA); }
        }

		public bool IsOtherUser
		{
			get { return IsSpecial && Name.Equals(OTHER_USER); }
		}

		public string DisplayName
		{
        	get {
				// Unlike LocationData, placeholder names also pass through
				// PreserveAcceleratorCharacter here.
				return LabelUtil.PreserveAcceleratorCharacter(Name);
			}
		}
    }
}
