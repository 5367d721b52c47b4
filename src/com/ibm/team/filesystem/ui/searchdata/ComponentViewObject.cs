/*
 * Wraps one component search hit for display, holding its data object, repository URL, an
 * owner-type icon path and a visibility label. Icon and visibility are computed once in the
 * constructor, while Name and Owner are set by the creator afterwards.
 */
using System;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchdata
{

    public class ComponentViewObject : ISearchResultObject
    {

        private Value dto;
        private readonly string repoURL;
        private readonly string icon;

        public ComponentViewObject(Value dto, string repoUrl, OwnerType ownerType, SourceArtifactVisibility visibility)
        {
            this.dto = dto;
            this.repoURL = repoUrl;
            this.icon = GetIcon(ownerType);
            // Converted to its display string here, so later changes to DTO do not update
            // Visibility.
            Visibility = VisibilityUtils.GetDisplayStringForVisibility(visibility.Visibility, visibility.OptionalDeferToName);
        }

        /// <summary>
        /// Returns a path one directory up from the image name for the three known owner kinds;
        /// NONE or any other value yields null, meaning no icon.
        /// </summary>
        private static String GetIcon(OwnerType ownerType)
        {
            switch (ownerType)
            {
                case OwnerType.PROJECT_AREA:
                    return @"..\" + FilesystemImageCollection.PROJECT_AREA;
                case OwnerType.TEAM_AREA:
                    return @"..\" + FilesystemImageCollection.TEAM_AREA;
                case OwnerType.CONTRIBUTOR:
                    return @"..\" + FilesystemImageCollection.USER;
                default:
                    return null;
            }
        }

        public string FontStyle
        {
            get { return "Normal"; }
        }

        public Value DTO
        {
            get { return dto; }
            set { dto = value; }
        }

        public string RepositoryURL
        {
            get { return repoURL; }
        }

        public string ObjectType
        {
            get { return "Component"; }
        }

        public string Name { get; set; }

        public string Owner { get; set; }

        public string Icon
        {
            get { return icon; }
        }

        public string Visibility { get; private set; }
    }
}
