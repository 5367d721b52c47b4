namespace com.ibm.team.scm.common{
	using com.ibm.team.scm.common.resources;
	using System;
	
	/// <summary>
	/// Turns raw visibility scope keys into resource strings and into read permission values.
	/// </summary>
	public class VisibilityUtils {

		/// <summary>
		/// Gets the displayable string for the visibility type.
		/// </summary>
		/// <param name="visibility">The visibility type.</param>
		/// <returns>A displayable string for the given visibility type.</returns>
		public static string GetDisplayStringForVisibility (string visibility) {

			// Null and unknown keys both give the UNKNOWN_VISIBILITY text rather than an
			// exception.
			if (visibility != null) {
				if (visibility.Equals(VisibilityData.PRIVATE_SCOPE)) {
					return ScmCommonResources.PRIVATE_SCOPE;
				}
				else if (visibility.Equals(VisibilityData.PUBLIC_SCOPE)) {
					return ScmCommonResources.PUBLIC_SCOPE;
				}
				else if (visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE)) {
                    return ScmCommonResources.TEAM_AREA_PRIVATE_SCOPE;
				}
				else if (visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE)) {
					return ScmCommonResources.SCOPED_SCOPE;
				}
				else if (visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE)) {
					return ScmCommonResources.PROJECT_SCOPE;
				}
				else if (visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE)) {
					return ScmCommonResources.ACCESS_GROUP_SCOPED;
				}
			}
			return ScmCommonResources.UNKNOWN_VISIBILITY;
		}

		/// <summary>
		/// Gets the displayable string for the visibility type and the name of the 
		/// associated team area or project area that the visibility defers to.
		/// </summary>
		/// <param name="visibility">The visibility type.</param>
		/// <param name="visibilityDefersToName">The name of team area or project area that the visibility defers to.</param>
		public static string GetDisplayStringForVisibility(string visibility, string visibilityDefersToName) {
			string visibilityDefersToDisplayName = GetDisplayStringForVisibility(visibility);
			// An empty name is still formatted in; only null drops the owner name.
			if (visibilityDefersToName != null) {
				return string.Format(ScmCommonResources.VISIBILITY_TYPE_AND_NAME, visibilityDefersToDisplayName, visibilityDefersToName);
			}
			return visibilityDefersToDisplayName;
		}

		/// <summary>
		/// Gets the read scope value for the given visibility type.
		/// </summary>
		/// <param name="visibility">The visibility type.</param>
		/// <returns>The corresponding read scope value.</returns>
		public int GetReadScopeValueforVisibilityScope(string visibility){
			// Unlike the display methods, this one throws on a null key. Public, private and both
			// project scopes all share read value 0.
			if (visibility.Equals(VisibilityData.PUBLIC_SCOPE) || visibility.Equals(VisibilityData.PRIVATE_SCOPE) ||
				visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE)){
				return VisibilityData.ReadPermissionContributorOrProjectArea ;
			}
			else if (visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE)) {
				return VisibilityData.ReadPermissionTeamAreaPrivate ;
			}
			else if (visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE)) {
				return VisibilityData.ReadPermissionAccessGroup ;
			}
			else {
				// -1 marks a key that has no read permission value.
				return -1;
			}
		}

	}
}
